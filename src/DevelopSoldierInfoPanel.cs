/*
 * Fills a soldier info panel. Open builds a PictorialBookSoldierData for the id and keeps it in
 * _currentSoldierData, which SetCurrentData, SetStatus and SetETCInfo all read, so those helpers
 * only work between Open and Close. SetCurrentData works out a display upgrade level from the
 * develop and research tables and fills the icon, elemental, name and profile widgets. It then
 * passes that level to SetStatus to scale the four stats and calls SetETCInfo for AI, range,
 * speed, training time and cost. ClickCloseBtn removes the back-button handler that Open
 * registered and then closes the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class DevelopSoldierInfoPanel : MonoBehaviour
{
	#region Variables
	[SerializeField] UITexture _soldierIconTexture;
	
	[SerializeField] UILabel _maxCountLabel;

	[SerializeField] UISprite _attackElementalSprite;
	[SerializeField] UILabel _attackElementalLabel;
	[SerializeField] UILabel[] _defenceElementalLabel;
	[SerializeField] UILabel[] _defenceElementalValueLabel;
	
	[SerializeField] UILabel _nameLabel;
	[SerializeField] UISprite _soldierTypeSprite;
	
	[SerializeField] List<UILabel> _statusLabelList;
	
	[SerializeField] UILabel _profileLabel;

	[SerializeField] UILabel _attackStructureLabel; // 공성 AI
	[SerializeField] UILabel _attackUnitLabel; // 야전 AI
	
	[SerializeField] UILabel _attackRangeLabel; // 공격 범위
	[SerializeField] UILabel _attackTypeLabel; // 공격 방식
	
	[SerializeField] UILabel _moveSpeedLabel; // 이동 속도
	[SerializeField] UILabel _makeTimeLabel; // 제작 시간

	[SerializeField] UISprite _costTypeSprite;
	[SerializeField] UILabel _costLabel;
	#endregion // Variables

	/// <summary>
	/// Set by Open and cleared by Close, so it is null outside that span.
	/// </summary>
	PictorialBookSoldierData _currentSoldierData = null;

	
	#region UIButtonMessage - Function
	public void Open(int id)
	{
		_currentSoldierData = new PictorialBookSoldierData();
		_currentSoldierData.SetData(id);
		
		NGUITools.SetActive(gameObject, true);		
		SetCurrentData();
		
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, gameObject.name); // 핸들 함수 패널에 넘겨줌
	}
	
	public void Close()
	{
		_currentSoldierData = null;
		NGUITools.SetActive(gameObject, false);
	}
	
	public void ClickCloseBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn); // 핸들 함수 패널에서 삭제
		Close();
	}
	#endregion // UIButtonMessage - Function
	
	
	#region Function
	void SetCurrentData()
	{
		CSVData researchCSV = ClassSingleton<CSVDataManager>.Instance.GetData("research");
		CSVData soldierCSV = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
		// This is the soldier type's current develop level, indexed by the SOLDIER_TYPE value.
		int developLevel = ClassSingleton<DevelopManager>.Instance.SoldierDevelopLevelTable[(int)_currentSoldierData.SoldierType];
		int requireId = soldierCSV.GetIntValue(_currentSoldierData.ID, "RESEARCH_REQUIRED_ID");
		// A RESEARCH_REQUIRED_ID of 0 means there is no requirement, so the required level stays
		// 0.
		int requireLevel = 0;
		if (requireId != 0)
		{
			requireLevel = researchCSV.GetIntValue(requireId, "LEVEL");
		}
		// If the table has a next step, the shown level is that step minus the required level;
		// otherwise it is the current level minus it. Example: current level 2 and 6 table entries
		// give 3 - 1 = 2 with a required level of 1; with only 3 entries, 3 is not below 3, so the
		// result is 2 - 1 = 1.
		if (developLevel + 1 < ClassSingleton<DevelopManager>.Instance.SoldierDevelopTable[(int)_currentSoldierData.SoldierType].Count)
		{
			developLevel = (developLevel + 1) - requireLevel;
		}
		else
		{
			developLevel = developLevel - requireLevel;
		}
		// A requirement above the reached level would go negative, so it shows as no upgrade
		// instead.
		if (developLevel < 0)
		{
			developLevel = 0;
		}
		
		// Set Icon
		_soldierIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/SoldierIcon", _currentSoldierData.SoldierIconName);
		
		// Set ResistancePower_Unit
		if (_currentSoldierData.AttackElementalType != Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_NONE)
		{
			NGUITools.SetActive(_attackElementalSprite.gameObject, true);
			_attackElementalSprite.spriteName = Constants.EnumToString<Constant.ELEMENTAL_TYPE>(_currentSoldierData.AttackElementalType);
		}
		else
		{
			NGUITools.SetActive(_attackElementalSprite.gameObject, false);
		}
		
		// Text id and color are looked up by the element's enum value, so they are set even when
		// the sprite above is hidden for ELEMENTAL_TYPE_NONE.
		_attackElementalLabel.stringId = Constants.ELEMENTAL_TYPE_NAME_ID_LIST[(int)_currentSoldierData.AttackElementalType];
		_attackElementalLabel.color = Constants.ELEMENTAL_COLOR_LIST[(int)_currentSoldierData.AttackElementalType];
		
		// Elemental
		UnitDefenceElemental defenceElemental = _currentSoldierData.SoldierDefenceElemental;
		// Both label arrays need at least as many entries as DefenceElementalList. Each label
		// takes entry i + 1 of the elemental name and color lists, so index 0 of those lists is
		// skipped.
		for (int i = 0; i < defenceElemental.DefenceElementalList.Count; ++i)
		{
			_defenceElementalLabel[i].stringId = Constants.ELEMENTAL_TYPE_NAME_ID_LIST[i + 1];	
			_defenceElementalLabel[i].color = Constants.ELEMENTAL_COLOR_LIST[i + 1];
			
			// Example: 15 shows as "+15%" in the positive color, -10 shows as "-10%" in the
			// negative color, and 0 shows as "0%" in the default color.
			if (defenceElemental.DefenceElementalList[i] != 0)
			{
				// 예외처리 안해주면 음수 표기가 +-로 나옴
				if (defenceElemental.DefenceElementalList[i] < 0)
				{
					_defenceElementalValueLabel[i].color = Constants.NEGATIVE_COLOR;
					_defenceElementalValueLabel[i].text = string.Format("{0}%", defenceElemental.DefenceElementalList[i]);
				}
				else
				{
					_defenceElementalValueLabel[i].color = Constants.POSITIVE_COLOR;
					_defenceElementalValueLabel[i].text = string.Format("+{0}%", defenceElemental.DefenceElementalList[i]);
				}
			}
			else
			{
				_defenceElementalValueLabel[i].color = Constants.DEFAULT_COLOR;
				_defenceElementalValueLabel[i].text = string.Format("{0}%", defenceElemental.DefenceElementalList[i]);		
			}
		}

		// Set Basic Info
		_maxCountLabel.text = _currentSoldierData.MaxCount.ToString();
		
		_nameLabel.text = _currentSoldierData.Name;
		_soldierTypeSprite.spriteName = Constants.EnumToString<Constant.SOLDIER_TYPE>(_currentSoldierData.SoldierType);
		
		_profileLabel.text = _currentSoldierData.Profile;
		
		// A level of 0 leaves the plain name with no suffix.
		if (developLevel != 0)
		{
			_nameLabel.text += " +" + developLevel;// nameLabel에 추가될 string을 참조해야하므로 status보다 이전에 선언되어야함
		}
		
		// Set Status
		SetStatus(developLevel);
		
		// Set ETC Info
		SetETCInfo();
	}
	
	/// <summary>
	/// Scales HP, ATK, DEF and DEX by the SOLDIER_AMOUNT_PERCENT row for the level and truncates
	/// each result to int. Example: a value of 10 gives rate 0.1, so HP 500 becomes 550. A level of
	/// 0 shows the base values.
	/// </summary>
	void SetStatus(int developLevel)
	{
		UnitStatus soldierStatus = _currentSoldierData.Status;
		
		if (0 < developLevel)
		{
			CSVData researchAmountPercentCSV = ClassSingleton<CSVDataManager>.Instance.GetData("research_amount_percent");
			float rate = researchAmountPercentCSV.GetFloatValue(developLevel, "SOLDIER_AMOUNT_PERCENT") * 0.01f;
			soldierStatus.HP = (int)(soldierStatus.HP * (1 + rate));
			soldierStatus.ATK = (int)(soldierStatus.ATK * (1 + rate));
			soldierStatus.DEF = (int)(soldierStatus.DEF * (1 + rate));
			soldierStatus.DEX = (int)(soldierStatus.DEX * (1 + rate));
		}
		
		// Labels are indexed 0 to 3, so _statusLabelList needs at least four entries, in the order
		// HP, ATK, DEF, DEX.
		_statusLabelList[0].color = Color.white;
		_statusLabelList[0].text = string.Format("{0}", soldierStatus.HP);
		_statusLabelList[1].color = Color.white;
		_statusLabelList[1].text = string.Format("{0}", soldierStatus.ATK);
		_statusLabelList[2].color = Color.white;
		_statusLabelList[2].text = string.Format("{0}", soldierStatus.DEF);
		_statusLabelList[3].color = Color.white;
		_statusLabelList[3].text = string.Format("{0}", soldierStatus.DEX);
	}

	void SetETCInfo()
	{
		// Set info(attack type, attack range,..)
		CSVData aiSiegeCSV = ClassSingleton<CSVDataManager>.Instance.GetData("AI_siege");
		CSVData aiFieldCSV = ClassSingleton<CSVDataManager>.Instance.GetData("AI_field");
		CSVData soldierCSV = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
		CSVData commanderCSV = ClassSingleton<CSVDataManager>.Instance.GetData("commander");

		// Set attackType
		int aiSiege = soldierCSV.GetIntValue(_currentSoldierData.ID, "SIEGE_AI");
		// The soldier row's SIEGE_AI and FIELD_AI values are row ids in AI_siege and AI_field, and
		// the labels take their STRING_ID from those rows.
		int aiField = soldierCSV.GetIntValue(_currentSoldierData.ID, "FIELD_AI");

		_attackStructureLabel.stringId = aiSiegeCSV.GetIntValue(aiSiege, "STRING_ID");
		_attackUnitLabel.stringId = aiFieldCSV.GetIntValue(aiField, "STRING_ID");
		
		// 공격 범위
		_attackRangeLabel.text = _currentSoldierData.AtRange.ToString();
		
		// move speed
		_moveSpeedLabel.text = _currentSoldierData.MoveSpeed.ToString();
		
		// 공격방식
		// Splash	광역 공격
		// Normal	일반 유닛 공격
		if (soldierCSV.GetBoolValue(_currentSoldierData.ID, "IS_SPLASH"))
		{
			_attackTypeLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.WIDE_AREA);
		}
		else
		{
			_attackTypeLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.SINGLE_TARGET);
		}
		
		// available structure & resource
		List<Structure> commanderTentList = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.STRUCTURE_TYPE.SOLDIER_CAMP);
		
		// 제작 시간
		int makeTime = soldierCSV.GetIntValue(_currentSoldierData.ID, "MAKE_TIME");
		// Only the first SOLDIER_CAMP's level is used, and the time is truncated. Example:
		// MAKE_TIME 100 with TRAINING_TIME_FASTER_PERCENT 20 gives 100 * 0.8 = 80. With no camp,
		// the base time is shown.
		if (0 < commanderTentList.Count)
		{
			float reduceRate = 1f - commanderCSV.GetFloatValue(commanderTentList[0].Level, "TRAINING_TIME_FASTER_PERCENT") * 0.01f;
			makeTime = (int)(makeTime * reduceRate);
		}
		TimeClass timeClass = new TimeClass();
		timeClass.SetTime(makeTime);
		_makeTimeLabel.text = timeClass.GetTime();
		
		// required resource
		Constant.RESOURCE_TYPE requireResourceType = (Constant.RESOURCE_TYPE)soldierCSV.GetIntValue(_currentSoldierData.ID, "PRICE_TYPE");		
		_costTypeSprite.spriteName = Constants.EnumToString<Constant.RESOURCE_TYPE>(requireResourceType);
		
		// The cost is derived from a rank value computed from status, speed, range and resistances
		// rather than from a price column. It is then scaled by resource type: food takes a tenth
		// and mana stone a twentieth, both floored, and any other type shows 0. Example: rank 1234
		// gives 123 for food and 61 for mana stone.
		var rankValue = ClassSingleton<RankManager>.Instance.CalculateRankValue(
			_currentSoldierData.Status.HP, _currentSoldierData.Status.ATK, _currentSoldierData.Status.DEF, _currentSoldierData.Status.DEX,
			_currentSoldierData.MoveSpeed, _currentSoldierData.AtRange,
			_currentSoldierData.ResImpact, _currentSoldierData.ResHoly, _currentSoldierData.ResFire, _currentSoldierData.ResIce, _currentSoldierData.ResLightning);
		switch (requireResourceType)
		{
		case Constant.RESOURCE_TYPE.RT_FOOD:
			rankValue = Mathf.FloorToInt(rankValue * 0.1f); // 분자형태의 계수이므로 10을 분모가 되도록 곱함
			break;
		case Constant.RESOURCE_TYPE.RT_MANASTONE:
			rankValue = Mathf.FloorToInt(rankValue * 0.05f); // 분자형태의 계수이므로 20을 분모가 되도록 곱함
			break;
		default:
			rankValue = 0;
			break;
		}
		_costLabel.text = Constants.ConvertCommaNnumber(rankValue);
	}
	#endregion // Function
}
