/*
 * Fills the left side of the hero info from PictorialBookHeroData and the hero, AI_siege and
 * AI_field CSV tables. That covers the portrait, the profile text, the first soldier's type and
 * name, the target labels, speed, range, four stats, and the elemental attack and defence rows.
 * The status/soldier and profile containers share the space: Open always resets to the status
 * view, and ClickProfileBtn swaps them according to the toggle. SetHeroStatus reads the data
 * stored by Open, so Open has to come first.
 */
using Constant;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// HeroPictorialBookHeroInfoHeroInfoLeftPanel.
/// </summary>
[System.Serializable]
class HeroPictorialBookHeroInfoHeroInfoLeftPanel
{
	[SerializeField] GameObject					_statusSoldierContainer;
	[SerializeField] GameObject					_profileContainer;
	[SerializeField] UIToggle					_profileBtn;
	[SerializeField] UITexture					_heroPortrait;
	[SerializeField] UILabel					_profileLabel;
	[SerializeField] UILabel					_hpLabel;
	[SerializeField] UILabel					_atkLabel;
	[SerializeField] UILabel					_defLabel;
	[SerializeField] UILabel					_dexLabel;
	[SerializeField] UISprite					_attackTypeSprite;
	[SerializeField] UILabel					_attackTypeNameLabel;
	[SerializeField] List<UISprite>				_defenceTypeList;
	[SerializeField] List<UILabel>				_defenceTypeValueList;
	[SerializeField] UISprite					_soldierTypeSprite;
	[SerializeField] UILabel					_soldierNameLabel;
	[SerializeField] UILabel					_targetStructureLabel;
	[SerializeField] UILabel					_targetUnitLabel;
	[SerializeField] UILabel					_moveSpeedLabel;
	[SerializeField] UILabel					_atRangeLabel;

	private PictorialBookHeroData				_data;


	// ------------------------------------------------------------------
	// Public function.
	// ------------------------------------------------------------------
	public void Open( PictorialBookHeroData data )
	{
		_data			= data;

		CSVData ai_siegeData		= ClassSingleton<CSVDataManager>.Instance.GetData( "AI_siege" );
		CSVData ai_fieldData		= ClassSingleton<CSVDataManager>.Instance.GetData( "AI_field" );
		CSVData heroData			= ClassSingleton<CSVDataManager>.Instance.GetData( "hero" );

		// The hero row supplies AI IDs, which then key rows in the AI_siege and AI_field tables;
		// their STRING_ID fills the target labels.
		int siegeAI					= heroData.GetIntValue( _data.ID, "SIEGE_AI" );		// 공중임에도 땅에서 공격해야하므로 이는 따로 설정해준다.
		int fieldAI					= heroData.GetIntValue( _data.ID, "FIELD_AI" );

		_heroPortrait.mainTexture			= MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>( "ArtAsset/UI/portraitui108", _data.PortraitName );

		_profileLabel.text					= _data.Profile;

		// Soldier type and name are taken only from the first SoldierData entry, so the hero needs
		// at least one.
		_soldierTypeSprite.spriteName		= Constants.EnumToString<Constant.SOLDIER_TYPE>( _data.SoldierData[0].SoldierType );

		_targetStructureLabel.stringId		= ai_siegeData.GetIntValue( siegeAI, "STRING_ID" );
		_targetUnitLabel.stringId			= ai_fieldData.GetIntValue( fieldAI, "STRING_ID" );

		_moveSpeedLabel.text				= _data.MoveSpeed.ToString();
		_atRangeLabel.text					= _data.AtRange.ToString();

		_soldierNameLabel.stringId			= _data.SoldierData[0].NameID;
		_hpLabel.text						= Constants.ConvertCommaNnumber( _data.Status.HP );
		_atkLabel.text						= Constants.ConvertCommaNnumber( _data.Status.ATK );
		_defLabel.text						= Constants.ConvertCommaNnumber( _data.Status.DEF );
		_dexLabel.text						= Constants.ConvertCommaNnumber( _data.Status.DEX );

		// Clearing the toggle keeps it in step with the status view shown below.
		_profileBtn.value					= false;

		SetHeroStatus();

		// set visible
		NGUITools.SetActive( _statusSoldierContainer, true );
		NGUITools.SetActive( _profileContainer, false );
	}


	public void Close()
	{
		_data						= null;
	}


	// ------------------------------------------------------------------
	public void ClickProfileBtn()
	{
		// With the toggle on, status and soldier info are shown; with it off, the profile text is
		// shown.
		if( _profileBtn.value == true )
		{
			// set visible
			NGUITools.SetActive( _statusSoldierContainer, true );
			NGUITools.SetActive( _profileContainer, false );
		}
		else
		{
			// set visible
			NGUITools.SetActive( _statusSoldierContainer, false );
			NGUITools.SetActive( _profileContainer, true );
		}
	}


	// ------------------------------------------------------------------
	public void SetHeroStatus()
	{
		// The sprite is re-enabled each time before it may be hidden again for no element, so an
		// earlier hero's state never carries over.
		NGUITools.SetActive( _attackTypeSprite.gameObject, true );

		if( _data.AttackElementalType != Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_NONE )
		{
			_attackTypeSprite.spriteName		= Constants.EnumToString<Constant.ELEMENTAL_TYPE>( _data.AttackElementalType );
		}
		else
		{
			NGUITools.SetActive( _attackTypeSprite.gameObject, false );
		}

		// Both lists are indexed by the raw enum value, so each needs an entry at every value
		// AttackElementalType can take, NONE among them.
		_attackTypeNameLabel.stringId		= Constants.ELEMENTAL_TYPE_NAME_ID_LIST[( int )( _data.AttackElementalType )];
		_attackTypeNameLabel.color			= Constants.ELEMENTAL_COLOR_LIST[( int )( _data.AttackElementalType )];

		UnitDefenceElemental data			= _data.HeroDefenceElemental;
		int elemental;

        // Runs from IMPACT up to but not including MAX, and slot elemental - 1 of the defence list
        // and of both widget lists belongs to that element, the same slot layout that
        // PictorialBookItemData.ItemDefenceElemental fills. A value of 15 shows "+15%" in the
        // positive colour, and -10 shows "-10%" in the negative colour because the minus sign
        // comes from the number itself. A value of 0 shows "0%" in white, with the icon dimmed to
        // 0.3 alpha.
        for( elemental = ( int )ELEMENTAL_TYPE.ELEMENTAL_TYPE_IMPACT; elemental < ( int )ELEMENTAL_TYPE.ELEMENTAL_TYPE_MAX; ++elemental )
		{
			if( 0 < data.DefenceElementalList[elemental - 1] )
			{
				_defenceTypeList[elemental - 1].alpha				= 1.0f;
				_defenceTypeValueList[elemental - 1].text			= string.Format( "+{0}%", data.DefenceElementalList[elemental - 1] );
				_defenceTypeValueList[elemental - 1].color			= Constants.POSITIVE_COLOR;
			}
			else if( data.DefenceElementalList[elemental - 1] < 0 )
			{
				_defenceTypeList[elemental - 1].alpha				= 1.0f;
				_defenceTypeValueList[elemental - 1].text			= string.Format( "{0}%", data.DefenceElementalList[elemental - 1] );
				_defenceTypeValueList[elemental - 1].color			= Constants.NEGATIVE_COLOR;
			}
			else
			{
				_defenceTypeList[elemental - 1].alpha				= 0.3f;
				_defenceTypeValueList[elemental - 1].text			= string.Format( "0%" );
				_defenceTypeValueList[elemental - 1].color			= Color.white;
			}
		}
	}
}
