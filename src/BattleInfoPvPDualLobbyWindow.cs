/*
 * Runs the client side of a two-player PvP lobby screen. It tells the server the scene has loaded
 * and sends ready, cancel, deck and formation packets, each tagged with the lobby serial. It also
 * rebuilds the portrait markers for both sides. Enemy methods read the opponent's deck and heroes
 * from the PvP user data and lay them out through CreateBattleInfoEnemyPosition, while
 * SetDeckIndex and SetFormationIndex do the same for the local player's selected deck. Marker
 * positions use two CSV tables: the formation table maps a formation row and slot column to a
 * position ID, and the position table maps that ID to X and Z.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleInfoPvPDualLobbyWindow : BattleInfoWindow
	{	
		/// <summary>
		/// Panels that act as parents for the enemy and hero markers created at runtime.
		/// </summary>
		[SerializeField]
		UIPanel	_battleInfoEnemyPositionPanel		= null;
		[SerializeField]
		UIPanel	_battleInfoHeroPositionPanel		= null;
	
		[SerializeField]
		BattleInfoHeroList				_battleInfoHeroList 			= null;
		[SerializeField]
		BattleInfoEnemyList				_battleInfoEnemyList			= null;

		[SerializeField]
		GameObject						_battleInfoEnemyPositionPrefab	= null;
		[SerializeField]
		GameObject						_battleInfoHeroPositionPrefab	= null;

		[SerializeField]
		UILabel							_researchCostLabel				= null;
		[SerializeField]
		UILabel							_enemyNameLabel					= null;
		[SerializeField]
		TimeAlertLabel						_startAlertLabel					= null;

		[SerializeField]
		CountText						_TimeCountLabel					= null;
		[SerializeField]
		UIButton						_readyButton			= null;
		[SerializeField]
		UIButton						_cancelReadyButton		= null;
		/// <summary>
		/// These two lists own the marker objects created here; every rebuild destroys them and
		/// clears the list before making new ones.
		/// </summary>
		List<BattleInfoHeroPosition>	_battleInfoHeroPositionList		= new List<BattleInfoHeroPosition>();
		List<BattleInfoEnemyPosition>	_battleInfoEnemyHeroPositionList= new List<BattleInfoEnemyPosition>();

		/// <summary>
		/// Gets one position ID appended for each enemy marker as it is placed.
		/// </summary>
		protected List< int >		_EnemyPosIdList = new List<int>();

		/// <summary>
		/// Holds the formation row of the last enemy layout, which UpdateEnemyDeck reuses; it is -1
		/// until a layout has run.
		/// </summary>
		int _enemyFormationIndex = -1;

		/// <summary>
		/// When non-null, gives enemy position IDs by slot index in place of the formation table;
		/// UpdateEnemyFormation sets it only for the span of one layout call.
		/// </summary>
		List<int> _enemyPosListOverride = null;

		/// <summary>
		/// Chooses the column family: true gives local heroes the "Unit{n}_pos" columns and enemies
		/// the "Enemy{n}_pos" columns, and false swaps them.
		/// </summary>
		bool _isHomePostion = true;
		/// <summary>
		/// Lets the dual-control packet manager handle packets once per frame while this window
		/// exists.
		/// </summary>
		public void Update()
		{
			ClassSingleton<DaulControlPacketManager>.Instance.HandlePacket();
		}
        /// <summary>
        /// Starts the alert timer with 0 and 600, reports that the lobby scene has loaded, then
        /// registers ClickBackBtn as the back handler under this object's name.
        /// </summary>
        public void Start()
        {
            _startAlertLabel.StartTimer(0f, 600f);
			NetworkModule.OutPacket p = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_EntryPVPLobbySceneLoadCompleteRequest);
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket( p );

            Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, name);
        }
		/// <summary>
		/// Does nothing, and it does not call the base Open.
		/// </summary>
		public override void Open ()
		{	
		}

		public override void Close ()
		{
			base.Close ();
		
			// Clears the refresh callback, which ClickResearchBtn may point at UpdateSearchBtn, so
			// it is not called after the window closes.
			Singleton<UIController>.Instance.TargetRefreshUI = null;
		}

		/// <summary>
		/// Unregisters itself first so a second back press does not send another cancel; the
		/// loading popup opens only when SendPacket reports success.
		/// </summary>
		public override void ClickBackBtn()
		{
            Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);
            NetworkModule.OutPacket p = new NetworkModule.OutPacket( PacketProtocol.ECLIENTINTER.CI_EntryPVPLobbyCancelRequest );
			if( MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket( p ) )
			{
				LimitedSingleton <UIManager>.Instance.OpenLoadingPopup();
			}
		}
		/// <summary>
		/// Sends the ready packet as the lobby serial in 8 bytes followed by a flag byte of 1, then
		/// swaps the ready button for the cancel button.
		/// </summary>
		public override void ClickBattleStartBtn()
		{
			NetworkModule.OutPacket p = new NetworkModule.OutPacket( PacketProtocol.ECLIENTINTER.CI_ControlLobbyReadyToStart);
			p.Encode8((int)GSingleton<UserManager>.UniqueInstance.nLobbySrl);
			p.Encode1(1);
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket( p );
			NGUITools.SetActive(_readyButton.gameObject, false);
			NGUITools.SetActive(_cancelReadyButton.gameObject, true);
		}
		/// <summary>
		/// Sends the same packet with flag 0, restores the ready button and restarts the alert
		/// timer with the arguments 10 and 5.
		/// </summary>
		public void ClickBattleReadyCancelBtn()
		{
			NetworkModule.OutPacket p = new NetworkModule.OutPacket( PacketProtocol.ECLIENTINTER.CI_ControlLobbyReadyToStart );

			p.Encode8((int)GSingleton<UserManager>.UniqueInstance.nLobbySrl);
			p.Encode1(0);
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket( p );
			NGUITools.SetActive(_readyButton.gameObject, true);
			NGUITools.SetActive(_cancelReadyButton.gameObject, false);
			_startAlertLabel.StartTimer(10, 5);
		}
		/// <summary>
		/// UpdateEnemy and LeaveEnemy both redraw the enemy side from the current PvP data, using
		/// the default formation 1.
		/// </summary>
		public void UpdateEnemy()
		{
			SetEnemyDeck();
		}
		public void LeaveEnemy()
		{
			SetEnemyDeck();
		}
		/// <summary>
		/// Fills the label from the local LordManager first; SetEnemyDeck then replaces it with the
		/// opponent's line from the PvP user info whenever the two differ.
		/// </summary>
		public void EnterEnemy()
		{
			_enemyNameLabel.text =string.Format("Lv.{0}  {1} {2} / {3}", 
			                                    ClassSingleton<LordManager>.Instance.Level, ClassSingleton<LordManager>.Instance.Name,
			                                    Constants.GetFameName(ClassSingleton<LordManager>.Instance.Fame),Constants.GetRankName(ClassSingleton<LordManager>.Instance.Rank));

			SetEnemyDeck();
		}
		/// <summary>
		/// Reads the deck at deckNum and skips any serial missing from the PvP hero dictionary, so
		/// the list can be shorter than the deck's slots. The layout reuses _enemyFormationIndex,
		/// which is still -1 if no enemy layout has run yet.
		/// </summary>
		public void UpdateEnemyDeck(int deckNum, List<long> HeroSrlList)
		{
			PVPUserData		PvPUserData		= GSingleton<UserManager>.UniqueInstance.pvpUserData;

			CDeck deck = PvPUserData.PVPDeckManager.rgDeck[deckNum];

			List<CHero> heroList = new List<CHero>( );

			for( int iNo = 0 ; iNo < deck.nrgHeroSrl.Length ; iNo++ )
			{
				if(PvPUserData.PVPHeroManager.dictHero.ContainsKey(deck.nrgHeroSrl[iNo]))
				{
					heroList.Add( PvPUserData.PVPHeroManager.dictHero[deck.nrgHeroSrl[iNo]]);
				}
			}

			_battleInfoEnemyList.SetData(heroList, -1);
			CreateBattleInfoEnemyPosition(heroList, _enemyFormationIndex);
		}

		/// <summary>
		/// Lays out the enemy on formation 1 with PosList overriding slot positions, then resets
		/// the override so later layouts use the table again. For example, with PosList {5,7} and
		/// three heroes, heroes 0 and 1 get IDs 5 and 7, and hero 2 falls back to formation row 1.
		/// </summary>
		public void UpdateEnemyFormation(List<int> PosList)
		{
			PVPUserData		PvPUserData		= GSingleton<UserManager>.UniqueInstance.pvpUserData;
			
			CDeck deck = PvPUserData.PVPDeckManager.rgDeck[(int)PvPUserData.PVPDeck.DeckNum];
			
			List<CHero> heroList = new List<CHero>( );
			
			for( int iNo = 0 ; iNo < deck.nrgHeroSrl.Length ; iNo++ )
			{
				if(PvPUserData.PVPHeroManager.dictHero.ContainsKey(deck.nrgHeroSrl[iNo]))
				{
					heroList.Add( PvPUserData.PVPHeroManager.dictHero[deck.nrgHeroSrl[iNo]]);
				}
			}
			
			_battleInfoEnemyList.SetData(heroList, -1);
			_enemyPosListOverride = PosList;
            CreateBattleInfoEnemyPosition(heroList, 1);
			_enemyPosListOverride = null;
		}




		/// <summary>
		/// The cost is lord level times 20, so level 12 costs 240 food. If affordable, it resets
		/// the PvP hero manager and deck and requests a random target; after a successful send it
		/// shows loading and destroys any BattleMapPreLoader. Otherwise it opens the buy popup for
		/// the shortfall, for example 240 minus 100 food gives 140, with this method as the OK
		/// callback so a purchase retries the search.
		/// </summary>
		public void ClickResearchBtn()
		{
			int researchCost = ClassSingleton<LordManager>.Instance.Level * 20;

			if( researchCost <= ClassSingleton<LordManager>.Instance.Food )
			{
				GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPHeroManager = new CHeroManager( );
				GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPDeck = new CDeck( );


				NetworkModule.OutPacket p = new NetworkModule.OutPacket( PacketProtocol.ECLIENTINTER.CI_GetRandomPVPMatchTarget );

				if( MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket( p ) )
				{
					LimitedSingleton <UIManager>.Instance.OpenLoadingPopup();

					
					BattleMapPreLoader preLoader = FindObjectOfType<BattleMapPreLoader>();
					if(preLoader != null)
						Destroy(preLoader.gameObject);
				}
			}
			else
			{				
				BuyResourceRaram ram		= new BuyResourceRaram();
					
				ram.Amount = researchCost - GSingleton<UserManager>.UniqueInstance.UserInfo.Food;
				ram.ResourceType = 1;
				ram._delOK = ClickResearchBtn;
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, ram);				
				Singleton<UIController>.Instance.TargetRefreshUI = null;
				// Registers UpdateSearchBtn so the cost label's colour is refreshed once resources
				// change.
				Singleton<UIController>.Instance.TargetRefreshUI = UpdateSearchBtn;
			}
		}
		/// <summary>
		/// Uses the same level-times-20 cost as ClickResearchBtn: white when food covers it,
		/// otherwise the negative colour, with the number comma-formatted.
		/// </summary>
		public void UpdateSearchBtn()
		{
			int researchCost = ClassSingleton<LordManager>.Instance.Level * 20;
			
			if( researchCost <= ClassSingleton<LordManager>.Instance.Food )
			{
				_researchCostLabel.color = Color.white;
			}
			else
			{
				_researchCostLabel.color = Constants.NEGATIVE_COLOR;
			}
			_researchCostLabel.text = Constants.ConvertCommaNnumber(researchCost);
		}
		/// <summary>
		/// Changes DeckManager's current deck and then reads that deck back. A serial of 0 marks an
		/// empty slot and is skipped. It then rebuilds the hero markers with the current formation
		/// index.
		/// </summary>
		private void SetDeckIndex( int deckIndex )
		{
			ClassSingleton<DeckManager>.Instance.CurrentSelectDeckIndex = deckIndex;

			List<long>	herosrlList	= ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;

			List<Hero> heroList = new List<Hero>( );
			
			for( int iNo = 0 ; iNo < herosrlList.Count ; iNo++ )
			{
				if( herosrlList[iNo] != 0 )
				{
					heroList.Add( ClassSingleton<HeroManager>.Instance.GetHero( herosrlList[iNo] ) );
				}
			}		
			
			_battleInfoHeroList.SetData(heroList, -1);

			SetFormationIndex( _currentFormationIndex );
		}
		
		/// <summary>
		/// Writes the lobby serial, one byte for DeckManager's current deck index, then exactly ten
		/// 8-byte hero serials. Missing slots are padded with 0, and any hero past the tenth is not
		/// sent.
		/// </summary>
		private void SendChangeDeckIndex(int deckIndex)
		{
			List<long> herosrlList = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;
			
			List<Hero> heroList = new List<Hero>( );
			
			for( int iNo = 0 ; iNo < herosrlList.Count ; iNo++ )
			{
				if( herosrlList[iNo] != 0 )
				{
					heroList.Add( ClassSingleton<HeroManager>.Instance.GetHero( herosrlList[iNo] ) );
				}
			}	

			NetworkModule.OutPacket p = new NetworkModule.OutPacket( PacketProtocol.ECLIENTINTER.CI_ControlLobbyDeckUpdate );
			p.Encode8((int)GSingleton<UserManager>.UniqueInstance.nLobbySrl);

			p.Encode1((byte)ClassSingleton<DeckManager>.Instance.CurrentSelectDeckIndex);
			
			long[]	t	= new long[10];
			for( int i = 0 ; i < 10 ; i++ )
			{
				if(heroList.Count > i)
				{
					t[i] = heroList[i].FixedData.Srl;
				}
				else
				{
					t[i] = 0;
				}
			}
			
			for( int i = 0 ; i < 10 ; i++ )
			{
				p.Encode8( t[i] );
			}
			
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket( p );

			Debug.Log("send deckupdate Packet");
		}

		/// <summary>
		/// Writes the lobby serial followed by exactly 12 shorts taken from _HeroPosIdList and
		/// padded with 0. After SetFormationIndex it holds 10 IDs, so the last two shorts are 0.
		/// </summary>
		private void SendFormationUpdate( int deckIndex )
		{
			Debug.Log("SendFormationUpdate");

			NetworkModule.OutPacket p = new NetworkModule.OutPacket( PacketProtocol.ECLIENTINTER.CI_ControlLobbyFormationUpdate );
			p.Encode8(GSingleton<UserManager>.UniqueInstance.nLobbySrl);
			
			short[]	t	= new short[12];
			for( int i = 0 ; i < 12 ; i++ )
			{
				if(_HeroPosIdList.Count > i)
				{
					t[i] = (short)_HeroPosIdList[i];
				}
				else
				{
					t[i] = 0;
				}
			}
			
			for( int i = 0 ; i < 12 ; i++ )
			{
				p.Encode2( t[i] );
			}

			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket( p );
		}

		/// <summary>
		/// Uses the deck number stored in the PvP deck, and assigns the name label only when its
		/// text would change.
		/// </summary>
		public void SetEnemyDeck(int formationNum = 1)
		{
			PVPUserData		PvPUserData		= GSingleton<UserManager>.UniqueInstance.pvpUserData;
			
			CDeck deck = PvPUserData.PVPDeckManager.rgDeck[(int)PvPUserData.PVPDeck.DeckNum];
			
			List<CHero> heroList = new List<CHero>( );
			
			for( int iNo = 0 ; iNo < deck.nrgHeroSrl.Length ; iNo++ )
			{
				if(PvPUserData.PVPHeroManager.dictHero.ContainsKey(deck.nrgHeroSrl[iNo]))
				{
					heroList.Add( PvPUserData.PVPHeroManager.dictHero[deck.nrgHeroSrl[iNo]]);
				}
			}

			string enemyName = string.Format("Lv.{0}  {1} {2} / {3}", 
			                                    PvPUserData.PVPUserInfo.Level, PvPUserData.PVPUserInfo.StrGameName,
			                                 Constants.GetFameName(PvPUserData.PVPUserInfo.Fame),Constants.GetRankName(PvPUserData.PVPUserInfo.RankPoint));

			if(_enemyNameLabel.text != enemyName)
				_enemyNameLabel.text = enemyName;


			
			_battleInfoEnemyList.SetData(heroList, -1);
			CreateBattleInfoEnemyPosition(heroList, formationNum);
		}
		/// <summary>
		/// Records the formation, destroys the previous markers, and places at most 10 heroes. Each
		/// portrait comes from the hero CSV's PORTRAIT column, and each position ID comes from the
		/// override list or from the formation table.
		/// </summary>
		private void CreateBattleInfoEnemyPosition( List<CHero> enemyList, int formationNum = 1)
		{
			Debug.Log("set deck" +enemyList.Count);
			_enemyFormationIndex = formationNum;
			int enemyCount = enemyList.Count;

			for(int i = 0; i < _battleInfoEnemyHeroPositionList.Count; ++i )
			{
				NGUITools.Destroy( _battleInfoEnemyHeroPositionList[i].gameObject );
			}
			_battleInfoEnemyHeroPositionList.Clear();

			if( 10 < enemyCount )
			{
				enemyCount = 10;
			}
			CSVData			heroInfoCSV  		= ClassSingleton<CSVDataManager>.Instance.GetData( "hero" );
			CSVData			formationCSV		= ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_formation");
			CSVData			positionCSV			= ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_position");
			

			for( int i=0; i < enemyCount ; ++i )
			{	
				CHero hero = enemyList[i];
				string miniPortrait = heroInfoCSV.GetStringValue( hero.ID, "PORTRAIT" );
				Texture2D portrait = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", miniPortrait);
			
				BattleInfoEnemyPosition bip = NGUITools.AddChild( _battleInfoEnemyPositionPanel.gameObject, _battleInfoEnemyPositionPrefab ).gameObject.GetComponent<BattleInfoEnemyPosition>();

				string posSlot = _isHomePostion ?  "Enemy{0}_pos" : "Unit{0}_pos";
				// The override applies only to indices it covers; later slots read the formation
				// row, with the column picked by _isHomePostion.
				int formationToPosID = (_enemyPosListOverride != null && i < _enemyPosListOverride.Count) ? _enemyPosListOverride[i] : formationCSV.GetIntValue(formationNum, string.Format(posSlot, i));

				Vector3 pos = new Vector3(positionCSV.GetFloatValue(formationToPosID, "X_POSITION"), 0, positionCSV.GetFloatValue(formationToPosID, "Z_POSITION"));

				_EnemyPosIdList.Add(formationToPosID);
				bip.Open( portrait, i, pos, hero.nReinforceCount);
				_battleInfoEnemyHeroPositionList.Add(bip);
			}
			// Camera position is read once so every comparison in the sort uses the same point.
			Vector3 cameraPos = Camera.main.transform.position;
			
			// Comparing b's distance to a's sorts markers from farthest to nearest, so the depth
			// values assigned next rise toward the camera.
			_battleInfoEnemyHeroPositionList.Sort (new System.Comparison<BattleInfoEnemyPosition>(
				(a,b)=> { return Vector3.Distance(cameraPos, b.Coord).CompareTo(Vector3.Distance(cameraPos, a.Coord));}));
			
			for(int i = 0; i < _battleInfoEnemyHeroPositionList.Count; ++i)
			{
				_battleInfoEnemyHeroPositionList[i].SetDepth(i);
			}
		}
		/// <summary>
		/// Always resolves 10 slot positions and IDs for the current formation, whatever the hero
		/// count. Only the first heroes, up to 10, get markers. _HeroPosIdList is rebuilt here for
		/// SendFormationUpdate.
		/// </summary>
		private void SetFormationIndex( int formationIndex )
		{
			_currentFormationIndex = formationIndex;
		
			for(int i = 0; i < _battleInfoHeroPositionList.Count; ++i )
			{
				NGUITools.Destroy( _battleInfoHeroPositionList[i].gameObject );
			}
			_battleInfoHeroPositionList.Clear();
			Constant.COMBAT_UNIT_GROUP group = GSingleton<UserManager>.UniqueInstance.GetPlayerUserGroup( ); 

			CSVData			formationCSV		= ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_formation");
			CSVData			positionCSV			= ClassSingleton<CSVDataManager>.Instance.GetData("DATA_battle_position");


			List<Vector3> vecList = new List<Vector3>();
			_HeroPosIdList.Clear();
			for(int i = 0; i < 10 ; ++i)
			{
				string posSlot = _isHomePostion ?  "Unit{0}_pos" : "Enemy{0}_pos";
				int formationToPosID = formationCSV.GetIntValue(_currentFormationIndex, string.Format(posSlot, i));
				
				
				Vector3 pos = new Vector3(positionCSV.GetFloatValue(formationToPosID, "X_POSITION"), 0, positionCSV.GetFloatValue(formationToPosID, "Z_POSITION"));

				_HeroPosIdList.Add(formationToPosID);
				vecList.Add(pos);
			}
		
			List<long>	herosrlList	= ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;

			List<Hero> heroList = new List<Hero>( );

			for( int iNo = 0 ; iNo < herosrlList.Count ; iNo++ )
			{
				if( herosrlList[iNo] != 0 )
				{
					heroList.Add( ClassSingleton<HeroManager>.Instance.GetHero( herosrlList[iNo] ) );
				}
			}		
		
			int heroCount = heroList.Count;
			
			if( 10 < heroCount )
			{
				heroCount = 10;
			}

			List<BattleInfoHeroPosition> tempList = new List<BattleInfoHeroPosition>();
			for( int i=0; i < heroCount ; ++i )
			{

				Texture2D portrait = MonoSingleton <AssetController>.UniqueInstance.GetAsset <Texture2D>("ArtAsset/UI/portraitui108", heroList[i].FixedData.MiniPortraitFile);
				
				BattleInfoHeroPosition bip = NGUITools.AddChild( _battleInfoHeroPositionPanel.gameObject, _battleInfoHeroPositionPrefab ).gameObject.GetComponent<BattleInfoHeroPosition>();
				// Each marker starts at local position 10000,10000 before Open is given its slot
				// coordinate.
				bip.transform.localPosition = new Vector3(10000, 10000, 0);

				bip.Open( portrait, i,  vecList[i], heroList[i].LiquidData.EnchantCount);
				_battleInfoHeroPositionList.Add(bip);
				tempList.Add(bip);
			}
			Vector3 cameraPos = Camera.main.transform.position;

			// Orders only the markers made in this call from farthest to nearest before depths are
			// set.
			tempList.Sort (new System.Comparison<BattleInfoHeroPosition>(
				(a,b)=> { return Vector3.Distance(cameraPos, b.Coord).CompareTo(Vector3.Distance(cameraPos, a.Coord));}));

			for(int i = 0; i < tempList.Count; ++i)
			{
				tempList[i].SetDepth(i);
			}
		}

		/// <summary>
		/// Passes the count straight to the countdown label.
		/// </summary>
		public void StartBattleCount(int count)
		{
			_TimeCountLabel.StartTimeCounter(count);
		}
		

		/// <summary>
		/// Sends the lobby serial and _currentFormationIndex as a 4-byte value; the argument n is
		/// not part of the packet.
		/// </summary>
		private void SendFormationIndex(int n)
		{
			Debug.Log("send formationindex");
			NetworkModule.OutPacket p = new NetworkModule.OutPacket( PacketProtocol.ECLIENTINTER.CI_ControlLobbyFormationNumberUpdate );
			p.Encode8((int)GSingleton<UserManager>.UniqueInstance.nLobbySrl);
			p.Encode4(_currentFormationIndex);
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket( p );
		}
		/// <summary>
		/// Applies the flag to every hero marker and to the hero list together.
		/// </summary>
		private void ToggleSelectable(bool flag)
		{
			for(int i = 0; i < _battleInfoHeroPositionList.Count; ++i)
			{
				_battleInfoHeroPositionList[i].ToggleSelectable(flag);
			}
			_battleInfoHeroList.ToggleSelectable(flag);
		}
	}
