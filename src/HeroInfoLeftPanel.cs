/*
 * Fills the left half of a hero info screen from one Hero: portrait, profile text, soldier
 * summary, AI target labels looked up through CSV tables, base stats, item stat bonuses, attack
 * element and five defence element values. Open stores the hero and then calls SetHeroStatus,
 * which reads that stored hero, so SetHeroStatus is only usable between Open and Close.
 * ClickProfileBtn switches between the status/soldier container and the profile container
 * depending on the toggle's value.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HeroInfoLeftPanel
{
	[SerializeField] private GameObject _statusSoldierContainer;
	[SerializeField] private GameObject _profileContainer;

	[SerializeField] private UIToggle _profileBtn;
	[SerializeField] private UITexture _heroPortrait;
	[SerializeField] private UILabel _profileLabel;

	[SerializeField] private UILabel _hpLabel;
	[SerializeField] private UILabel _atkLabel;
	[SerializeField] private UILabel _defLabel;
	[SerializeField] private UILabel _dexLabel;
	[SerializeField] private UILabel _hpItemLabel;
	[SerializeField] private UILabel _atkItemLabel;
	[SerializeField] private UILabel _defItemLabel;
	[SerializeField] private UILabel _dexItemLabel;

	[SerializeField] private UISprite _attackTypeSprite;
	[SerializeField] private UILabel _attackTypeNameLabel;
	[SerializeField]private List<UISprite> _defenceTypeList;
	[SerializeField]private List<UILabel> _defenceTypeValueList;

	[SerializeField] private UISprite _soldierTypeSprite;
	[SerializeField] private UILabel _soldierNameLabel;
	[SerializeField] private UILabel _soldierMaxCountLabel;
	[SerializeField] private UILabel _solderCountLabel;
	[SerializeField] private UILabel _targetStructureLabel;
	[SerializeField] private UILabel _targetUnitLabel;
	[SerializeField] private UILabel _atRangeLabel;
	[SerializeField] private UILabel _moveSpeedLabel;

	/// <summary>
	/// Set by Open and cleared by Close; SetHeroStatus dereferences it, so calling it after Close
	/// or before Open fails.
	/// </summary>
	private Hero _hero = null;


	public void Open(Hero hero)
	{
		_hero = hero;
		
		CSVData structureAICSV = ClassSingleton<CSVDataManager>.Instance.GetData("AI_siege");
		CSVData unitAICSV = ClassSingleton<CSVDataManager>.Instance.GetData("AI_field");
		CSVData soldierCSV = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
		
		// The hero's row in the "hero" table holds IDs of rows in the siege and field AI tables,
		// and those rows supply the string IDs shown for the target structure and target unit.
		int structureID = soldierCSV.GetIntValue(_hero.FixedData.ID, "SIEGE_AI");
		int unitID = soldierCSV.GetIntValue(_hero.FixedData.ID, "FIELD_AI");
		
		_heroPortrait.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", _hero.FixedData.MiniPortraitFile);
		
		_profileLabel.text = _hero.FixedData.Profile;
		
		_soldierTypeSprite.spriteName = Constants.EnumToString<Constant.SOLDIER_TYPE>(_hero.Soldier.FixedData.SoldierType);
		_solderCountLabel.text = string.Format("{0}", _hero.Soldier.LiquidData.CurrentCount);
		_soldierMaxCountLabel.text = string.Format("/{0}", _hero.Soldier.LiquidData.MaxCount);
		
		_targetStructureLabel.stringId = structureAICSV.GetIntValue(structureID, "STRING_ID");
		_targetUnitLabel.stringId = unitAICSV.GetIntValue(unitID, "STRING_ID") ;
		
		_atRangeLabel.text = hero.FixedData.AtRange.ToString();
		_moveSpeedLabel.text = hero.FixedData.MoveSpeed.ToString();
		
		// A non-zero develop level is appended to the soldier name, e.g. level 3 gives "Name +3";
		// at zero the plain name is shown.
		if(_hero.Soldier.LiquidData.DevelopLevel != 0)
			_soldierNameLabel.text = string.Format("{0} +{1}", _hero.Soldier.FixedData.Name, _hero.Soldier.LiquidData.DevelopLevel);
		else
			_soldierNameLabel.text = _hero.Soldier.FixedData.Name;
		
		// Toggle
		_profileBtn.value = false;
		
		// These values are passed to SetHeroStatus and become the bracketed bonus labels shown
		// next to the base stats below.
		UnitStatus heroAllItemStaus = hero.AllItemStatus;
		
		_hpLabel.text = Constants.ConvertCommaNnumber(hero.Status.HP);
		
		_atkLabel.text = Constants.ConvertCommaNnumber(hero.Status.ATK);
		
		_defLabel.text = Constants.ConvertCommaNnumber(hero.Status.DEF);
		
		_dexLabel.text = Constants.ConvertCommaNnumber(hero.Status.DEX);
		
		SetHeroStatus(heroAllItemStaus);
		
		// Open always starts on the status/soldier view, consistent with the toggle having just
		// been reset to false.
		NGUITools.SetActive(_statusSoldierContainer, true);
		NGUITools.SetActive(_profileContainer, false);
	}
	
	public void Close()
	{
		_hero = null;
	}
	
	/// <summary>
	/// A true toggle value shows the status/soldier container and a false one shows the profile
	/// container.
	/// </summary>
	public void ClickProfileBtn()
	{
		if (_profileBtn.value)
		{
			NGUITools.SetActive(_statusSoldierContainer, true);
			NGUITools.SetActive(_profileContainer, false);
		}
		else
		{
			NGUITools.SetActive(_statusSoldierContainer, false);
			NGUITools.SetActive(_profileContainer, true);
		}
	}
	
	/// <summary>
	/// Each of the four bonus labels is hidden when its value is zero; otherwise it is shown in
	/// brackets, with "+" added for positive values and the number's own minus sign kept for
	/// negative ones. Attack element and defence values follow, using the hero stored by Open.
	/// </summary>
	public void SetHeroStatus(UnitStatus itemStatus)
	{
		// +능력치 세팅
		if(itemStatus.HP != 0)
		{
			NGUITools.SetActive(_hpItemLabel.gameObject, true);
			
			if(itemStatus.HP > 0)
				_hpItemLabel.text = string.Format("(+{0})", Constants.ConvertCommaNnumber(itemStatus.HP));
			else
				_hpItemLabel.text = string.Format("({0})", Constants.ConvertCommaNnumber(itemStatus.HP));
		}
		else
		{
			NGUITools.SetActive(_hpItemLabel.gameObject, false);
		}
		
		if(itemStatus.ATK != 0)
		{
			NGUITools.SetActive(_atkItemLabel.gameObject, true);
			
			if(itemStatus.ATK > 0)
				_atkItemLabel.text = string.Format("(+{0})", Constants.ConvertCommaNnumber(itemStatus.ATK));
			else
				_atkItemLabel.text = string.Format("({0})", Constants.ConvertCommaNnumber(itemStatus.ATK));
		}
		else
		{
			NGUITools.SetActive(_atkItemLabel.gameObject, false);
		}
		
		if(itemStatus.DEF != 0)
		{
			NGUITools.SetActive(_defItemLabel.gameObject, true);
			if(itemStatus.DEF > 0)
				_defItemLabel.text = string.Format("(+{0})", Constants.ConvertCommaNnumber(itemStatus.DEF));
			else
				_defItemLabel.text = string.Format("({0})", Constants.ConvertCommaNnumber(itemStatus.DEF));
		}
		else
		{
			NGUITools.SetActive(_defItemLabel.gameObject, false);
		}
		
		if(itemStatus.DEX != 0)
		{
			NGUITools.SetActive(_dexItemLabel.gameObject, true);
			
			if(itemStatus.DEX > 0)
				_dexItemLabel.text = string.Format("(+{0})", Constants.ConvertCommaNnumber(itemStatus.DEX));
			else
				_dexItemLabel.text = string.Format("({0})", Constants.ConvertCommaNnumber(itemStatus.DEX));
		}
		else
		{
			NGUITools.SetActive(_dexItemLabel.gameObject, false);
		}
		// The attack sprite is shown first and is only hidden in the fallback branch, when neither
		// the item nor the hero has an attack element.
		NGUITools.SetActive(_attackTypeSprite.gameObject, true);

		// The item in slot 0 takes precedence: when its attack element is not NONE it supplies the
		// sprite, name and colour. ItemSlotList must have at least one slot whose Item is not
		// null.
		if(_hero.ItemSlotList[0].Item.FixedData.AttackElementalType != Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_NONE)
		{
			_attackTypeSprite.spriteName = Constants.EnumToString<Constant.ELEMENTAL_TYPE>(_hero.ItemSlotList[0].Item.FixedData.AttackElementalType);
			_attackTypeNameLabel.stringId = Constants.ELEMENTAL_TYPE_NAME_ID_LIST[(int)_hero.ItemSlotList[0].Item.FixedData.AttackElementalType];
			_attackTypeNameLabel.color 	  = Constants.ELEMENTAL_COLOR_LIST[(int)_hero.ItemSlotList[0].Item.FixedData.AttackElementalType];
		}
		else
		{
			if(_hero.FixedData.AttackElementalType != Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_NONE)
				_attackTypeSprite.spriteName = Constants.EnumToString<Constant.ELEMENTAL_TYPE>(_hero.FixedData.AttackElementalType);
			else
				NGUITools.SetActive(_attackTypeSprite.gameObject, false);
			
			// Name and colour are set even when the hero's element is NONE, so both constant lists
			// are indexed with NONE's integer value and need an entry there.
			_attackTypeNameLabel.stringId = Constants.ELEMENTAL_TYPE_NAME_ID_LIST[(int)_hero.FixedData.AttackElementalType];
			_attackTypeNameLabel.color = Constants.ELEMENTAL_COLOR_LIST[(int)_hero.FixedData.AttackElementalType];
		}

		UnitDefenceElemental heroDefenceElemental = _hero.HeroDefenceElemental;
		
		// i runs from 1 to 5 and every access uses i-1, so indices 0 to 4 are covered and both UI
		// lists and DefenceElementalList need at least five entries. Positive values get full
		// alpha, a "+N%" text and the positive colour. Negative values get full alpha, "N%" and
		// the negative colour. Zero dims the icon to 0.3 and shows a white "0%".
		for (int i = 1; i < 6; i++)
		{	
			if(heroDefenceElemental.DefenceElementalList[i-1] > 0)
			{
				_defenceTypeList[i-1].alpha = 1f;
				_defenceTypeValueList[i-1].text = string.Format("+{0}%", heroDefenceElemental.DefenceElementalList[i-1]);
				_defenceTypeValueList[i-1].color = Constants.POSITIVE_COLOR;
			}
			else if(heroDefenceElemental.DefenceElementalList[i-1] < 0)
			{
				_defenceTypeList[i-1].alpha = 1f;
				_defenceTypeValueList[i-1].text = string.Format("{0}%", heroDefenceElemental.DefenceElementalList[i-1]);
				_defenceTypeValueList[i-1].color = Constants.NEGATIVE_COLOR;
			}
			else
			{
				_defenceTypeList[i-1].alpha = 0.3f;
				_defenceTypeValueList[i-1].text = string.Format("0%");
				_defenceTypeValueList[i-1].color = Color.white;
			}
		}
	}
}
