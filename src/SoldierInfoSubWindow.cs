/*
 * A sub-window describing the hero's soldier: icon, counts, attack and defence elements, name,
 * hero level, base stats, AI targets, range, speed, attack type, training time and unit cost. Open
 * fills the fixed fields, then calls SetStatus and SetETCInfo, and registers ClickCloseBtn as the
 * back-button handler. Close also closes the nested max-count popup. IncreaseSoldierCountBtn opens
 * that popup only while MaxCount is below the table's MAX_SOLDIER.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoldierInfoSubWindow : MonoBehaviour 
{
	[SerializeField] private UITexture _soldierIconTexture;
	[SerializeField] private UISprite _attackElementalSprite;
	[SerializeField] private UILabel _attackElementalLabel;
	[SerializeField] private UILabel[] _defenceElementalLabel;
	[SerializeField] private UILabel[] _defenceElementalValueLabel;
	[SerializeField] private UILabel _currentCountLabel;
	[SerializeField] private UILabel _maxCountLabel;
	[SerializeField] private UILabel _nameLabel;
	[SerializeField] private UISprite _soldierTypeSprite;
	[SerializeField] private UILabel _currentLevelLabel;
	[SerializeField] private UILabel _maxLevelLabel;
	[SerializeField] private List<UILabel> _statusLabelList;
	
	[SerializeField] private UILabel _profileLabel;
	[SerializeField] private UILabel _attackStructureLabel;
	[SerializeField] private UILabel _attackUnitLabel;
	[SerializeField] private UILabel _attackRangeLabel;
	[SerializeField] private UILabel _attackTypeLabel;
	[SerializeField] private UILabel _moveSpeedLabel;
	[SerializeField] private UILabel _makeTimeLabel;
	[SerializeField] private UISprite _costTypeSprite;
	[SerializeField] private UILabel _costLabel;
	
	[SerializeField] private IncreaseSoldierMaxCountPopupWindow _increaseSoldierMaxCountPopupWindow;
	
	/// <summary>
	/// Set by Open and read by every other method; null after Close.
	/// </summary>
	private Hero _hero = null;
	
	public void Open(Hero hero)
	{
		NGUITools.SetActive(this.gameObject, true);
		
		_hero = hero;
		
		_soldierIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/SoldierIcon", _hero.Soldier.FixedData.SoldierIconName);

		_currentCountLabel.text = _hero.Soldier.LiquidData.CurrentCount.ToString();
		_maxCountLabel.text = string.Format("/{0}", _hero.Soldier.LiquidData.MaxCount);
		
		if(_hero.Soldier.FixedData.AttackElementalType != Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_NONE)
		{
			NGUITools.SetActive(_attackElementalSprite.gameObject, true);
			_attackElementalSprite.spriteName = Constants.EnumToString<Constant.ELEMENTAL_TYPE>(_hero.Soldier.FixedData.AttackElementalType);
		}
		else
		{
			NGUITools.SetActive(_attackElementalSprite.gameObject, false);
		}
		
		// Unlike the sprite, the name and colour are set even for NONE, so both lists need an
		// entry at NONE's integer value.
		_attackElementalLabel.stringId = Constants.ELEMENTAL_TYPE_NAME_ID_LIST[(int)_hero.Soldier.FixedData.AttackElementalType];
		_attackElementalLabel.color = Constants.ELEMENTAL_COLOR_LIST[(int)_hero.Soldier.FixedData.AttackElementalType];
		
		UnitDefenceElemental soldierDefenceElemental = _hero.Soldier.SoldierDefenceElemental;
		
		// The row count comes from DefenceElementalList, so both label arrays need that many
		// entries. Name and colour lists are read one past the loop index, skipping their entry 0.
		for(int i = 0; i < soldierDefenceElemental.DefenceElementalList.Count; ++i)
		{
			_defenceElementalLabel[i].stringId = Constants.ELEMENTAL_TYPE_NAME_ID_LIST[i+1];
			_defenceElementalLabel[i].color = Constants.ELEMENTAL_COLOR_LIST[i+1];
			
			// Negative values show "N%" in the negative colour, positive values "+N%" in the
			// positive colour, and zero "0%" in the default colour.
			if(soldierDefenceElemental.DefenceElementalList[i] != 0)
			{
				if(soldierDefenceElemental.DefenceElementalList[i] < 0)
				{
					_defenceElementalValueLabel[i].color = Constants.NEGATIVE_COLOR;
					_defenceElementalValueLabel[i].text = string.Format("{0}%", soldierDefenceElemental.DefenceElementalList[i]);
				}
				else
				{
					_defenceElementalValueLabel[i].color = Constants.POSITIVE_COLOR;
					_defenceElementalValueLabel[i].text = string.Format("+{0}%", soldierDefenceElemental.DefenceElementalList[i]);
				}
			}
			else
			{
				_defenceElementalValueLabel[i].color = Constants.DEFAULT_COLOR;
				_defenceElementalValueLabel[i].text = string.Format("{0}%", soldierDefenceElemental.DefenceElementalList[i]);
			}
		}
		
		if(_hero.Soldier.LiquidData.DevelopLevel != 0)
			_nameLabel.text = string.Format("{0} +{1}", _hero.Soldier.FixedData.Name, _hero.Soldier.LiquidData.DevelopLevel);
		else
			_nameLabel.text = _hero.Soldier.FixedData.Name;
		
		_soldierTypeSprite.spriteName = Constants.EnumToString<Constant.SOLDIER_TYPE>(_hero.Soldier.FixedData.SoldierType);
		// Shows the hero's level, not the soldier's, over a fixed cap of 80.
		_currentLevelLabel.text = string.Format("Lv. {0}", _hero.LiquidData.Level);
		_maxLevelLabel.text = string.Format("/{0}", 80);
		
		_profileLabel.text = _hero.Soldier.FixedData.Profile;

		SetStatus();
		SetETCInfo();
		
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, this.gameObject.name);
	}
	
	public void Close()
	{
		_hero = null;
		// Closing the nested popup here also clears the UI controller's refresh target it may have
		// set.
		_increaseSoldierMaxCountPopupWindow.Close();
		NGUITools.SetActive(this.gameObject, false);
	}
	
	public void ClickCloseBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);
		Close();
	}
	
	public void IncreaseSoldierCountBtn()
	{
		CSVData soldierCSV = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
		int maxSolier = soldierCSV.GetIntValue(_hero.Soldier.FixedData.ID, "MAX_SOLDIER");
		
		// For example, with MAX_SOLDIER 10 a MaxCount of 9 opens the popup, while 10 shows the
		// max-count error line instead.
		if(_hero.Soldier.LiquidData.MaxCount < maxSolier)
			_increaseSoldierMaxCountPopupWindow.Open(_hero);
		else
			Constants.PopupErrorLineMSG(Constant.ErrorCode.SOLDIER_CANT_INCREASE_MAX_COUNT_BECAUSE_DATA_COUNT_IS_MAX);
	}
	
	/// <summary>
	/// Writes HP, ATK, DEF and DEX into entries 0 to 3 in that order and resets each to white, so
	/// the list needs four labels.
	/// </summary>
	private void SetStatus()
	{
		UnitStatus soldierStatus = _hero.Soldier.Status;
		
		_statusLabelList[0].color = Color.white;
		_statusLabelList[0].text = Constants.ConvertCommaNnumber(soldierStatus.HP);
		
		_statusLabelList[1].color = Color.white;
		_statusLabelList[1].text = Constants.ConvertCommaNnumber(soldierStatus.ATK);
		
		_statusLabelList[2].color = Color.white;
		_statusLabelList[2].text = Constants.ConvertCommaNnumber(soldierStatus.DEF);
		
		_statusLabelList[3].color = Color.white;
		_statusLabelList[3].text = Constants.ConvertCommaNnumber(soldierStatus.DEX);
	}
	
	private void SetETCInfo()
	{	
		CSVData structureAICSV = ClassSingleton<CSVDataManager>.Instance.GetData("AI_siege");
		CSVData unitAICSV = ClassSingleton<CSVDataManager>.Instance.GetData("AI_field");
		CSVData soldierCSV = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
		CSVData commanderCSV = ClassSingleton<CSVDataManager>.Instance.GetData("commander");
		
		// The soldier's row supplies the siege and field AI row IDs, whose STRING_ID columns give
		// the target label texts.
		int structureID = soldierCSV.GetIntValue(_hero.Soldier.FixedData.ID, "SIEGE_AI");
		int unitID = soldierCSV.GetIntValue(_hero.Soldier.FixedData.ID, "FIELD_AI");
		
		_attackStructureLabel.stringId = structureAICSV.GetIntValue(structureID, "STRING_ID");
		_attackUnitLabel.stringId = unitAICSV.GetIntValue(unitID, "STRING_ID") ;
		
		_attackRangeLabel.text = _hero.Soldier.FixedData.AtRange.ToString();
		_moveSpeedLabel.text = _hero.Soldier.FixedData.MoveSpeed.ToString();
		
		// IS_SPLASH picks the wide-area text and any other value picks the single-target text.
		if(soldierCSV.GetBoolValue(_hero.Soldier.FixedData.ID, "IS_SPLASH") == true)
			_attackTypeLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.WIDE_AREA);
		else
			_attackTypeLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.SINGLE_TARGET);
		
		// Only the first structure of type 26 is used, and its level picks the training time
		// reduction.
		List<Structure> militaryCampList = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(26);
		
		int makeTime = soldierCSV.GetIntValue(_hero.Soldier.FixedData.ID, "MAKE_TIME");
		
		if(militaryCampList.Count != 0)
		{
			// For example, TRAINING_TIME_FASTER_PERCENT 50 gives a factor of 0.5, so a MAKE_TIME
			// of 200 becomes 100. Without such a structure the table time is used unchanged.
			float faster = 1 - commanderCSV.GetFloatValue(militaryCampList[0].Level, "TRAINING_TIME_FASTER_PERCENT") * 0.01f;
			makeTime = (int)(makeTime * faster);
		}
		
		TimeClass time = new TimeClass();
		time.SetTime(makeTime);
		_makeTimeLabel.text = time.GetTime();
		
		// PRICE_TYPE selects both the cost sprite and the branch below.
		Constant.RESOURCE_TYPE resourceType = (Constant.RESOURCE_TYPE)soldierCSV.GetIntValue(_hero.Soldier.FixedData.ID, "PRICE_TYPE");
		
		_costTypeSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(resourceType);
		
		// The cost comes from the soldier's rank value: 10 percent floored for food, 5 percent
		// floored for manastone, and 0 for any other type. For example, a rank value of 1234 gives
		// 123 food or 61 manastone.
		int heroValue = ClassSingleton<RankManager>.Instance.CalculateRankValue(_hero.Soldier.Status.HP, _hero.Soldier.Status.ATK, _hero.Soldier.Status.DEF, _hero.Soldier.Status.DEX, _hero.Soldier.FixedData.MoveSpeed, _hero.Soldier.FixedData.AtRange, _hero.Soldier.FixedData.ResImpact, _hero.Soldier.FixedData.ResHoly, _hero.Soldier.FixedData.ResFire, _hero.Soldier.FixedData.ResIce, _hero.Soldier.FixedData.ResLightning);
		int cost = heroValue;

		switch(resourceType)
		{
		case Constant.RESOURCE_TYPE.RT_FOOD:
			cost = Mathf.FloorToInt(cost*0.1f);
			break;
		case Constant.RESOURCE_TYPE.RT_MANASTONE:
			cost = Mathf.FloorToInt(cost*0.05f);
			break;
		default:
			cost = 0;
			break;
		}	
		_costLabel.text = Constants.ConvertCommaNnumber(cost);
	}
}
