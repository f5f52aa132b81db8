/*
 * Shows the hero's level against a fixed cap of 80, the skill nickname, the experience bar and the
 * equipped item icons. Open stores the hero before calling SetItemSlot, which reads it, and Close
 * clears it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HeroInfoRightTopPanel
{
	[SerializeField] private UILabel _maxLevelLabel;
	[SerializeField] private UILabel _levelLabel;
	[SerializeField] private UILabel _nickNameLabel;
	[SerializeField] private UIProgressBar _expProgressBar;
	[SerializeField] private UILabel _expLabel;
	[SerializeField] private List<ItemSlotBtn> _itemSlotBtnList;
	
	/// <summary>
	/// Set by Open and read by SetItemSlot; null after Close.
	/// </summary>
	private Hero _hero = null;
	
	public void Open (Hero hero)
	{
		_hero = hero;
		
		CSVData entireLevelTableCSV = ClassSingleton<CSVDataManager>.Instance.GetData("level");
		CSVData skillCSV = ClassSingleton<CSVDataManager>.Instance.GetData("skill");
		
		float currentMaxExp = entireLevelTableCSV.GetFloatValue(_hero.LiquidData.Level, "HERO_EXP");
		float currentExp = _hero.LiquidData.Exp;
		
		// Progress is measured within the current level by subtracting the previous level's
		// HERO_EXP from both totals. For example, 1000 at level 4, 600 at level 3 and Exp 700 give
		// 100/400 and a bar value of 0.25. Level 1 uses the raw values.
		if(_hero.LiquidData.Level != 1)
		{
			currentMaxExp -= entireLevelTableCSV.GetFloatValue(_hero.LiquidData.Level-1, "HERO_EXP");
			currentExp -= entireLevelTableCSV.GetFloatValue(_hero.LiquidData.Level-1, "HERO_EXP");
		}
		
		_nickNameLabel.stringId = skillCSV.GetIntValue(_hero.LiquidData.SkillID, "SKILL_USER_NICKNAME_ID");
		_maxLevelLabel.text = string.Format("/{0}", 80);
		_levelLabel.text = string.Format("Lv. {0}", _hero.LiquidData.Level);
		
		// At level 80 the bar is emptied and "Max" is shown instead of numbers.
		if(_hero.LiquidData.Level != 80)
		{
			_expProgressBar.value = currentExp / currentMaxExp;
			_expLabel.text = string.Format("{0}/{1}", Constants.ConvertCommaNnumber((int)currentExp), Constants.ConvertCommaNnumber((int)currentMaxExp));
		}
		else
		{
			_expProgressBar.value = 0;
			_expLabel.text = string.Format("Max" );
		}
		
		SetItemSlot();
	}
	
	public void Close ()
	{
		_hero = null;
	}
	
	/// <summary>
	/// Pairs buttons with the hero's slots by index, so _itemSlotBtnList needs at least as many
	/// entries as ItemSlotList. Each slot's Item is passed on and dereferenced by
	/// ItemSlotBtn.SetItem.
	/// </summary>
	public void SetItemSlot()
	{
		for(int i = 0; i < _hero.ItemSlotList.Count; ++i)
		{
			_itemSlotBtnList[i].SetItem(i, _hero.ItemSlotList[i].Item);
		}
	}
}
