/*
 * Handles the move into a battle scene. On Awake it shows a random loading image and tip, picks
 * the art scene for the current battle start type and starts loading it asynchronously. A
 * coroutine then waits for the load, builds an object pool, the battle stage object and the main
 * camera controller, and opens the matching battle info window. The public GamePostLoad finishes
 * setup, starts the game and destroys this loader, and OnDestroy then unloads unused assets and
 * forces a garbage collection.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class BattleMapPreLoader : MonoBehaviour
{
	/// <summary>
	/// Name of the scene to load, set by each Load method before the load starts.
	/// </summary>
	[HideInInspector]
	public string _loadArtLevel = string.Empty;
	[HideInInspector]
	public GameObject _battleGameObject;

	[SerializeField]
	BattleInfoUIRoot _battleInfoUIRoot;

	[SerializeField]
	UITexture _loadingTexture;
	[SerializeField]
	UILabel _rightTip;
	[SerializeField]
	UILabel _leftTip;

	[HideInInspector]
	private int _raceType;

	public int raceType
	{
		get { return _raceType; }
	}

	BattleStageManager _battleStageManager;

	AsyncOperation _async1;

	MainCameraController _mainCameraController;

	void Awake()
	{
		// Keeps this loader alive through the single-mode scene load it is about to start, since
		// that load would otherwise destroy it and stop its coroutine.
		DontDestroyOnLoad( gameObject );

		PreLoad();

		CSVData tip1 = ClassSingleton<CSVDataManager>.Instance.GetData( "tip" );
		// The integer Random.Range excludes its maximum, so the image number is 1 to 6 and the tip
		// row is 1 to the table's row count.
		int rand = Random.Range( 1, 7 );
		string imageKey = "loading_" + rand;

		int random = Random.Range( 1, tip1.Count + 1 );
		string tips = Util.GetTextFromCSV( tip1, random, "TIP_ID" );

		// With no tip text the method returns here, and the loading texture below is never
		// assigned.
		if ( string.IsNullOrEmpty( tips ) )
		{
			Debug.LogError( "BattleMapPreLoader.Awake 1, dataid:" + random + ", key column:TIP_ID" );
			return;
		}

		// The tip label's side follows the image number: images 1, 3, 4 and 6 use the right label,
		// images 2 and 5 the left.
		switch ( rand )
		{
			case 1:
			case 3:
			case 4:
			case 6:
				NGUITools.SetActive( _rightTip.gameObject, true );
				NGUITools.SetActive( _leftTip.gameObject, false );
				_rightTip.text = tips;
				break;

			case 2:
			case 5:
				NGUITools.SetActive( _rightTip.gameObject, false );
				NGUITools.SetActive( _leftTip.gameObject, true );
				_leftTip.text = tips;
				break;
		}

		_loadingTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>( "ArtAsset/UI/LoadingTexture", imageKey, false );
	}

	void PreLoad()
	{
		switch ( ClassSingleton<BattleInfoManager>.Instance.BattleStartType )
		{
			// 영지 점령전
			case BattleStartType.SUPPRESSION:
				LoadSuppression();
				break;

			// 회의실
			case BattleStartType.HEROWAR:
				LoadHeroWar();
				break;

			// PVP 대전
			case BattleStartType.DUAL:
				LoadDual();
				break;

			case BattleStartType.REVENGE:
			case BattleStartType.FRIEND:
				// Revenge and friend battles reuse the dual or territory load, chosen by the
				// user's battle type; any other battle type starts no load here.
				switch ( GSingleton<UserManager>.UniqueInstance.BattleType )
				{
					case Constant.BATTLE_TYPE.BT_MATCH:
						LoadDual();
						break;

					case Constant.BATTLE_TYPE.BT_SIEGE:
						LoadTerritory();
						break;
				}
				break;

			// 영지 점령 PVP BattleStartType.DUAL 의 상세화. 내용은 동일
			// 지하 미궁 BattleStartType.VISIT 의 상세화. 내용은 동일
			case BattleStartType.TERRITORY:
			case BattleStartType.VISIT:
				LoadTerritory();
				break;


			case BattleStartType.DUALCONTROL:
				LoadDaulControl();
				break;

		}
	}

	void LoadTerritory()
	{
		// Territory loads always use the same scene and pass race type 0 to the structure setup.
		_loadArtLevel = "territory01";
		_async1 = SceneManager.LoadSceneAsync( _loadArtLevel, LoadSceneMode.Single );
		StartCoroutine( LoadPreStructure( 0 ) );
	}

	void LoadSuppression()
	{
		CSVData dataMap = ClassSingleton<CSVDataManager>.Instance.GetData( "DATA_battle_map" );
		_loadArtLevel = dataMap.GetStringValue( ClassSingleton<BattleInfoManager>.Instance.BattleStageID, "SCENE" );
		_raceType = dataMap.GetIntValue( ClassSingleton<BattleInfoManager>.Instance.BattleStageID, "RACE_TYPE" );
		_async1 = SceneManager.LoadSceneAsync( _loadArtLevel, LoadSceneMode.Single );

		// Siege battles run the structure-building coroutine with the table's race type; every
		// other battle type runs the plain preload.
		if ( GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE )
		{
			StartCoroutine( LoadPreStructure( _raceType ) );
		}
		else
		{
			StartCoroutine( GamePreLoad() );
		}

	}

	void LoadHeroWar()
	{
		CSVData hero = ClassSingleton<CSVDataManager>.Instance.GetData( "herostage" );
		CSVData dataMap = ClassSingleton<CSVDataManager>.Instance.GetData( "DATA_battle_map" );
		// Hero stages first map to a battle map id, and the race and scene are then read from that
		// map row.
		int battlemap = hero.GetIntValue( ClassSingleton<BattleInfoManager>.Instance.BattleStageID, "battlemapID" );
		_raceType = dataMap.GetIntValue( battlemap, "RACE_TYPE" );
		_loadArtLevel = dataMap.GetStringValue( battlemap, "SCENE" );
		
		_async1 = SceneManager.LoadSceneAsync( _loadArtLevel, LoadSceneMode.Single );

		if ( GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE )
		{
			StartCoroutine( LoadPreStructure( _raceType ) );
		}
		else
		{
			StartCoroutine( GamePreLoad() );
		}
	}

	void LoadDual()
	{
		CSVData dataMap = ClassSingleton<CSVDataManager>.Instance.GetData( "DATA_battle_map" );
		_loadArtLevel = dataMap.GetStringValue( ClassSingleton<BattleInfoManager>.Instance.BattleStageID, "SCENE" );
		_async1 = SceneManager.LoadSceneAsync( _loadArtLevel, LoadSceneMode.Single );

		StartCoroutine( GamePreLoad() );
	}

	void LoadDaulControl()
	{
		CSVData dataMap = ClassSingleton<CSVDataManager>.Instance.GetData( "DATA_battle_map" );
		_loadArtLevel = dataMap.GetStringValue( ClassSingleton<BattleInfoManager>.Instance.BattleStageID, "SCENE" );
		_async1 = SceneManager.LoadSceneAsync( _loadArtLevel, LoadSceneMode.Single );

		StartCoroutine( GamePreLoad() );
	}

	/// <summary>
	/// Waits for the scene load to finish, then builds the battle objects as GamePreLoad does, with
	/// the extra InitStructure step for the given race type.
	/// </summary>
	IEnumerator LoadPreStructure( int raceType )
	{
		yield return _async1;

		GameObject op = new GameObject( "ObjectPool" );
		op.AddComponent<dfPoolManager>();

		GameObject battleGameObjet = (GameObject)Instantiate( _battleGameObject );
		_battleStageManager = battleGameObjet.GetComponent<BattleStageManager>();
		_battleStageManager.InitStructure( raceType );
		_mainCameraController = Camera.main.gameObject.AddComponent<MainCameraController>();
		_mainCameraController.Init();

		// Clears the UI layer's bit from the main camera's mask; for example, if UI were layer 5,
		// bit value 32 would be removed.
		Camera.main.cullingMask &= ~( 1 << LayerMask.NameToLayer( "UI" ) );

		SetUI();
	}

	IEnumerator GamePreLoad()
	{
		yield return _async1;

		GameObject op = new GameObject( "ObjectPool" );
		op.AddComponent<dfPoolManager>();

		GameObject battleGameObjet = (GameObject)Instantiate( _battleGameObject );
		_battleStageManager = battleGameObjet.GetComponent<BattleStageManager>();

		_mainCameraController = Camera.main.gameObject.AddComponent<MainCameraController>();
		_mainCameraController.Init();

		Camera.main.cullingMask &= ~( 1 << LayerMask.NameToLayer( "UI" ) );


		SetUI();
	}

	/// <summary>배틀씬에 대한 초기화 작업.</summary>
	public void GamePostLoad()
	{
		// Needs one of the preload coroutines to have finished, since it uses the stage manager
		// and camera controller they create.
		_battleStageManager.Init();
		_mainCameraController.ResetCamera();
		_mainCameraController.MakeHPCamera();
		_mainCameraController.MakeAudioListener();

		// Clears the UI bit again after the camera setup calls above.
		Camera.main.cullingMask &= ~( 1 << LayerMask.NameToLayer( "UI" ) );
		
		ClassSingleton<SceneLoader>.Instance.IsBattle = true;

		// Hero war battles skip GameReady here.
		if ( ClassSingleton<BattleInfoManager>.Instance.BattleStartType != BattleStartType.HEROWAR )
			_battleStageManager.GameReady();

		// Tears down the hero position manager and the info UI before the loader destroys itself.
		PreDestroy();
		Destroy( gameObject );
	}

	public void ResetSetting()
	{
		if ( _battleStageManager != null )
		{
			_battleStageManager._unitControllerManager.ResetAnimationSetting();
		}
	}

	public void PreDestroy()
	{
		ClassSingleton<HeroPositionChangeManager>.Instance.Destroy();

		_battleInfoUIRoot.Destroy();
	}

	void OnDestroy() {
		// Runs when the loader is destroyed: it releases assets that are no longer referenced and
		// forces a collection after the loading work.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	void SetUI()
	{
		// Runs once the scene is ready: it removes the loading screen and opens the info window
		// chosen by start type and, for most start types, by the user's battle type; combinations
		// not listed open no window.
		ClassSingleton<SceneLoader>.Instance.DestroyLoadingObject();
		NGUITools.SetActive( _loadingTexture.gameObject, false );

		switch ( ClassSingleton<BattleInfoManager>.Instance.BattleStartType )
		{
			case BattleStartType.SUPPRESSION:
				switch ( GSingleton<UserManager>.UniqueInstance.BattleType )
				{
					case Constant.BATTLE_TYPE.BT_MATCH:
						_battleInfoUIRoot.OpenWindow( UIWindow.BATTLE_INFO_DUAL );
						break;
					case Constant.BATTLE_TYPE.BT_SIEGE:
						_battleInfoUIRoot.OpenWindow( UIWindow.BATTLE_INFO_SIEGE );
						break;
					case Constant.BATTLE_TYPE.BT_ADVENTURE_MELEE:
						_battleInfoUIRoot.OpenWindow( UIWindow.BATTLE_INFO_ADV_MELEE );
						break;
				}
				break;
			case BattleStartType.HEROWAR:
				switch ( GSingleton<UserManager>.UniqueInstance.BattleType )
				{
					case Constant.BATTLE_TYPE.BT_MATCH:
						_battleInfoUIRoot.OpenWindow( UIWindow.BATTLE_HERO_INFO_DUAL );
						break;
					case Constant.BATTLE_TYPE.BT_SIEGE:
						_battleInfoUIRoot.OpenWindow( UIWindow.BATTLE_HERO_INFO_SIEGE );
						break;
					case Constant.BATTLE_TYPE.BT_ADVENTURE_MELEE:
						_battleInfoUIRoot.OpenWindow( UIWindow.BATTLE_HERO_INFO_ADV_MELEE );
						break;
				}
				break;
			case BattleStartType.TERRITORY:
				_battleInfoUIRoot.OpenWindow( UIWindow.BATTLE_INFO_PVP_TERRITORY );
				break;
			case BattleStartType.REVENGE:
				switch ( GSingleton<UserManager>.UniqueInstance.BattleType )
				{
					case Constant.BATTLE_TYPE.BT_MATCH:
						_battleInfoUIRoot.OpenWindow( UIWindow.BATTLE_REVENGE_DUAL );
						break;
					case Constant.BATTLE_TYPE.BT_SIEGE:
						_battleInfoUIRoot.OpenWindow( UIWindow.BATTLE_REVENGE_SIEGE );
						break;
				}
				break;
			case BattleStartType.DUAL:
				_battleInfoUIRoot.OpenWindow( UIWindow.BATTLE_INFO_PVP_DUAL );
				break;
			case BattleStartType.VISIT:
				_battleInfoUIRoot.OpenWindow( UIWindow.VISIT );
				break;
			case BattleStartType.FRIEND:
				switch ( GSingleton<UserManager>.UniqueInstance.BattleType )
				{
					case Constant.BATTLE_TYPE.BT_MATCH:
						_battleInfoUIRoot.OpenWindow( UIWindow.BATTLE_FRIEND_PVP_DUAL );
						break;
					case Constant.BATTLE_TYPE.BT_SIEGE:
						_battleInfoUIRoot.OpenWindow( UIWindow.BATTLE_FRIEND_PVP_SIEGE );
						break;
				}
				break;

			case BattleStartType.DUALCONTROL:
				switch ( GSingleton<UserManager>.UniqueInstance.BattleType )
				{
					case Constant.BATTLE_TYPE.BT_MATCH:
						_battleInfoUIRoot.OpenWindow( UIWindow.BATTLE_PVP_DUAL_CONTROL_MATCH );
						break;
					case Constant.BATTLE_TYPE.BT_NONE:
						_battleInfoUIRoot.OpenWindow( UIWindow.BATTLE_PVP_DUAL_CONTROL );
						break;
				}
				break;
		}
	}
}
