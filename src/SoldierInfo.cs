/*
 * Fills a soldier detail panel from a Soldier: unit counts, attack element, per-element defence
 * values, four stats, and attack details looked up in the soldier, AI_siege and AI_field tables.
 * Open fills the upper part and then calls SetStatus and SetETCInfo.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
internal class SoldierInfo
{
	[SerializeField]
	private UISprite _attackElementalSprite;

	[SerializeField]
	private UILabel _attackElementalLabel;

	[SerializeField]
	private UILabel[] _defenceElementalLabel;

	[SerializeField]
	private UILabel[] _defenceElementalValueLabel;

	[SerializeField]
	private UILabel _currentCountLabel;

	[SerializeField]
	private UILabel _maxCountLabel;

	[SerializeField]
	private List<UILabel> _statusLabelList;

	[SerializeField]
	private UILabel _attackStructureLabel;

	[SerializeField]
	private UILabel _attackUnitLabel;

	[SerializeField]
	private UILabel _attackRangeLabel;

	[SerializeField]
	private UILabel _attackTypeLabel;

	[SerializeField]
	private UILabel _moveSpeedLabel;

	public void Open(Soldier soldier)
	{
		// Counts are optional: when the current-count label is not assigned, both count labels are
		// skipped.
		if (_currentCountLabel != null)
		{
			_currentCountLabel.text = soldier.LiquidData.CurrentCount.ToString();
			_maxCountLabel.text = string.Format("/{0}", soldier.LiquidData.MaxCount);
		}
		// With no attack element the icon is hidden; otherwise the sprite name is the enum name.
		if (soldier.FixedData.AttackElementalType != Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_NONE)
		{
			NGUITools.SetActive(_attackElementalSprite.gameObject, true);
			_attackElementalSprite.spriteName = Constants.EnumToString<Constant.ELEMENTAL_TYPE>(soldier.FixedData.AttackElementalType);
		}
		else
		{
			NGUITools.SetActive(_attackElementalSprite.gameObject, false);
		}
		// Name and color lists are indexed by the element's enum value.
		_attackElementalLabel.stringId = Constants.ELEMENTAL_TYPE_NAME_ID_LIST[(int)soldier.FixedData.AttackElementalType];
		_attackElementalLabel.color = Constants.ELEMENTAL_COLOR_LIST[(int)soldier.FixedData.AttackElementalType];
		UnitDefenceElemental soldierDefenceElemental = soldier.SoldierDefenceElemental;
		// Defence entry i takes the name and color at index i + 1, the element whose enum value is
		// i + 1; both label arrays need at least as many entries as DefenceElementalList.
		for (int i = 0; i < soldierDefenceElemental.DefenceElementalList.Count; i++)
		{
			_defenceElementalLabel[i].stringId = Constants.ELEMENTAL_TYPE_NAME_ID_LIST[i + 1];
			_defenceElementalLabel[i].color = Constants.ELEMENTAL_COLOR_LIST[i + 1];
			// Zero shows 0% in DEFAULT_COLOR, a negative such as -15 shows -15% in NEGATIVE_COLOR,
			// and a positive such as 20 gets an explicit plus as +20% in POSITIVE_COLOR.
			if (soldierDefenceElemental.DefenceElementalList[i] != 0)
			{
				if (soldierDefenceElemental.DefenceElementalList[i] < 0)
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
		SetStatus(soldier);
		SetETCInfo(soldier);
	}

	private void SetStatus(Soldier soldier)
	{
		// Labels 0 to 3 hold HP, ATK, DEF and DEX in that order, so the list needs at least four
		// entries.
		UnitStatus status = soldier.Status;
		_statusLabelList[0].color = Color.white;
		_statusLabelList[0].text = Constants.ConvertCommaNnumber(status.HP);
		_statusLabelList[1].color = Color.white;
		_statusLabelList[1].text = Constants.ConvertCommaNnumber(status.ATK);
		_statusLabelList[2].color = Color.white;
		_statusLabelList[2].text = Constants.ConvertCommaNnumber(status.DEF);
		_statusLabelList[3].color = Color.white;
		_statusLabelList[3].text = Constants.ConvertCommaNnumber(status.DEX);
	}

	private void SetETCInfo(Soldier soldier)
	{
		CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("AI_siege");
		CSVData data2 = ClassSingleton<CSVDataManager>.Instance.GetData("AI_field");
		CSVData data3 = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
		// The soldier row gives two AI row ids; these select STRING_ID from AI_siege for the
		// structure label and from AI_field for the unit label.
		int intValue = data3.GetIntValue(soldier.FixedData.ID, "SIEGE_AI");
		int intValue2 = data3.GetIntValue(soldier.FixedData.ID, "FIELD_AI");
		_attackStructureLabel.stringId = data.GetIntValue(intValue, "STRING_ID");
		_attackUnitLabel.stringId = data2.GetIntValue(intValue2, "STRING_ID");
		_attackRangeLabel.text = soldier.FixedData.AtRange.ToString();
		_moveSpeedLabel.text = soldier.FixedData.MoveSpeed.ToString();
		// IS_SPLASH selects the wide-area text, otherwise the single-target text.
		if (data3.GetBoolValue(soldier.FixedData.ID, "IS_SPLASH"))
		{
			_attackTypeLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.WIDE_AREA);
		}
		else
		{
			_attackTypeLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.SINGLE_TARGET);
		}
	}
}
