/*
 * Runs the territory scene: it places every building from the server's structure list, sets up a
 * rig-and-reference camera pair, and fires a timed series of startup requests and popups. Each
 * LateUpdate it handles queued territory packets, turns touches into one MouseEvent state, then
 * runs picking, building dragging and camera pan/pinch in that order. All of these share
 * _mouseEvent, _PickMode, buildingPicking, objectTm and IndicatorObject. Placing a new building
 * uses a dummy object that SetBuilding commits with a create packet; existing buildings send move
 * packets. Camera moves are kept inside copyCamera's view by pushObjectBackinFrustom.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NetworkModule;

public class BuildControl : MonoBehaviour
{
	#region variable
	/// <summary>
	/// Seconds a press must last before a Click becomes a Hold. The touch path adds up only
	/// Stationary frames against it, so small jitter pauses the count instead of resetting it.
	/// </summary>
	const float holdTime = 0.5f;

	public enum BuilderState
	{
		Wait,
		BuildingPicked,
		CameraMove,
	};

	/// <summary>
	/// Per-frame gesture state written by TouchEventHandle and read by HighlightObject,
	/// MoveBuilding and TouchEventFunc in the same frame. Up lasts one frame, because the next
	/// TouchEventHandle call turns it back into None before doing anything else.
	/// </summary>
	public enum MouseEvent
	{
		None,
		Click,
		Move,
		Hold,
		Up,
		Tap,
	};

	/// <summary>
	/// How the current selection was made. Hold lets a drag move the selected building. Tap needs
	/// one more Click on the same building, which MoveBuilding turns into Hold.
	/// </summary>
	public enum ObjectPickMode
	{
		None,
		Hold,
		Tap,
	};

	/// <summary>
	/// Serves both as the current leg of the spiral search in FindLocateStartPoint and as the step
	/// direction for the next fence dummy.
	/// </summary>
	enum direction
	{
		Down,
		Left,
		Up,
		Right
	}

	/// <summary>
	/// Grid size in tiles. Together with startPoint it drives the mirrored grid/world conversion
	/// and the clamping of dragged and placed buildings.
	/// </summary>
	public int _gridsizeX;
	public int _gridsizeZ;
	private Camera _mainCamera;
	public GameObject _IndicatorPrefab;
	/// <summary>
	/// The building currently selected, or the dummy being placed. When indicatorOpen is true it is
	/// a new object owned here and destroyed by DeleteDummyObject. objectTm is normally its
	/// transform, and the two are set and cleared together.
	/// </summary>
	public GameObject IndicatorObject;
	private GameObject _IndicatorTile;
	private Transform objectTm;
	/// <summary>
	/// World position of the selection when picking started. DeleteDummyObject and
	/// ChangeIndicatorObject move the object back to it, and SetBuilding compares against it to
	/// decide whether a move packet and settle effect are needed.
	/// </summary>
	private Vector3 _prePostion;
	/// <summary>
	/// Set from outside through SetOpenUI. While true, HighlightObject skips its pick step and
	/// TouchEventFunc skips all camera control.
	/// </summary>
	private bool openUI;
	private bool indicatorOpen;
	/// <summary>
	/// True while the current press lies on the selected building. Drags then move that building in
	/// MoveBuilding instead of panning the camera in TouchEventFunc.
	/// </summary>
	private bool buildingPicking = false;

	public bool _networkmode = true;
	public bool _BGMOn = true;

	public GameObject _buildingEffect;

	private Vector3 preMousePos = Vector3.zero;
	private Vector3 curMousePos = Vector3.zero;

	// sound
	private AudioClip _moveSound;
	/// <summary>
	/// Audio for the start and end of a drag, loaded in InitTerrain. _mainSource is fetched lazily
	/// from the option manager the first time effect sound is needed.
	/// </summary>
	private AudioClip _moveEndSound;
	private AudioSource _mainSource;
	/// <summary>
	/// Makes the move sound play once per drag. SetBuilding clears it so the next drag plays it
	/// again.
	/// </summary>
	private bool _moveStart = false;
	
	public Vector3 startPoint = new Vector3(0, 0, 0);
	public Vector3 CamerainitialPosition = new Vector3(-120.898f, 130.4579f, 108.394f);

	/// <summary>
	/// Set while two fingers are down. The next single-touch begin, Up or pan frame is swallowed so
	/// that lifting after a pinch is not read as a tap or a drag.
	/// </summary>
	bool _doubleTouch = false;
	public float _doubleTouchTime = 0.0f;
	/// <summary>
	/// Written from outside. It swallows one touch begin, clearing itself when it does.
	/// </summary>
	public bool _buttonPush = false;

	/// <summary>
	/// Reference camera left at the starting pose with a 17 degree field of view. Its viewport
	/// bounds where the rig may pan or zoom, and its height sets the zoom-out ceiling.
	/// </summary>
	public Camera copyCamera;
	/// <summary>
	/// Rig that Camera.main is parented to in InitTerrain. Every pan and zoom moves this object,
	/// never the camera itself.
	/// </summary>
	[SerializeField] public GameObject mainCamera;

	/// <summary>
	/// Height limits for the rig. The minimum is fixed at 20 and the maximum is 0.1 below
	/// copyCamera, both set in InitTerrain.
	/// </summary>
	float _maxHeight;
	float _minHeight;

	public GameObject GridObjectPrab;
	public GridDraw _gridObject;

	MouseEvent _mouseEvent;
	MouseEvent _PremouseEvent;

	ObjectPickMode _PickMode;

	float clickedTime;
	float _touchHoldTime;

	Vector3 _clickPos;
	/// <summary>
	/// Ground point under the finger when the touch began. Panning moves the rig by the gap between
	/// this point and the current ground point, so the ground tracks the finger.
	/// </summary>
	Vector3 _clickStartPos = Vector3.zero;

	bool _canCameraControll;
	/// <summary>
	/// Time InitTerrain ran. Camera input stays off for 3 seconds after it, which covers the 0.1
	/// second delay plus the 2 second intro tween.
	/// </summary>
	float _InitTime;

	/// <summary>
	/// False until the first LateUpdate that gets past the camera and BasicUI checks. That frame
	/// runs the one-time fence shape check and magic tower update.
	/// </summary>
	bool _init;
	[HideInInspector]
	public int _previousDummyCount;
	Vector2 _previousDummyPos = Vector2.zero;
	direction _fenceDirction = direction.Down;

	#endregion

	#region MonoBehaviour

	/// <summary>
	/// Starts with no gesture and no pick mode, so the first touch is read as a fresh Click.
	/// </summary>
	void Awake()
	{
		_mouseEvent = MouseEvent.None;
		_PickMode = ObjectPickMode.None;
		clickedTime = 0;
	}

	/// <summary>
	/// The buildings are placed first, then the cameras. copyCamera takes the main camera's pose
	/// with a fixed 17 degree field of view and steps one unit back. The rig is then moved onto the
	/// main camera, the camera is parented under it, and iTween slides the rig 70 units along the
	/// view direction over 2 seconds. _InitTime starts the 3 second camera lock.
	/// </summary>
	public void InitTerrain()
	{
		// building manager init
		batchingBuilding();
		_mainCamera = Camera.main;

		if(_mainCamera == null)
		{
			Debug.Log("camera is null");
		}

		_moveSound = AssetController.UniqueInstance.GetAsset<AudioClip>("Sound/StructureSound", "structure_move");
		_moveEndSound = AssetController.UniqueInstance.GetAsset<AudioClip>("Sound/StructureSound", "structure_move_done");

		copyCamera.transform.position = Camera.main.transform.position;
		copyCamera.transform.rotation = Camera.main.transform.rotation;
		copyCamera.fieldOfView = Camera.main.fieldOfView;
		copyCamera.fieldOfView = 17.0f;
		// Stepping copyCamera back one unit keeps its own position just outside the edge checks
		// that use its viewport.
		copyCamera.transform.position -= copyCamera.transform.forward;

		mainCamera.transform.position = Camera.main.transform.position;

		Camera.main.transform.parent = mainCamera.transform;
		Vector3 pos = mainCamera.transform.position + (70*Camera.main.transform.forward);
		iTween.MoveTo(mainCamera, iTween.Hash("position", pos
						, "time", 2.0f
						, "delay", 0.1f
						, "easetype", "easeInOutQuint"));

		_InitTime = Time.time;

		_minHeight = 20f;
		// Zoom-out stops 0.1 below the reference camera, because pushObjectBackinFrustom snaps the
		// rig onto copyCamera once it reaches that height.
		_maxHeight = copyCamera.transform.position.y - 0.1f;

		BuildingManger.Instance.UpdateCraft();
		BuildingManger.Instance.UpdateHeroTraing();
	}

	void Start()
	{
		// The indicator tile is created once and reused. It is retargeted and shown on every
		// selection and hidden when the selection ends.
		_IndicatorTile = (GameObject)GameObject.Instantiate(_IndicatorPrefab);
		_IndicatorTile.GetComponent<Indicator>().Init();
		_IndicatorTile.SetActive(false);

		OfflineDefenceCtrl defenceCtrl = new OfflineDefenceCtrl();
		defenceCtrl.Init();

		ReviewingStandManager.Instance.LoadModelList();

		StartCoroutine(initWorks());
	}

	public void SendMailList()
	{
		OutPacket packet = new OutPacket(PacketProtocol.ECLIENTINTER.CI_MailListRequest);
		DRAMERIXNetworkManager.UniqueInstance.SendPacket(packet);
	}

	/// <summary>
	/// Staggered startup: reviewing-stand init, fence shapes, scene BGM and the pending-purchase
	/// check run after 1 second. Battle results, target and defence popups, mail, daily checks and
	/// in-app purchase init run after 1.2 more seconds.
	/// </summary>
	IEnumerator initWorks()
	{
		yield return new WaitForSeconds(1.0f);
		ReviewingStandManager.Instance.Init();

		Fence.AllFenceCheckshape();

		// The flag is cleared before the BGM plays, so the music starts only on the first open
		// that requested it.
		if(SceneLoader.Instance.DoTerritoryBGMWhenOpen)
		{
			SceneLoader.Instance.DoTerritoryBGMWhenOpen = false;
			MonoSingleton<SoundManager>.UniqueInstance.PlayBGMForScene("TerritoryManage01", true);
		}
		
		PurchaseCheck();

		yield return new WaitForSeconds(1.2f);

		UpdateBattleResult();

		SetIsTargetted();

		SetIsDefending();

		SendMailList();

		Util.SendCommuterCheck();

		Util.SendDailyGiftCheck();

		InAppPurchaseManager.UniqueInstance.Init();
	}

	/// <summary>
	/// Replays a stored purchase record. If its JSON has Result 0, productId "1001".."1005" maps to
	/// index 1..5, and any other id sends index 0. The packet carries the index, the byte 1 and the
	/// raw JSON. For example, productId "1003" sends 3. A parse or conversion failure deletes the
	/// record.
	/// </summary>
	void PurchaseCheck()
	{
		if(PlayerPrefs.HasKey("purchaseID"))
		{
			string idStr = PlayerPrefs.GetString("purchaseID");

			try
			{
				LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(idStr);
				int result = System.Convert.ToInt32(jsonData["Result"].ToString());

				if(result == 0)
				{
					string productId = jsonData["productId"].ToString();
					int productIndex = 0;

					switch(productId)
					{
						case "1001":
							productIndex = 1;
							break;
						case "1002":
							productIndex = 2;
							break;
						case "1003":
							productIndex = 3;
							break;
						case "1004":
							productIndex = 4;
							break;
						case "1005":
							productIndex = 5;
							break;
					}

					OutPacket packet = new OutPacket(PacketProtocol.ECLIENTINTER.CI_UseShop);
                    packet.Encode4(productIndex);
					packet.Encode1(1);
					packet.EncodeStr(idStr);
					
					// The loading popup opens only when the packet was handed to the network
					// layer.
					if(DRAMERIXNetworkManager.UniqueInstance.SendPacket(packet))
					{
						UIManager.Instance.OpenLoadingPopup();
					}
				}
			}
			catch(Exception)
			{
				PlayerPrefs.DeleteKey("purchaseID");
				PlayerPrefs.Save();
			}
		}
		else
		{
			PlayerPrefs.DeleteKey("purchaseID");
			PlayerPrefs.Save();
		}
	}

	// Update is called dependent on frame
	void LateUpdate()
	{
		// Nothing runs until a main camera exists and BasicUI has finished init. Packets are
		// handled before input so that their state changes apply first. TouchEventHandle must run
		// before the other three handlers because they read the _mouseEvent it sets this frame.
		if((Camera.main == null))
		{
			return;
		}

		if((BasicUI.Instance == null) || (BasicUI.Instance._init == false))
		{
			return;
		}

		TerritoryPacketManager.Instance.HandlePacket();

		// The grid is hidden whenever nothing is selected and nothing is being dragged.
		// MoveBuilding shows it again on every drag frame.
		if(IndicatorObject == null && !buildingPicking)
		{
			_gridObject.HideGrid();
		}

		TouchEventHandle();
		HighlightObject();
		MoveBuilding();
		TouchEventFunc();

		if(!_init)
		{
			_init = true;

			Fence.AllFenceCheckshape();
			BuildingManger.Instance.UpdateMagicTower();
		}

	}

	void OnDestroy()
	{
		ProduceBuildingWindowManager.Instance.Destroy();
	}

	#endregion


	/// <summary>
	/// Merges battle rewards into the local managers. Heroes, items, cubic and consumable items are
	/// always added as new entries. Materials and runes are matched by Srl, and a match has its
	/// count overwritten with the server count rather than added to. A win opens the reward window.
	/// A loss, or no finished battle, destroys the receiver.
	/// </summary>
	private void UpdateBattleResult()
	{
		if(BattleResultReceiver.Instance.IsBattleEnd)
		{
			List<CHero> newHeroList			= BattleResultReceiver.Instance.NewHeroList;
			List<CInventoryItem> newItemList = BattleResultReceiver.Instance.NewItemList;
			List<CInventoryItem> newMaterialList	= BattleResultReceiver.Instance.NewMaterialItemList;
			List<CInventoryItem> newRuneList		= BattleResultReceiver.Instance.NewRuneItemList;
			List<CInventoryItem> newCubicItemList = BattleResultReceiver.Instance.NewCubicItemList;
			List<CInventoryItem> newConsumeList = BattleResultReceiver.Instance.NewConsumeItemList;
			
			HeroManager						 heroManager		= HeroManager.Instance;
			ItemManager						 itemManager		= ItemManager.Instance;
			MaterialItemManager				 materialManager	= MaterialItemManager.Instance;
			RuneItemManager					 runeManager		= RuneItemManager.Instance;
			CubicItemManager cubicManager = CubicItemManager.Instance;
			ConsumeItemManager consumeManager = ConsumeItemManager.Instance;

			for(int i = 0; i < newHeroList.Count; i++)
			{
				Hero hero = new Hero();
				hero.ImportServerData(newHeroList[i]);
				heroManager.AddHero(hero);
			}

			for(int i = 0; i < newItemList.Count; i++)
			{
				Item item = new Item();
				item.ImportServerData(newItemList[i]);
				itemManager.AddItem(item);
			}

			for(int i = 0; i < newMaterialList.Count; i++)
			{
				MaterialItem old = materialManager.GetItem(newMaterialList[i].Srl);
				if(old != null)
				{
					old.LiquidData.Count = newMaterialList[i].Count;
				}
				else
				{
					MaterialItem materialItem = new MaterialItem();
					materialItem.ImportServerData(newMaterialList[i]);
					materialManager.AddItem(materialItem);
				}
			}

			for(int i = 0; i < newRuneList.Count; i++)
			{
				RuneItem old = runeManager.GetItem(newRuneList[i].Srl);
				if(old != null)
				{
					old.LiquidData.Count = newRuneList[i].Count;
				}
				else
				{
					RuneItem runeItem = new RuneItem();
					runeItem.ImportServerData(newRuneList[i]);
					runeManager.AddItem(runeItem);
				}
			}

			for(int i = 0; i < newCubicItemList.Count; i++)
			{
				CubicItem cubicItem = new CubicItem();
				cubicItem.ImportServerData(newCubicItemList[i]);
				cubicManager.AddItem(cubicItem);
			}

			for(int i = 0; i < newConsumeList.Count; i++)
			{
				ConsumeItem consumeItem = new ConsumeItem();
				consumeItem.ImportServerData(newConsumeList[i]);
				consumeManager.AddItem(consumeItem);
			}

			if(BattleResultReceiver.Instance.IsBattleWin)
			{
				UIManager.Instance.OpenWindow(UIWindow.BATTLE_REWARD);
			}
			else
			{
				BattleResultReceiver.Instance.Destroy();
			}
		}
		else
		{
			BattleResultReceiver.Instance.Destroy();
			// With no finished battle, tutorial grade 9 moves to 10 only when a TerritoryTutorial
			// object is in the scene.
			if(UserManager.UniqueInstance.UserInfo.TutorialGrade == 9)
			{
				TerritoryTutorial territoryTutorial = GameObject.FindObjectOfType<TerritoryTutorial>();
				if(territoryTutorial != null)
				{
					UserManager.UniqueInstance.UserInfo.TutorialGrade = 10;
				}
			}
		}
	}

	public void ClearDefendingTargetPopup()
	{
		if(PacketHandler.UniqueInstance.objectWaitRoomAcceptPopup != null)
		{
			MessagePopupWindow popup = PacketHandler.UniqueInstance.objectWaitRoomAcceptPopup.GetComponent<MessagePopupWindow>();
			UIManager.Instance.ClosePopupWindow(popup);
		}
	}

	/// <summary>
	/// Shows the defence notice only when the user is flagged as defending. String 659 is used for
	/// match battles and 658 for any other type. Confirming sets up a siege start for BT_SIEGE and
	/// a dual start with BT_MATCH for every other type, then asks the server to start the defence.
	/// </summary>
	public void SetIsDefending()
	{
		if(UserManager.UniqueInstance.bIsDefending == false)
		{
			return;
		}

		// Any open wait-room accept popup is closed first, so the two popups never stack.
		ClearDefendingTargetPopup();

		MessagePopupWindowParam parameter = new MessagePopupWindowParam();

		if(UserManager.UniqueInstance.eDefendingType == Constant.BATTLE_TYPE.BT_MATCH)
			parameter.Text = StringTable.UniqueInstance.GetString(659);
		else
			parameter.Text = StringTable.UniqueInstance.GetString(658);

		parameter.delAction = delegate()
		{
			if(UserManager.UniqueInstance.eDefendingType == Constant.BATTLE_TYPE.BT_SIEGE)
			{
				BattleInfoManager.Instance.BattleStartType = BattleStartType.TERRITORY;
				UserManager.UniqueInstance.BattleType = Constant.BATTLE_TYPE.BT_SIEGE;
			}
			else
			{
				BattleInfoManager.Instance.BattleStartType = BattleStartType.DUAL;
                UserManager.UniqueInstance.BattleType = Constant.BATTLE_TYPE.BT_MATCH;
			}

			OutPacket packet = new OutPacket(PacketProtocol.ECLIENTINTER.CI_BattleSendPacketToDefending);
			DRAMERIXNetworkManager.UniqueInstance.SendPacket(packet);
		};

		UIManager.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, parameter);
	}

	/// <summary>
	/// Shows string 661 with the OK button hidden when the user is flagged as targeted.
	/// </summary>
	private void SetIsTargetted()
	{
		if(UserManager.UniqueInstance.bIsTargetted == false)
		{
			return;
		}

		MessagePopupWindowParam parameter = new MessagePopupWindowParam();
		parameter.Text = StringTable.UniqueInstance.GetString(661);

		parameter.bIsOKHide = true;

		UIManager.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, parameter);
	}

	/// <summary>
	/// Mouse version of the gesture machine. A press not over UI starts Click. It becomes Hold
	/// after holdTime if the cursor stays on the exact same pixel, and Move as soon as the cursor
	/// differs from the click pixel. Releasing on the click pixel gives Up, and releasing anywhere
	/// else gives None.
	/// </summary>
	void MouseEventHandle()
	{
		if(_mouseEvent == MouseEvent.Up)
		{
			_mouseEvent = MouseEvent.None;
		}

		if(Input.GetMouseButton(0))
		{
			if(_mouseEvent == MouseEvent.None)
			{
				if(CheckUIhit())
				{
					return;
				}
				else
				{
					clickedTime = Time.time;
					_PremouseEvent = _mouseEvent;
					_mouseEvent = MouseEvent.Click;
					_clickPos = Input.mousePosition;
				}
			}

			if(_mouseEvent == MouseEvent.Click && _clickPos == Input.mousePosition)
			{
				if(Time.time - clickedTime > holdTime)
				{
					_PremouseEvent = _mouseEvent;
					_mouseEvent = MouseEvent.Hold;
				}
			}

			if(_mouseEvent == MouseEvent.Click || _mouseEvent == MouseEvent.Hold)
			{
				if(_clickPos != Input.mousePosition)
				{
					_PremouseEvent = _mouseEvent;
					_mouseEvent = MouseEvent.Move;
				}
			}
		}
		else if(Input.GetMouseButtonUp(0))
		{
			if(CheckUIhit())
			{
				return;
			}

			if(_clickPos == Input.mousePosition)
			{
				_PremouseEvent = _mouseEvent;
				_mouseEvent = MouseEvent.Up;
				clickedTime = Time.time;
				_clickPos = Input.mousePosition;
			}
			else
			{
				_PremouseEvent = _mouseEvent;
				_mouseEvent = MouseEvent.None;
				clickedTime = Time.time;
				_clickPos = Input.mousePosition;
			}
		}
	}

	/// <summary>
	/// Touch gesture machine. Up is consumed into None at the top, and no touches also means None.
	/// </summary>
	void TouchEventHandle()
	{
		if(_mouseEvent == MouseEvent.Up)
		{
			_mouseEvent = MouseEvent.None;
			return;
		}

		if(Input.touchCount == 0)
		{
			_mouseEvent = MouseEvent.None;
			return;
		}

		if(Input.touchCount == 1)
		{
			// A new Click starts when idle or on a fresh Began. A touch over UI, a pending button
			// push or the pinch flag swallows it, and the state stays as it was.
			if(_mouseEvent == MouseEvent.None || Input.GetTouch(0).phase == TouchPhase.Began)
			{
				if(CheckUITouch())
				{
					return;
				}

				if(_buttonPush)
				{
					_buttonPush = false;
					return;
				}

				if(_doubleTouch)
				{
					_doubleTouch = false;
					return;
				}

				clickedTime = Time.time;
				_PremouseEvent = _mouseEvent;
				_mouseEvent = MouseEvent.Click;
				_clickPos = Input.GetTouch(0).position;
				// The ground anchor for panning is taken at press time. If the press misses the
				// Field layer the anchor is Vector3.zero.
				_clickStartPos = GetMouseToGroundPos(_clickPos);
			}

			// Only Stationary frames add time. At 60 fps, 31 still frames give about 0.517 seconds
			// and turn the press into Hold, after which the counter resets.
			if(Input.GetTouch(0).phase == TouchPhase.Stationary)
			{
				_touchHoldTime += Input.GetTouch(0).deltaTime;
			}

			if(_touchHoldTime > holdTime)
			{
				_PremouseEvent = _mouseEvent;
				_mouseEvent = MouseEvent.Hold;
				_touchHoldTime = 0.0f;
			}

			if(_mouseEvent == MouseEvent.Click || _mouseEvent == MouseEvent.Hold)
			{
				// Move needs more than 2 pixels of travel within a single frame. A slower drag
				// stays Click or Hold.
				if(Input.GetTouch(0).deltaPosition.magnitude > 2.0f && !_doubleTouch)
				{
					_PremouseEvent = _mouseEvent;
					_mouseEvent = MouseEvent.Move;
				}
			}
		}

		// An end with under 2 pixels of last-frame motion becomes Up. A faster release leaves the
		// state as it is, and the next frame's zero touch count turns it into None, so a flick
		// ending a pan never counts as a tap.
		if(Input.GetTouch(0).phase == TouchPhase.Ended)
		{
			if(CheckUITouch()) return;

			if(Input.GetTouch(0).deltaPosition.magnitude < 2.0f)
			{
				if(_doubleTouch)
				{
					_doubleTouch = false;
					return;
				}

				if(_buttonPush && Input.touchCount == 0)
				{
					_buttonPush = false;
					return;
				}

				_PremouseEvent = _mouseEvent;
				_mouseEvent = MouseEvent.Up;
				clickedTime = Time.time;
				_touchHoldTime = 0.0f;
				_clickPos = Input.GetTouch(0).position;
			}
		}
	}

	/// <summary>
	/// Picking happens in three stages. While no UI is open, a Hold or Up sets the pick mode and
	/// raycasts the Building layer; a hit collider's parent is taken as the building root. Then, on
	/// a Click with a pick mode set, it checks again whether the press lies on the selection.
	/// Finally, in placement mode, a Click forces Hold mode and checks the dummy.
	/// </summary>
	public void HighlightObject()
	{
		if(Input.touchCount > 1)
		{
			return;
		}

		if(!openUI)
		{
			if(_mouseEvent == MouseEvent.Hold || _mouseEvent == MouseEvent.Up)
			{
				if(_mouseEvent == MouseEvent.Hold)
				{
					_PickMode = ObjectPickMode.Hold;
				}
				else if(_mouseEvent == MouseEvent.Up && objectTm == null)
				{
					_PickMode = ObjectPickMode.Tap;
				}

				Ray ray = Camera.main.ScreenPointToRay(_clickPos);

				// Picking check
				RaycastHit[] infos;
				int layerMask = 1 << LayerMask.NameToLayer("Building");
				infos = Physics.RaycastAll(ray, Mathf.Infinity, layerMask);

				if(infos.Length > 0)
				{
					int i = 0;
					bool IsbuildingHited = false;
					buildingPicking = false;

					for(; i < infos.Length; i++)
					{
						// In placement mode only the dummy itself can be grabbed. Hits on other
						// buildings are ignored here.
						if((indicatorOpen) && infos[i].transform.parent != null && infos[i].transform.parent == objectTm) // building mode
						{
							buildingPicking = true;
							IsbuildingHited = true;

							break;
						}
					}

					if(IsbuildingHited == false)
					{
						// Selecting or switching is skipped when the previous event was Move, so
						// lifting a finger after a pan does not select the building under it.
						if(!indicatorOpen && _PremouseEvent != MouseEvent.Move)
						{
							if(objectTm != null)
							{
								if(objectTm != null && infos[0].transform.parent != null && objectTm != infos[0].transform.parent)
								{
									ChangeIndicatorObject(infos[0].transform.parent.gameObject);
								}
							}
							else if(objectTm == null && infos[0].transform.parent != null)
							{
								objectTm = infos[0].transform.parent;
								IndicatorObject = infos[0].transform.parent.gameObject;
								_IndicatorTile.GetComponent<Indicator>().SetTargetObject(objectTm.gameObject);
								_IndicatorTile.SetActive(true);

								IndicatorObject.GetComponent<BuildingObject>().Select();
							}

							buildingPicking = true;
							// The picked collider's position is recorded as the restore point for
							// a later cancel or invalid move.
							_prePostion = infos[0].transform.position;
						}
					}
				}
				else
				{
					if(infos.Length == 0)
					{
						// Tapping empty ground in Tap mode drops the pick. A Hold on empty ground
						// leaves the pick mode as it is.
						if(_PickMode == ObjectPickMode.Tap)
						{
							buildingPicking = false;
							_PickMode = ObjectPickMode.None;
						}
					}
				}
			}
		}

		// Re-checks each new Click against the current selection. buildingPicking then decides
		// whether the drag that follows moves the building or the camera.
		if(_PickMode != ObjectPickMode.None && _mouseEvent == MouseEvent.Click)
		{
			Ray ray = Camera.main.ScreenPointToRay(_clickPos);

			RaycastHit[] infos;
			int layerMask = 1 << LayerMask.NameToLayer("Building");
			infos = Physics.RaycastAll(ray, Mathf.Infinity, layerMask);

			if(infos.Length > 0)
			{
				int i = 0;
				buildingPicking = false;

				for(; i < infos.Length; i++)
				{
					if(infos[i].transform.parent != null && infos[i].transform.parent == objectTm)
					{
						buildingPicking = true;
						break;
					}
				}
			}
			else
			{
				buildingPicking = false;
			}
		}

		// During placement a Click anywhere switches to Hold mode. If the press misses every
		// building, picking and pick mode are cleared, so the camera pans instead.
		if(indicatorOpen)
		{
			if(_mouseEvent == MouseEvent.Click)
			{
				_PickMode = ObjectPickMode.Hold;
				buildingPicking = false;
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

				RaycastHit[] infos;
				int layerMask = 1 << LayerMask.NameToLayer("Building");
				infos = Physics.RaycastAll(ray, Mathf.Infinity, layerMask);

				if(infos.Length > 0)
				{
					for(int i = 0; i < infos.Length; i++)
					{
						if(infos[i].transform.parent != null && infos[i].transform.parent == objectTm)
						{
							buildingPicking = true;
							break;
						}
					}
				}
				else
				{
					buildingPicking = false;
					_PickMode = ObjectPickMode.None;
				}
			}
		}
	}

	/// <summary>
	/// Returns false without any raycast when there is no tutorial and the building UI window is
	/// current, so world input keeps working while that window is open. Otherwise it raycasts the
	/// UI layer from the NGUI camera at the mouse position.
	/// </summary>
	bool CheckUIhit()
	{
		if(GameObject.FindObjectOfType<TerritoryTutorial>() == null)
		{
			if(UIManager.Instance.GetCurrentUIWindow() != null && UIManager.Instance.GetCurrentUIWindow().ID == UIWindow.BUILDING_UI)
				return false;
		}

		int layerMask = 1 << LayerMask.NameToLayer("UI");

		Camera uiCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));

		if(uiCamera == null)
			return false;

		RaycastHit[] hits = Physics.RaycastAll(uiCamera.ScreenPointToRay(Input.mousePosition), Mathf.Infinity, layerMask);

		if(hits.Length > 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Same rule as CheckUIhit, but it tests every active touch and reports true if any one of them
	/// is over UI.
	/// </summary>
	bool CheckUITouch()
	{
		if(GameObject.FindObjectOfType<TerritoryTutorial>() == null)
		{
			if(UIManager.Instance.GetCurrentUIWindow() != null && UIManager.Instance.GetCurrentUIWindow().ID == UIWindow.BUILDING_UI)
				return false;
		}

		int layerMask = 1 << LayerMask.NameToLayer("UI");

		Camera uiCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));

		if(uiCamera == null)
			return false;

		Touch[] touches = Input.touches;

		for(int i = 0; i < touches.Length; i++)
		{
			if(Physics.Raycast(uiCamera.ScreenPointToRay(touches[i].position), Mathf.Infinity, layerMask))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Commits the current selection before switching to srcObj. A valid spot is committed where it
	/// stands. An invalid one is first moved back to _prePostion, so SetBuilding sees no change and
	/// sends no move. The new object is then selected, and the caller records its own _prePostion
	/// afterwards.
	/// </summary>
	void ChangeIndicatorObject(GameObject srcObj)
	{
		if(CheckCanBuild(IndicatorObject))
		{
			SetBuilding(IndicatorObject);

			IndicatorObject = srcObj;
			objectTm = IndicatorObject.transform;
		}
		else
		{
			IndicatorObject.transform.position = _prePostion;
			SetBuilding(IndicatorObject);

			IndicatorObject = srcObj;
			objectTm = IndicatorObject.transform;
		}

		_IndicatorTile.GetComponent<Indicator>().SetTargetObject(IndicatorObject);
		_IndicatorTile.SetActive(true);

		IndicatorObject.GetComponent<BuildingObject>().Select();
	}

	/// <summary>
	/// Mouse camera control with the same 3 second lock as touch. The scroll wheel moves the rig
	/// 300 units per second along the view direction, within the height limits. A drag converts the
	/// previous and current cursor to world points at depth 10 and moves the rig by their
	/// difference times 800 times deltaTime.
	/// </summary>
	void MoveByMouseCamera()
	{
		if(Time.time - _InitTime > 3.0f)
		{
			_canCameraControll = true;
		}

		if(_canCameraControll == false)
		{
			return;
		}

		if(_mainCamera == null && Camera.main == null)
		{
			return;
		}

		if(Input.GetAxis("Mouse ScrollWheel") > 0)
		{
			if(mainCamera.transform.position.y > _minHeight)
			{
				mainCamera.transform.Translate(Camera.main.transform.forward * Time.deltaTime * 300.0f);
			}

			pushObjectBackinFrustom(mainCamera.transform);
		}

		if(Input.GetAxis("Mouse ScrollWheel") < 0)
		{
			if(mainCamera.transform.position.y < _maxHeight)
			{
				mainCamera.transform.Translate((-Camera.main.transform.forward) * Time.deltaTime * 300.0f);
			}

			pushObjectBackinFrustom(mainCamera.transform);
		}

		if(Input.GetMouseButtonDown(0))
		{
			preMousePos = Input.mousePosition;
		}

		if(buildingPicking == false)
		{
			if(_mouseEvent == MouseEvent.Move)
			{
				curMousePos = Input.mousePosition;

				Vector3 convertedPos1 = new Vector3(curMousePos.x, curMousePos.y, 10.0f);
				convertedPos1 = Camera.main.ScreenToWorldPoint(convertedPos1);

				Vector3 convertedPos2 = new Vector3(preMousePos.x, preMousePos.y, 10.0f);
				convertedPos2 = Camera.main.ScreenToWorldPoint(convertedPos2);

				// Previous minus current, so the view moves with the cursor. The vertical part is
				// dropped so panning never changes height.
				Vector3 delta = convertedPos2 - convertedPos1;

				delta.y = 0.0f;

				mainCamera.transform.Translate(delta * Time.deltaTime * 800f);

				preMousePos = curMousePos;

				pushObjectBackinFrustom(mainCamera.transform, false);
			}
		}
	}

	/// <summary>
	/// Keeps the rig inside the reference view. With zoom true, the position is projected into
	/// copyCamera's viewport, x and y are clamped to 0..1 at the same depth, and it is projected
	/// back. For example (1.3, 0.5, 80) becomes (1, 0.5, 80). A result at or above copyCamera's
	/// height snaps to copyCamera.
	/// </summary>
	public void pushObjectBackinFrustom(Transform obj, bool zoom = true)
	{
		Vector3 viewportPos = copyCamera.WorldToViewportPoint(obj.position);

		if(zoom)
		{
			if(viewportPos.x < 0.0f)
			{
				viewportPos.x = 0.0f;
			}

			if(viewportPos.x > 1.0f)
			{
				viewportPos.x = 1.0f;
			}

			if(viewportPos.y < 0.0f)
			{
				viewportPos.y = 0.0f;
			}

			if(viewportPos.y > 1.0f)
			{
				viewportPos.y = 1.0f;
			}

			obj.position = copyCamera.ViewportToWorldPoint(viewportPos);

			if(copyCamera.transform.position.y <= obj.position.y)
			{
				obj.position = copyCamera.transform.position;
			}
			else
			{
				obj.position = copyCamera.ViewportToWorldPoint(viewportPos);
			}
		}
		else
		{
			if(obj.position.y >= copyCamera.transform.position.y)
			{
				obj.position = copyCamera.transform.position;
				return;
			}

			if(viewportPos.x < 0.0f)
			{
				Vector3 ssss = GetCameraFieldPos(new Vector3(0.0f, viewportPos.y, 0.0f));

				if(ssss == Vector3.zero)
				{
					obj.position = copyCamera.transform.position;
				}
				else
				{
					obj.position = ssss;
				}

				viewportPos.x = 0.0f;
			}

			if(viewportPos.x > 1.0f)
			{
				Vector3 ssss = GetCameraFieldPos(new Vector3(1.0f, viewportPos.y, 0.0f));

				if(ssss == Vector3.zero)
				{
					obj.position = copyCamera.transform.position;
				}
				else
				{
					obj.position = ssss;
				}

				viewportPos.x = 1.0f;
			}

			if(viewportPos.y < 0.0f)
			{
				Vector3 ssss = GetCameraFieldPos(new Vector3(viewportPos.x, 0.0f, 0.0f));

				if(ssss == Vector3.zero)
				{
					obj.position = copyCamera.transform.position;
				}
				else
				{
					obj.position = ssss;
				}

				viewportPos.y = 0.0f;
			}

			if(viewportPos.y > 1.0f)
			{
				Vector3 ssss = GetCameraFieldPos(new Vector3(viewportPos.x, 1.0f, 0.0f));

				if(ssss == Vector3.zero)
				{
					obj.position = copyCamera.transform.position;
				}
				else
				{
					obj.position = ssss;
				}

				viewportPos.y = 1.0f;
			}
		}
	}

	/// <summary>
	/// Sets how a trap looks. The structure's TYPE_ID leads to a type CATEGORY, and only category 7
	/// is handled. A charged trap, with ChargeCount above 0, shows its Idle child and plays Idle;
	/// otherwise it shows Death and plays Death. Every child with the matching name in the whole
	/// hierarchy is switched. An unknown serial changes nothing.
	/// </summary>
	public void SetTrap(GameObject objTrap, int nID, long nSrl)
	{
		CSVData structure_type = CSVDataManager.Instance.GetData("structure_type");
		CSVData structure = CSVDataManager.Instance.GetData("structure");
						
		int nTypeID = structure.GetIntValue(nID, "TYPE_ID");
		int nCategory = structure_type.GetIntValue(nTypeID, "CATEGORY");

		if(nCategory == 7)
		{
			CStructure Trap = UserManager.UniqueInstance.StructureManager.GetStructure(nSrl);
			if(Trap != null)
			{
				if(Trap.ChargeCount > 0)
				{
					Transform[] child = objTrap.transform.GetComponentsInChildren<Transform>();
					int nChild = child.Length;

					for(int j = 0; j < nChild; j++)
					{
						if(child[j].name == "Death")
						{
							NGUITools.SetActive(child[j].gameObject, false);
						}
						else if(child[j].name == "Attack")
						{
							NGUITools.SetActive(child[j].gameObject, false);
						}
						else if(child[j].name == "Idle")
						{
							NGUITools.SetActive(child[j].gameObject, true);
						}
						else if(child[j].name == "Working")
						{
							NGUITools.SetActive(child[j].gameObject, false);
						}
					}

					Animation animation = objTrap.GetComponentInChildren<Animation>();

					if(animation != null)
					{
						animation.Play("Idle");
					}
				}
				else
				{
					Transform[] child = objTrap.transform.GetComponentsInChildren<Transform>();
					int nChild = child.Length;

					for(int j = 0; j < nChild; j++)
					{
						if(child[j].name == "Death")
						{
							NGUITools.SetActive(child[j].gameObject, true);
						}
						else if(child[j].name == "Attack")
						{
							NGUITools.SetActive(child[j].gameObject, false);
						}
						else if(child[j].name == "Idle")
						{
							NGUITools.SetActive(child[j].gameObject, false);
						}
						else if(child[j].name == "Working")
						{
							NGUITools.SetActive(child[j].gameObject, false);
						}
					}

					Animation animation = objTrap.GetComponentInChildren<Animation>();

					if(animation != null)
					{
						animation.Play("Death");
					}
				}
			}
		}
	}
	//--------------------------------------------------------------------------
    public void batchingBuilding()
    {
        // init structure list
        BuildingManger.Instance.Init();

        // Online mode places one object per server structure. Level 1 and upgrading means under
        // construction, which goes through ConstructBuilding. Another upgrading structure shows
        // the model for Id - 1, marks its fixed data with the server serial and ID, and starts the
        // upgrade. Anything else uses its own Id. If any creation returns null the whole method
        // returns, skipping the remaining structures, the fence check and _IsInit.
        if (_networkmode)
		{
			//create building with server
			List<Structure> structures = StructureManger.Instance.GetSturctList();

			foreach(Structure s in structures)
			{
				CStructure structData = UserManager.UniqueInstance.StructureManager.GetStructure(s.FixedData.Srl);
				if (structData.Level == 1 && s.IsUpgrading)
				{
					BuildingManger.Instance.ConstructBuilding(structData);
					BuildingObject bobj = BuildingManger.Instance.FindBuildingObject(s.FixedData.Srl);
					bobj._fixedData = s.FixedData;
				}
				else
				{
					GameObject building = null;
					if(s.IsUpgrading)
					{
						building = BuildingCreator.CreateBuilding(s.FixedData.Id - 1);
						if (building == null)
						{
							return;
						}

						StructureFixedData fixedBefore = BuildingCreator.GetStructureData(s.FixedData.Id - 1);
						fixedBefore.Srl = structData.Srl;
						fixedBefore.Id = structData.ID;

						// The structure record keeps the Id - 1 data, so later lookups see the
						// same level the visible model shows.
						StructureManger.Instance.GetStruct(s.FixedData.Srl).FixedData = fixedBefore;

						building.GetComponent<BuildingObject>()._fixedData = fixedBefore;
						building.transform.parent = this.transform;

						Vector3 buildingPos = ConvertGridToVector3(s._gridPos, building.GetComponent<BuildingObject>());

						building.transform.position = buildingPos;

						if (building.GetComponent<BuildingObject>() != null)
						{
							BuildingManger.Instance.AddBuilding(building.GetComponent<BuildingObject>());
							BuildingManger.Instance.UpgradeBuilding(structData);
						}

						SetTrap(building, fixedBefore.Id, structData.Srl);
					}
					else
					{
						building = BuildingCreator.CreateBuilding(s.FixedData.Id);
						if(building == null)
						{
							return;
						}

						building.GetComponent<BuildingObject>()._fixedData = s.FixedData;
						building.transform.parent = this.transform;

						Vector3 buildingPos = ConvertGridToVector3(s._gridPos, building.GetComponent<BuildingObject>());
						building.transform.position = buildingPos;

						CSVData structure_type = CSVDataManager.Instance.GetData("structure_type");
						CSVData structure = CSVDataManager.Instance.GetData("structure");
						
						SetTrap(building, structData.ID, structData.Srl);

						if (building.GetComponent<BuildingObject>() != null)
							BuildingManger.Instance.AddBuilding(building.GetComponent<BuildingObject>());
					}
				}
			}

			// Fence shapes are checked only after every fence is placed, since a shape depends on
			// its neighbours.
			Fence.AllFenceCheckshape();

			BuildingManger.Instance._IsInit = true;
		}
		else
		{
			TestBuildingCreate.Instance.SetStartbuildings();
		}
	}

	#region getter function
	/// <summary>
	/// Ground point under a screen position on the Field layer, or Vector3.zero when nothing is
	/// hit. It feeds the pan anchor, dragging and the centre-of-screen placement.
	/// </summary>
	Vector3 GetMouseToGroundPos(Vector3 mousePos)
	{
		Ray ray = Camera.main.ScreenPointToRay(mousePos);

		int layerMask = 1 << LayerMask.NameToLayer("Field");

		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
		{
			return hit.point;
		}
		else
		{
			return Vector3.zero;
		}
	}

	/// <summary>
	/// Same idea for a copyCamera viewport point on the CameraField layer. pushObjectBackinFrustom
	/// reads Vector3.zero as no hit.
	/// </summary>
	Vector3 GetCameraFieldPos(Vector3 ViwePortPos)
	{
		Ray ray = copyCamera.ViewportPointToRay(ViwePortPos);

		int layerMask = 1 << LayerMask.NameToLayer("CameraField");

		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
		{
			return hit.point;
		}
		else
		{
			return Vector3.zero;
		}
	}
	#endregion

	#region position convert function
	// convert grid to vector3
	Vector3 ConvertGridToVector3(Vector2 grid, BuildingObject obj)
	{
		// Grid axes are mirrored: world x = (_gridsizeX - 1 - gx) + startPoint.x, then shifted by
		// half of footprint minus one to centre multi-tile buildings. For example, size 40, start
		// 0, gx 5 and TileSizeH 3 give 34 - 1 = 33.
		Vector3 convertPos= new Vector3(-grid.x + (_gridsizeX - 1), 0.0f, -grid.y + (_gridsizeZ - 1));
		
		convertPos += startPoint;

		float posZ = convertPos.z-(obj.TileSizeV - 1) * 0.5f;
		float posX = convertPos.x - (obj.TileSizeH - 1) * 0.5f;

		convertPos	= new Vector3(posX, 0.0f, posZ);
		return convertPos;
	}
	
	Vector2 ConvertVector3ToGrid(Vector3 position, BuildingObject obj)
	{
		// Reverses ConvertGridToVector3 by adding the half footprint back and mirroring. With
		// startPoint at zero, x 33 and TileSizeH 3 give 34, and -34 + 39 gives 5.
		float x = position.x +((obj.TileSizeH-1) * 0.5f);
		float y = position.z + ((obj.TileSizeV-1) * 0.5f);

		Vector2 convert = new Vector3(-x + (_gridsizeX - 1),-y + (_gridsizeZ - 1) );

		Vector2 tt = new Vector2(startPoint.x, startPoint.z);
		convert += tt;
		return convert;
	}

	#endregion


	/// <summary>
	/// Ends a placement or a move. The object is deselected first and the drag sound flag is reset.
	/// A building that cannot move stops here with no packet, effect or sound. Grid coordinates go
	/// through Convert.ToInt16, which rounds to nearest and throws on values outside the Int16
	/// range.
	/// </summary>
	public void SetBuilding(GameObject building)
	{
		Vector3 convert = building.transform.position;

		Vector2 v =ConvertVector3ToGrid(convert, building.GetComponent<BuildingObject>());

		BuildingObject component = building.GetComponent<BuildingObject>();

		_moveStart = false;
		component.Deselect();

		if(component._fixedData.CanMove == false)
		{
			return;
		}

		if(indicatorOpen)
		{
			// While the count of type-9 structures is at or below the number upgrading, placing
			// any non-type-9 building opens the boost popup with its id and grid cell instead of
			// sending a create packet. The dummy is still removed.
			if(StructureManger.Instance.GetCertainTypeList(9).Count <= StructureManger.Instance.GetUpGradingList().Count)
			{
				if (building.GetComponent<BuildingObject>()._fixedData.TypeID != 9)
				{
						BuildBosstPopupWindowParm parm = new BuildBosstPopupWindowParm(building.GetComponent<BuildingObject>()._fixedData.Id,System.Convert.ToInt16(v.x),System.Convert.ToInt16(v.y));
						UIManager.Instance.OpenPopupWindow(PopupUIWindow.BUILD_BOOST, parm);

						DeleteDummyObject();

						return;
				}
			}

			{
				OutPacket packet = new OutPacket(PacketProtocol.ECLIENTINTER.CI_CreateStructure);

				packet.Encode4(building.GetComponent<BuildingObject>()._fixedData.Id);
				packet.Encode2(System.Convert.ToInt16(v.x));
				packet.Encode2(System.Convert.ToInt16(v.y));
				DRAMERIXNetworkManager.UniqueInstance.SendPacket(packet);

				// Offline there is no server reply, so the dummy is constructed and registered
				// locally.
				if(_networkmode == false)
				{
					component.Construct();
					BuildingManger.Instance.AddBuilding(component);
				}

				DeleteDummyObject();
			}
		}
		else
		{
			// An existing building sends a move only if it left its starting position.
			if(_prePostion != convert)
			{
				OutPacket packet = new OutPacket(PacketProtocol.ECLIENTINTER.CI_MoveStructure);
				packet.Encode8(building.GetComponent<BuildingObject>()._fixedData.Srl);
				packet.Encode2(System.Convert.ToInt16(v.x));
				packet.Encode2(System.Convert.ToInt16(v.y));
				DRAMERIXNetworkManager.UniqueInstance.SendPacket(packet);
			}
		}

		// In placement mode DeleteDummyObject has already reset _prePostion to zero, so the settle
		// effect plays unless the dummy sits exactly at the origin. Destroy is deferred, so the
		// dummy's transform can still be read here.
		if(_prePostion != convert)
		{
			GameObject obj = Instantiate(AssetController.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Environment", "Settle"), building.transform.position, Quaternion.identity) as GameObject;
			Destroy(obj, 5.0f);
		}

		if(Singleton<OptionManager>.Instance.IsEffectSound)
		{
			if(_mainSource == null)
			{
				_mainSource = Singleton<OptionManager>.Instance.GetComponent("AudioSource") as AudioSource;
			}

			if(_mainSource != null && _moveEndSound != null)
			{
				_mainSource.PlayOneShot(_moveEndSound);
			}
		}
	}

	/// <summary>
	/// The answer comes from the indicator tile's current target, not from the argument, so the
	/// tile must already point at that building.
	/// </summary>
	private bool CheckCanBuild(GameObject building)
	{
		return _IndicatorTile.GetComponent<Indicator>().IsCanbulid();
	}

	/// <summary>
	/// Starts at the first type-28 structure. For an even footprint it moves half a tile, since (n
	/// % 2 - 1) * 0.5 is 0 for odd n and -0.5 for even n. It then spirals one unit per loop while
	/// the target's box collider overlaps any other building. Legs turn at offsets of ±(3·angle +
	/// 2), so the first ring turns at 5 and the next at 8. It also moves objectTm, so callers must
	/// set objectTm to target.transform first.
	/// </summary>
	Vector3 FindLocateStartPoint(BuildingObject target)
	{
		List<Structure> StartList=null;

		StartList = StructureManger.Instance.GetCertainTypeList(28);

		if(StartList.Count == 0)
		{
			return Vector3.zero;
		}
		
		Vector3 sPoint = BuildingManger.Instance.FindBuildingObject(StartList[0].FixedData.Srl).transform.position;

		float dummyBuildingPosZ = sPoint.x - ((target.TileSizeH % 2 - 1) * 0.5f);
		float dummyBuildingPosY = sPoint.z - ((target.TileSizeV % 2 - 1) * 0.5f);

		target.transform.position = new Vector3(dummyBuildingPosZ, sPoint.y, dummyBuildingPosY);

		List<Structure> alllist = StructureManger.Instance.GetSturctList();

		int angle = 1;
		int addAngle = 1;
		bool insectiCheck = false;

		direction startDir = direction.Down;

		while(true)
		{
			for(int i = 0; i < alllist.Count; i++)
			{
				// skip the target itself
				if(alllist[i].FixedData.Srl == target._fixedData.Srl)
					continue;

				Bounds bound = BuildingManger.Instance.FindBuildingObject(alllist[i].FixedData.Srl)._shapeObject.GetComponent<BoxCollider>().bounds;

				if(target._shapeObject.GetComponent<BoxCollider>().bounds.Intersects(bound))
				{
					insectiCheck = true;
					break;
				}
			}

			if(insectiCheck == true)
			{
				switch(startDir)
				{
					case direction.Down:
						objectTm.position = new Vector3(objectTm.position.x - addAngle, objectTm.position.y, objectTm.position.z);

						if((objectTm.position.x - sPoint.x) <= ((angle * 3) + 2) * -1)
						{
							startDir = direction.Left;
						}

						break;
					case direction.Left:
						objectTm.position = new Vector3(objectTm.position.x, objectTm.position.y, objectTm.position.z + addAngle);

						if((objectTm.position.z - sPoint.z) >= 2 + (angle * 3))
						{
							startDir = direction.Up;
						}

						break;
					case direction.Up:
						objectTm.position = new Vector3(objectTm.position.x + addAngle, objectTm.position.y, objectTm.position.z);

						if((objectTm.position.x - sPoint.x) >= 2 + (angle * 3))
						{
							startDir = direction.Right;
						}

						break;
					case direction.Right:
						objectTm.position = new Vector3(objectTm.position.x, objectTm.position.y, objectTm.position.z - addAngle);

						if((objectTm.position.z - sPoint.z) <= -(2 + (angle * 3)))
						{
							startDir = direction.Down;
							angle++;
						}

						break;
				}
			}
			else
			{
				objectTm.position = new Vector3(objectTm.position.x, objectTm.position.y, objectTm.position.z);
				break;
			}

			// The search also stops once the object passes the low x or z edge of the grid, even
			// if it still overlaps, to keep it from walking off the map.
			if(objectTm.position.x <= startPoint.x + (target.TileSizeV - 1) * 0.5f || objectTm.position.z <= startPoint.z + (target.TileSizeH - 1) * 0.5f)
			{
				break;
			}

			insectiCheck = false;
		}

		return target.transform.position;
	}

	#region IndicatorFunction
	public void SetOpenUI(bool flag)
	{
		openUI = flag;
	}

	/// <summary>
	/// Enters placement mode before creating the dummy, so a failed creation leaves indicatorOpen
	/// true with no object. The dummy is placed at the ground under the screen centre, snapped for
	/// its footprint and clamped. If a type-28 structure exists, the dummy moves there and spirals
	/// out to a free spot, and the rig backs off 70 units for footprints wider than one tile or 33
	/// otherwise.
	/// </summary>
	public void SetDummyBuilding(int ID)
	{
		if(IndicatorObject != null)
		{
			if(IndicatorObject.GetComponent<BuildingObject>() != null)
			{
				IndicatorObject.GetComponent<BuildingObject>().Deselect();
			}
			
			IndicatorObject = null;
		}

		indicatorOpen = true;

		GameObject building = BuildingCreator.CreateBuilding(ID);

		if(building == null)
		{
			return;
		}

		IndicatorObject = building;
		objectTm = building.transform;

		building.GetComponent<BuildingObject>().state = BuildingState.Building;

		int tileLength = building.GetComponent<BuildingObject>().TileSizeH;
		int tileWidth = building.GetComponent<BuildingObject>().TileSizeV;

		_IndicatorTile.GetComponent<Indicator>().SetTargetObject(IndicatorObject);
		_IndicatorTile.SetActive(true);

		if(building.GetComponent<Tower>() != null)
		{
			building.GetComponent<Tower>().ShowRange(true);
		}

		Vector3 convertedPos = GetMouseToGroundPos(new Vector3(Screen.width / 2, Screen.height / 2, 0.0f));

		float x = Mathf.Round(convertedPos.x) + ((tileLength % 2 - 1) * 0.5f);
		float y = Mathf.Round(convertedPos.z) + ((tileWidth % 2 - 1) * 0.5f);

		x = Mathf.Clamp(x, startPoint.x, _gridsizeX - startPoint.y);
		y = Mathf.Clamp(y, startPoint.z, _gridsizeZ - startPoint.z);

		objectTm.position = new Vector3(x, 0.0f, y);

		List<Structure> StartList = StructureManger.Instance.GetCertainTypeList(28);

		// With no type-28 structure it returns here, before the camera move, the parenting and the
		// _prePostion record.
		if(StartList.Count == 0)
		{
			return;
		}

		objectTm.position = BuildingManger.Instance.FindBuildingObject(StartList[0].FixedData.Srl).transform.position;

        FindLocateStartPoint(building.GetComponent<BuildingObject>());

		Vector3 cameraForword = Camera.main.transform.forward;

		Vector3 MovedMainCamePos = building.transform.position;

		if(building.GetComponent<BuildingObject>().TileSizeH > 1)
		{
			MovedMainCamePos += (cameraForword * 70.0f * -1.0f);
		}
		else
		{
			MovedMainCamePos += (cameraForword * 33.0f * -1.0f);
		}

		mainCamera.transform.position = MovedMainCamePos;

		pushObjectBackinFrustom(mainCamera.transform);

		building.transform.parent = this.transform;

		_prePostion = objectTm.position;
	}

	/// <summary>
	/// Chains fence placement. Only type 3 or 36 structures qualify. It creates a dummy with the
	/// same Id one cell away from that fence's grid cell in _fenceDirction: Down is +1 x, Up is -1
	/// x, Right is +1 y and Left is -1 y. The rig is moved 33 units back along the view. The first
	/// dummy of a chain records the fence's cell as the previous cell.
	/// </summary>
	public void SetNextFenceDummy(long srl)
	{
		if(StructureManger.Instance.GetStruct(srl).FixedData.TypeID != 3 && StructureManger.Instance.GetStruct(srl).FixedData.TypeID != 36)
		{
			return;
		}

		int id = StructureManger.Instance.GetStruct(srl).FixedData.Id;

		if(IndicatorObject != null)
		{
			if(IndicatorObject.GetComponent<BuildingObject>() != null)
			{
				IndicatorObject.GetComponent<BuildingObject>().Deselect();
			}

			IndicatorObject = null;
		}

		indicatorOpen = true;

		GameObject building = BuildingCreator.CreateBuilding(id);

		IndicatorObject = building;
		objectTm = building.transform;

		building.GetComponent<BuildingObject>().state = BuildingState.Building;

		Vector3 NewPos = Vector3.zero;

		CStructureManager structManager = UserManager.UniqueInstance.StructureManager;

		CStructure targetBuilding = structManager.GetStructure(srl);

		if(_previousDummyCount == 0)
		{
			_previousDummyPos = new Vector2(targetBuilding.GridPosition.nX, targetBuilding.GridPosition.nY);
		}

		SetNextFenceDirction(new Vector2(targetBuilding.GridPosition.nX, targetBuilding.GridPosition.nY));

		switch(_fenceDirction)
		{
			case direction.Down:
				NewPos = ConvertGridToVector3(new Vector2(targetBuilding.GridPosition.nX + 1, targetBuilding.GridPosition.nY), building.GetComponent<BuildingObject>());
				break;
			case direction.Up:
				NewPos = ConvertGridToVector3(new Vector2(targetBuilding.GridPosition.nX - 1, targetBuilding.GridPosition.nY), building.GetComponent<BuildingObject>());
				break;
			case direction.Right:
				NewPos = ConvertGridToVector3(new Vector2(targetBuilding.GridPosition.nX, targetBuilding.GridPosition.nY + 1), building.GetComponent<BuildingObject>());
				break;
			case direction.Left:
				NewPos = ConvertGridToVector3(new Vector2(targetBuilding.GridPosition.nX, targetBuilding.GridPosition.nY - 1), building.GetComponent<BuildingObject>());
				break;
		}

		objectTm.position = NewPos;

		Vector3 MovedMainCamePos = building.transform.position;

		Vector3 cameraForword = Camera.main.transform.forward;

		MovedMainCamePos += (cameraForword * 33.0f * -1.0f);

		mainCamera.transform.position = MovedMainCamePos;

		pushObjectBackinFrustom(mainCamera.transform);

		building.transform.parent = this.transform;

		_prePostion = objectTm.position;

		_IndicatorTile.GetComponent<Indicator>().SetTargetObject(IndicatorObject);
		_IndicatorTile.SetActive(true);
		_previousDummyCount++;
	}

	/// <summary>
	/// Takes the step from the previous cell to this one. A step shorter than 1.2, meaning
	/// orthogonally adjacent, keeps the chain going in that step's direction: (1,0) is 0 degrees
	/// and Down, (0,1) is 90 and Right, (-1,0) is 180 and Up, and (0,-1) has a negative cross, so
	/// 90 + 180 gives 270 and Left. A longer or diagonal step resets the chain to Down. A zero
	/// count leaves everything unchanged.
	/// </summary>
	public void SetNextFenceDirction(Vector2 gridpos)
	{
		if(_previousDummyCount == 0)
		{
			return;
		}

		Vector2 directionVector = gridpos - _previousDummyPos;

		Vector2 baseVector = new Vector2(1.0f, 0.0f);

		if(directionVector.magnitude < 1.2f)
		{
			int angle = (int)Vector2.Angle(baseVector, directionVector);

			float cross = Vector3.Cross(baseVector, directionVector).z;

			if(cross < 0.0f)
			{
				angle += 180;
			}

			switch(angle)
			{
				case 90:
					_fenceDirction = direction.Right;
					break;
				case 180:
					_fenceDirction = direction.Up;
					break;
				case 270:
					_fenceDirction = direction.Left;
					break;
				default:
					_fenceDirction = direction.Down;
					break;
			}

			_previousDummyPos = gridpos;
		}
		else
		{
			_previousDummyPos = gridpos;
			_previousDummyCount = 0;
			_fenceDirction = direction.Down;
		}
	}

	/// <summary>
	/// In placement mode the dummy is destroyed and placement ends. Otherwise the selected building
	/// goes back to where the pick started, and picking and selection are cleared without
	/// deselecting the object.
	/// </summary>
	public void DeleteDummyObject()
	{
		if(indicatorOpen)
		{
			GameObject.Destroy(IndicatorObject);
			IndicatorObject = null;
			_IndicatorTile.SetActive(false);
			indicatorOpen = false;
			_prePostion = Vector3.zero;
		}
		else
		{
			if(objectTm != null)
			{
				objectTm.position = _prePostion;
			}

			buildingPicking = false;
			objectTm = null;
			IndicatorObject = null;
			_IndicatorTile.SetActive(false);
			_prePostion = Vector3.zero;
		}
	}

	/// <summary>
	/// Commits only when the indicator tile reports a valid spot, then clears selection, placement
	/// mode and pick mode. On an invalid spot it returns false and keeps everything as it was.
	/// </summary>
	public bool BuilidLocate()
	{
		if(IndicatorObject == null)
		{
			return false;
		}

		if(CheckCanBuild(IndicatorObject))
		{
			SetBuilding(IndicatorObject);
			IndicatorObject = null;
			objectTm = null;
			_IndicatorTile.SetActive(false);
			indicatorOpen = false;

			_PickMode = ObjectPickMode.None;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Only offline mode upgrades the object locally; in both modes the selection is then cleared.
	/// </summary>
	public void BuildingUpgrade()
	{
		if(_networkmode == false)
		{
			IndicatorObject.GetComponent<BuildingObject>().Upgrade();
		}

		DeselectBuilding();
	}

	public void DeselectBuilding()
	{
		if(IndicatorObject == null)
		{
			return;
		}

		IndicatorObject.GetComponent<BuildingObject>().Deselect();
		IndicatorObject = null;
		objectTm = null;
		_IndicatorTile.SetActive(false);
	}

	/// <summary>
	/// Unlike DeselectBuilding, it clears the references even when nothing is selected.
	/// </summary>
	public void HideFeaturPanel()
	{
		if(IndicatorObject != null)
		{
			IndicatorObject.GetComponent<BuildingObject>().Deselect();
			_IndicatorTile.SetActive(false);
		}

		IndicatorObject = null;
		objectTm = null;
	}

	/// <summary>
	/// A Click off the selection commits an existing selected building through BuilidLocate; an
	/// invalid spot keeps it selected, and a dummy is never committed this way. In Hold mode,
	/// releasing a drag sends a move packet if the spot is valid and the building can move. Move
	/// frames snap the building to the ground under the pointer.
	/// </summary>
	void MoveBuilding()
	{
		if(buildingPicking == false && _mouseEvent == MouseEvent.Click)
		{
			if(IndicatorObject && !indicatorOpen)
			{
				BuilidLocate();
			}

			return;
		}

		if(_PickMode == ObjectPickMode.Hold)
		{
			if(_mouseEvent == MouseEvent.Up || _mouseEvent == MouseEvent.None)
			{
				if(buildingPicking)
				{
					buildingPicking = false;

					if(!indicatorOpen)
					{
						if(IndicatorObject && CheckCanBuild(IndicatorObject) && IndicatorObject.GetComponent<BuildingObject>()._fixedData.CanMove)
						{
							Vector2 v = ConvertVector3ToGrid(IndicatorObject.transform.position, IndicatorObject.GetComponent<BuildingObject>());
							
							OutPacket packet = new OutPacket(PacketProtocol.ECLIENTINTER.CI_MoveStructure);
							packet.Encode8(IndicatorObject.GetComponent<BuildingObject>()._fixedData.Srl);
							packet.Encode2(System.Convert.ToInt16(v.x));
							packet.Encode2(System.Convert.ToInt16(v.y));
							DRAMERIXNetworkManager.UniqueInstance.SendPacket(packet);
						}
					}
				}
			}

			if(_mouseEvent == MouseEvent.Move)
			{
				if(buildingPicking)
				{
					if(objectTm.GetComponent<BuildingObject>()._fixedData.CanMove)
					{
						if(_moveStart == false)
						{
							if(Singleton<OptionManager>.Instance.IsEffectSound)
							{
								if(_mainSource == null)
								{
									_mainSource = Singleton<OptionManager>.Instance.GetComponent("AudioSource") as AudioSource;
								}

								if(_mainSource != null && _moveSound != null)
								{
									_mainSource.PlayOneShot(_moveSound);
								}
							}

							_moveStart = true;
						}

						Vector3 convertedPos = GetMouseToGroundPos(Input.mousePosition);

						int length = objectTm.GetComponent<BuildingObject>().TileSizeH;
						int width = objectTm.GetComponent<BuildingObject>().TileSizeV;

						// Odd footprints land on half-tile centres and even ones on whole numbers.
						// For ground x 12.3, a length of 3 gives 12 + 0 + 0.5 = 12.5, and a length
						// of 2 gives 12.
						float x = Mathf.Round(convertedPos.x) + ((length % 2 - 1) * 0.5f) + 0.5f;
						float y = Mathf.Round(convertedPos.z) + ((width % 2 - 1) * 0.5f) + 0.5f;

						// Both axes use the TileSizeV margin. With a grid of 40, start 0 and width
						// 3, the range is 1 to 38.
						x = Mathf.Clamp(x, startPoint.x + (width - 1) * 0.5f, _gridsizeX + startPoint.x - ((width - 1) * 0.5f + 1.0f));
						y = Mathf.Clamp(y, startPoint.z + (width - 1) * 0.5f, _gridsizeZ + startPoint.z - ((width - 1) * 0.5f + 1.0f));

						objectTm.position = new Vector3(x, 0.0f, y);

						_gridObject.ShowGrid();
					}
				}
			}
		}
		else if(_PickMode == ObjectPickMode.Tap)
		{
			if(_mouseEvent == MouseEvent.Click)
			{
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

				RaycastHit[] infos;
				int layerMask = 1 << LayerMask.NameToLayer("Building");
				infos = Physics.RaycastAll(ray, Mathf.Infinity, layerMask);

				bool BuildingPicked = false;

				if(infos.Length > 0)
				{
					for(int i = 0; i < infos.Length; i++)
					{
						if(infos[i].transform.parent == objectTm)
						{
							BuildingPicked = true;
							break;
						}
					}
				}

				// In Tap mode, a Click on the selected building promotes it to Hold so the next
				// drag moves it.
				if(BuildingPicked)
				{
					_PickMode = ObjectPickMode.Hold;
				}
			}
		}
	}

	/// <summary>
	/// Touch camera control runs after the 3 second lock and only while no UI is open. A one-finger
	/// pan adds the gap between the press anchor and the ground now under the finger. The first
	/// move after a pinch only re-anchors, so the pan does not jump.
	/// </summary>
	void TouchEventFunc()
	{
		if(Time.time - _InitTime > 3.0f)
		{
			_canCameraControll = true;
		}

		if(_canCameraControll == false)
		{
			return;
		}

		if(openUI)
		{
			return;
		}

		if(Input.touchCount == 0)
		{
			return;
		}

		if(Input.touchCount == 1)
		{
			Touch touch0 = Input.GetTouch(0);

			if(buildingPicking == false && _mouseEvent == MouseEvent.Move)
			{
				if(_doubleTouch)
				{
					_clickStartPos = GetMouseToGroundPos(touch0.position);
					return;
				}

				Vector3 convertedPos2 = GetMouseToGroundPos(touch0.position);

				Vector3 delta = _clickStartPos - convertedPos2;

				delta.y = 0.0f;

				mainCamera.transform.position += delta;

				pushObjectBackinFrustom(mainCamera.transform, false);
			}
		}

		// Pinch zoom moves along the ray toward the ground under the two fingers' midpoint. If
		// that ray misses the Field layer, raydir stays zero and nothing moves.
		if(Input.touchCount > 1)
		{
			_doubleTouch = true;

			Touch Touch0 = Input.GetTouch(0);
			Touch Touch1 = Input.GetTouch(1);

			if(Touch0.phase == TouchPhase.Moved && Touch1.phase == TouchPhase.Moved)
			{
				Vector2 direction = Touch0.position - Touch1.position;
				Vector2 previousDirection = (Touch0.position - Touch0.deltaPosition)-(Touch1.position - Touch1.deltaPosition);

				Vector2 mid = Touch1.position + (direction / 2.0f);

				Ray ray = Camera.main.ScreenPointToRay(new Vector3(mid.x, mid.y, 0.0f));

				// Picking check
				RaycastHit[] infos;
				int layerMask = 1 << LayerMask.NameToLayer("Field");

				infos = Physics.RaycastAll(ray, Mathf.Infinity, layerMask);

				Vector3 raydir = Vector3.zero;

				if(infos.Length > 0)
				{
					raydir = (infos[0].point - mainCamera.transform.position).normalized;
				}

				// A negative value means the fingers spread, which zooms in. From 200 to 210
				// pixels gives -10, so the rig moves 10 × 25 × deltaTime, about 4.2 units at 60
				// fps. A step that crosses a height limit is undone.
				float dist = previousDirection.magnitude - direction.magnitude;

				if(dist < 0)
				{
					Vector3 prePos = mainCamera.transform.position;

					if(mainCamera.transform.position.y > _minHeight)
					{
						mainCamera.transform.Translate(raydir * Time.deltaTime * Mathf.Abs(dist) * 25.0f);
					}

					if(mainCamera.transform.position.y < _minHeight)
					{
						mainCamera.transform.position = prePos;
					}
				}
				else
				{
					Vector3 prePos = mainCamera.transform.position;

					if(mainCamera.transform.position.y < _maxHeight)
					{
						mainCamera.transform.Translate((-raydir) * Time.deltaTime * Mathf.Abs(dist) * 25.0f);
					}

					if(mainCamera.transform.position.y > _maxHeight)
					{
						mainCamera.transform.position = prePos;
					}
				}

				pushObjectBackinFrustom(mainCamera.transform, true);
			}
		}
	}
	#endregion

	#region getter function
	/// <summary>
	/// Unity's overloaded bool test reports a destroyed object as false, so a destroyed indicator
	/// comes back as a real null.
	/// </summary>
	public GameObject GetIndicatorObject()
	{
		if(IndicatorObject)
		{
			return IndicatorObject;
		}

		return null;
	}
	#endregion

	void OnDisable()
	{
		Fence.ClearFenceList();
	}

	/// <summary>
	/// Moves the rig 80 units per second toward Pos. It stops when within about 0.32 units, the
	/// square root of 0.1, or as soon as the rig is nearer the world origin than Pos is.
	/// </summary>
	IEnumerator MoveCamera(Vector3 Pos)
	{
		Vector3 dir = Pos - mainCamera.transform.position;

		while(dir.sqrMagnitude > 0.1f)
		{
			mainCamera.transform.Translate(dir.normalized * Time.deltaTime * 80);
			dir = Pos - mainCamera.transform.position;

			if(mainCamera.transform.position.sqrMagnitude - Pos.sqrMagnitude < 0)
			{
				break;
			}

			yield return null;
		}

		StopCoroutine(MoveCamera(Pos));
	}
}
