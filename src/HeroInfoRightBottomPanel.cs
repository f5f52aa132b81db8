/*
 * Shows the hero's skill: the icon comes from the hero's fixed data, while the name, level,
 * description and power come from the "skill" table row keyed by the hero's current skill ID.
 */
using UnityEngine;

[System.Serializable]
public class HeroInfoRightBottomPanel
{
	[SerializeField] private UITexture _skillIcon;
	[SerializeField] private UILabel _skillNameLabel;
	[SerializeField] private UILabel _skillLevelLabel;
	[SerializeField] private UILabel _skillProfileLabel;
	[SerializeField] private UILabel _skillPowerLabel;
	
	public void Open(Hero hero)
	{
		CSVData skillCSV = ClassSingleton<CSVDataManager>.Instance.GetData("skill");
		
		_skillIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/SkillIcon", hero.FixedData.SkillIconName);
		_skillNameLabel.stringId = skillCSV.GetIntValue(hero.LiquidData.SkillID, "SKILL_NAME_ID");
		// SKILL_LEVEL is read as a string and placed after "Lv. ". The other three columns are
		// string IDs that the labels resolve themselves.
		_skillLevelLabel.text = string.Format("Lv. {0}", skillCSV.GetStringValue(hero.LiquidData.SkillID, "SKILL_LEVEL"));
		_skillProfileLabel.stringId = skillCSV.GetIntValue(hero.LiquidData.SkillID, "PROFILE_ID");
		_skillPowerLabel.stringId = skillCSV.GetIntValue(hero.LiquidData.SkillID, "POWER_INFO_ID");
	}
}
