/*
 * Displays the hero's 3D model and header info. Init fetches the village's hero display position
 * and points the mouse spinner at it. Open spawns the model under that position and fills the
 * name, class and rank widgets, and Close destroys the model. PlayAnimateHeroModel cross-fades
 * face, body and any horse together and can flag the clip for tracking; the per-frame Update then
 * falls back to the idle clip once the body stops playing. Init must precede Open, and Update and
 * PlayAnimateHeroModel need a spawned model.
 */
using Constant;
using UnityEngine;

[System.Serializable]
class HeroPictorialBookHeroInfoBasicInfoControl
{
	[SerializeField] UILabel								_nameLabel;

	[SerializeField] UISprite								_classSprite;
	[SerializeField] UILabel								_classNameLabel;

	[SerializeField] UISprite								_rankSprite;
	[SerializeField] GameObject								_twinkleContainer;

	[SerializeField] SpinWithMouseAndCameraMove				_spinWithMouse;

	[SerializeField] HeroPictorialBookSoldierInfoPanel		_soldierInfoSubWindow;

	private GameObject										_heroInfoPosition;
	private HeroModel										_heroModel;
	private PictorialBookHeroData							_data;
	/// <summary>
	/// Set from PlayAnimateHeroModel's trackingAnimate; while it is true, Update watches the body
	/// animation so it can return to idle.
	/// </summary>
	private bool											_isAnimate;


	// ------------------------------------------------------------------
	public HeroPictorialBookHeroInfoBasicInfoControl()
    {
    }


	// ------------------------------------------------------------------
	public void Init()
	{
		_heroInfoPosition				= LimitedSingleton<VillageController>.Instance.HeroInfoPosition;
		_spinWithMouse.target			= _heroInfoPosition.transform;
	}


	public void Open( PictorialBookHeroData data )
	{
		_data			= data;

		HeroModelSetting();

		_classSprite.spriteName			= Constants.EnumToString<JOB_CLASS>( _data.JobClass );
		_classNameLabel.text			= _data.ClassName;

		_nameLabel.text					= _data.Name;

		_rankSprite.spriteName			= Constants.EnumToString<COMMON_RANK>( _data.Rank );

		// Ranks A, S and SS show the twinkle effect and every other rank hides it, so a reused
		// control never keeps the effect from an earlier hero.
		switch( _data.Rank )
		{
		case COMMON_RANK.CR_A:
		case COMMON_RANK.CR_S:
		case COMMON_RANK.CR_SS:
			NGUITools.SetActive( _twinkleContainer, true );
			break;

		default:
			NGUITools.SetActive( _twinkleContainer, false );
			break;
		}
	}


	public void Close()
	{
		HeroModelClear();

		_data	= null;
	}
	// ------------------------------------------------------------------


	// ------------------------------------------------------------------
	public void Update()
	{
		// Victory is started with tracking on; when it ends this plays Idle with tracking off, so
		// the check fires once per tracked clip.
		if( ( _isAnimate == true ) && ( _heroModel.Model.GetComponent<Animation>().isPlaying == false ) )
		{
			PlayAnimateHeroModel( "Idle", false );
		}
	}


	// ------------------------------------------------------------------
	public void PlayAnimateHeroModel( string animateKey, bool trackingAnimate )
	{
		// 4.9 덱 리스트 추가로 인한 애니메이션 변경.
		if( _heroModel.Model.GetComponent<Animation>().GetClip( "Deck" ) != null )
		{
			// Models that have a Deck clip use the deck set: Idle is remapped to Deck and Victory
			// to Deck_Victory, while any other key passes through unchanged.
			if( animateKey == "Idle" ) {
				animateKey		= "Deck";
			}else if( animateKey == "Victory" ){
				animateKey		= "Deck_Victory";
			}
		}

		_heroModel.Face.GetComponent<Animation>().CrossFade( animateKey );
		_heroModel.Model.GetComponent<Animation>().CrossFade( animateKey );

		if( _heroModel.Horse != null )
		{
			_heroModel.Horse.GetComponent<Animation>().CrossFade( animateKey );
		}

		_isAnimate		= trackingAnimate;
	}
	// ------------------------------------------------------------------


	// ==================================================================
	// Private function.
	// ==================================================================
	// ------------------------------------------------------------------
	// HeroModel 보여지게 하기.
	// ------------------------------------------------------------------
	private void HeroModelSetting()
	{
		// The model comes from the data object and is parented to the display position, then
		// offset down by GetModelHalfHeight for its job class; the position itself is turned to
		// 200 degrees around Y.
		_heroModel								= _data.ExportModel();
		_heroModel.Model.transform.parent		= _heroInfoPosition.transform;
		_heroModel.Model.transform.localPosition	= new Vector3( 0.0f, -( Constants.GetModelHalfHeight( _data.JobClass ) ), 0.0f );

		_heroInfoPosition.transform.localRotation		= Quaternion.Euler( 0.0f, 200.0f, 0.0f );
		_heroInfoPosition.transform.localScale			= Vector3.one;

		// Makes the same Deck-or-Idle choice as PlayAnimateHeroModel, but leaves tracking
		// unchanged.
		if( _heroModel.Model.GetComponent<Animation>().GetClip( "Deck" ) != null )
		{
			_heroModel.Face.GetComponent<Animation>().CrossFade( "Deck" );
			_heroModel.Model.GetComponent<Animation>().CrossFade( "Deck" );

			if( _heroModel.Horse != null )
			{
				_heroModel.Horse.GetComponent<Animation>().CrossFade( "Deck" );
			}
		}
		else
		{
			_heroModel.Face.GetComponent<Animation>().CrossFade( "Idle" );
			_heroModel.Model.GetComponent<Animation>().CrossFade( "Idle" );

			if( _heroModel.Horse != null )
			{
				_heroModel.Horse.GetComponent<Animation>().CrossFade( "Idle" );
			}
		}


		// Knights hide the Shadow child under the horse object, and every other class hides the
		// one under the body model.
		if( _data.JobClass != JOB_CLASS.JC_KNIGHT )
		{
            _heroModel.Model.transform.FindChild( "Shadow" ).gameObject.SetActive( false );
		}
		else
		{
			_heroModel.Horse.transform.FindChild( "Shadow" ).gameObject.SetActive( false );
		}
	}


	private void HeroModelClear()
	{
		if( _heroModel != null ) {
			UnityEngine.Object.Destroy( _heroModel.Model );
			_heroModel		= null;

			// Resets the shared display position's rotation, which HeroModelSetting turned to 200
			// degrees, so the next model starts from zero.
			_heroInfoPosition.transform.localRotation		= Quaternion.Euler( 0.0f, 0.0f, 0.0f );
			_heroInfoPosition.transform.localScale			= Vector3.one;
		}
	}
	// ------------------------------------------------------------------


	// ------------------------------------------------------------------
	public void OpenSoldierInfoSubWindow()
	{
		// Uses the data from the last Open, so it depends on Open having run and Close not having
		// run since.
		_soldierInfoSubWindow.Open( _data.SoldierData );
	}
}
