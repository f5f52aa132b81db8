/*
 * Shows one rune slot of a structure. With a RuneItem it shows the rune icon and the skill that
 * rune carries, read from the "skill" CSV row given by the item's SkillID. With null it shows the
 * empty-slot look and sets the selectable highlight. The slot number is set in the inspector and
 * read through Index.
 */
using UnityEngine;

public class RuneInfoContainer : MonoBehaviour 
{
	[SerializeField]
	private GameObject _emptyRune;
	[SerializeField]
	private GameObject _runeSlot;
	[SerializeField]
	private GameObject _selectableEffect;
	[SerializeField]
	private UITexture _runeIconTexture;
	[SerializeField]
	private UITexture _skillIconTexture;
	[SerializeField]
	private UILabel _skillNameLabel;
	[SerializeField]
	private UILabel _skillLevelLabel;
	[SerializeField]
	private UILabel _skillProfileLabel;
	[SerializeField]
	private UILabel _skillPowerLabel;

	private RuneItem _data;
	[SerializeField]
	private int _index = -1;
	public int Index
	{
		get
		{
			return _index;
		}
	}

	public RuneItem Data
	{
		get
		{
			return _data;
		}
	}

	public void SetData(RuneItem data, bool isSelectable)
	{
		_data = data;

		// A filled slot does not touch _selectableEffect, so that highlight keeps whatever state
		// an earlier empty-slot call gave it.
		if(_data != null)
		{
			NGUITools.SetActive(_emptyRune, false);
			NGUITools.SetActive(_runeSlot, true);
			NGUITools.SetActive(_skillIconTexture.gameObject, true);
			NGUITools.SetActive(_skillNameLabel.gameObject, true);
			NGUITools.SetActive(_skillLevelLabel.gameObject, true);
			NGUITools.SetActive(_skillProfileLabel.gameObject, true);
			NGUITools.SetActive(_skillPowerLabel.gameObject, true);

			CSVData skillCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("skill");
			string iconName = skillCSVData.GetStringValue(_data.FixedData.SkillID, CSVData.Key.ICON);

			_runeIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon",
																												_data.FixedData.ItemIconName);
			_skillIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/SkillIcon",
																												iconName);
			_skillNameLabel.stringId = skillCSVData.GetIntValue(_data.FixedData.SkillID, CSVData.Key.SKILL_NAME_ID);
			// SKILL_LEVEL is read as a string and prefixed, so "3" shows as "Lv. 3".
			_skillLevelLabel.text = string.Format("Lv. {0}", skillCSVData.GetStringValue(_data.FixedData.SkillID, CSVData.Key.SKILL_LEVEL));
			_skillProfileLabel.stringId = skillCSVData.GetIntValue(_data.FixedData.SkillID, CSVData.Key.PROFILE_ID);
			_skillPowerLabel.stringId = skillCSVData.GetIntValue(_data.FixedData.SkillID, CSVData.Key.POWER_INFO_ID);
		}
		else
		{
			NGUITools.SetActive(_emptyRune, true);
			NGUITools.SetActive(_runeSlot, false);
			NGUITools.SetActive(_skillIconTexture.gameObject, false);
			NGUITools.SetActive(_skillNameLabel.gameObject, false);
			NGUITools.SetActive(_skillLevelLabel.gameObject, false);
			NGUITools.SetActive(_skillProfileLabel.gameObject, false);
			NGUITools.SetActive(_skillPowerLabel.gameObject, false);
			
			// isSelectable is used only in this branch, for empty slots.
			NGUITools.SetActive(_selectableEffect, isSelectable);
		}
	}
}
