/*
 * Shows the hero's skill. The icon is loaded by SkillIconName from the SkillIcon art path, and the
 * skill CSV row for SkillID supplies the string IDs for the name, profile and power labels, which
 * are set as stringId rather than as text.
 */
using UnityEngine;

/// <summary>
/// HeroPictorialBookHeroInfoHeroInfoRightBottomPanel.
/// </summary>
[System.Serializable]
class HeroPictorialBookHeroInfoHeroInfoRightBottomPanel
{
	// ----------------------------------------
	[SerializeField] UITexture					_skillIcon;
	[SerializeField] UILabel					_skillNameLabel;
	[SerializeField] UILabel					_skillProfileLabel;
	[SerializeField] UILabel					_skillPowerLabel;


	// ----------------------------------------
	public void Open( PictorialBookHeroData data )
	{
		CSVData skillData						= ClassSingleton<CSVDataManager>.Instance.GetData( "skill" );

		_skillIcon.mainTexture					= MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>( "ArtAsset/UI/SkillIcon", data.SkillIconName );
		_skillNameLabel.stringId				= skillData.GetIntValue( data.SkillID, "SKILL_NAME_ID" );
		_skillProfileLabel.stringId				= skillData.GetIntValue( data.SkillID, "PROFILE_ID" );
		_skillPowerLabel.stringId				= skillData.GetIntValue( data.SkillID, "POWER_INFO_ID" );
	}
}
