/*
 * Plays back a recorded battle by feeding its saved packets to a unit controller on a timeline.
 * Update runs one state function at a time. LoadUpdate waits until the transfer object has
 * finished loading, takes its saved packet list and loads the battle map as the only scene. A
 * coroutine then sets up camera, UI and unit controller, waits four seconds, and hands over to
 * ReplayUpdate. ReplayUpdate replays each packet once the elapsed replay time passes its
 * timestamp, and PacketHandle routes each one by kind to an On* decoder, which reads fields in
 * strict wire order and calls into ReplayUnitControllerManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReplaySceneManager : MonoBehaviour
{
    /// <summary>
    /// Signature of the per-frame state functions that Update runs through UpdateFunction.
    /// </summary>
    delegate void UpdateFunc();
    /// <summary>
    /// Current state: LoadUpdate from Start, null while the map loads, ReplayUpdate once playback
    /// begins. While it is null, Update does nothing.
    /// </summary>
    UpdateFunc UpdateFunction;

    ReplayPacketSaveTransfer _replayPacketSaveTransfer;
    AsyncOperation _loadAsync;

    public BattlePacketSaveManager _saveManager;
    ReplayUnitControllerManager _unitControllerManager;
    ReplayUI _replayUI;

    /// <summary>
    /// Seconds of replay time. It starts at zero when LoadUpdate takes the save data, and grows
    /// only while packets remain to be played.
    /// </summary>
    float _flowTime;
    public float flowTime
    {
        get { return _flowTime; }
    }

    public bool _replayStart = false;
    public bool replayStart
    {
        get { return _replayStart; }
    }

    /// <summary>
    /// Index of the next saved packet to dispatch. Everything below it has already been played.
    /// </summary>
    int _packetCount;

    void Awake()
    {
        _replayStart = false;
        // Keeps this manager alive through the Single-mode scene load in LoadUpdate, which would
        // otherwise unload it with the old scene.
        DontDestroyOnLoad(gameObject);
        ClassSingleton<SceneLoader>.Instance.IsBattle = true;
    }

    void Start()
    {
        // The transfer object is looked up here, so LoadUpdate can poll its _loading flag from the
        // first frame.
        UpdateFunction = LoadUpdate;
        _replayPacketSaveTransfer = FindObjectOfType<ReplayPacketSaveTransfer>();
    }

    IEnumerator MapLoad()
    {
        // Resumes only after the async map load has finished, so Init finds the new scene's main
        // camera and ReplayUI.
        yield return _loadAsync;
        Init();
    }

    void Init()
    {
        MainCameraController mcc = Camera.main.gameObject.AddComponent<MainCameraController>();
        mcc.Init();
        mcc.MakeHPCamera();
        mcc.MakeAudioListener();

        // Clears the bit for the "UI" layer from the main camera's mask. If that layer is 5, bit
        // 32 is cleared, which leaves UI objects to other cameras.
        Camera.main.cullingMask = Camera.main.cullingMask & ~(1 << LayerMask.NameToLayer("UI"));

        _replayUI = FindObjectOfType<ReplayUI>();
        _replayUI.InitUI(this);

        _unitControllerManager = GetComponent<ReplayUnitControllerManager>();
        // The unit controller needs the save data and UI set before ReplayStart enables playback,
        // because every packet handler calls it.
        _unitControllerManager.Init(_saveManager, _replayUI);
        StartCoroutine(ReplayStart());
    }

    IEnumerator ReplayStart()
    {
        // Two seconds pass before the loading texture is hidden, and two more before replay time
        // starts counting. So packet time zero lines up with four seconds after the map has
        // loaded.
        yield return new WaitForSeconds(2);

        if (_replayUI != null)
        {
            _replayUI.DisableLoadingTexture();
        }

        yield return new WaitForSeconds(2);
        _replayStart = true;
        UpdateFunction = ReplayUpdate;
    }

    void Update()
    {
        if(UpdateFunction != null)
        {
            UpdateFunction();
        }
    }

    void LoadUpdate()
    {
        // Polled every frame until the transfer object reports it is no longer loading. Nothing
        // else advances the state until then.
        if (!_replayPacketSaveTransfer._loading)
        {
            _replayPacketSaveTransfer = FindObjectOfType<ReplayPacketSaveTransfer>();

            _saveManager = _replayPacketSaveTransfer._BattlePacketSaveManager;
            _packetCount = 0;
            _flowTime = 0;

            // Single mode replaces all loaded scenes with the recorded map. This object survives
            // only because of DontDestroyOnLoad.
            _loadAsync = SceneManager.LoadSceneAsync(_saveManager._artMapName, LoadSceneMode.Single);

            // Stops LoadUpdate from running again, and so from starting a second load, while
            // MapLoad waits.
            UpdateFunction = null;
            StartCoroutine(MapLoad());
        }
    }

    void ReplayUpdate()
    {
        if(_replayStart)
        {
            // Once every packet has been dispatched, _replayStart is cleared and replay time stops
            // advancing.
            if (_saveManager._battlePackeList.Count > _packetCount)
            {
                _flowTime += Time.deltaTime;

                // Each pass checks the packet at _packetCount, not at i. Due packets are played in
                // list order, and the first packet that is not yet due halts progress for this
                // frame. For example, with _flowTime 1.5 and times 1.0, 1.2 and 2.0, two packets
                // play and the third waits for a later frame.
                for (int i = _packetCount; i < _saveManager._battlePackeList.Count; i++)
                {
                    // Strictly less than: a packet stamped exactly at the current replay time
                    // waits until the next frame.
                    if (_saveManager._battlePackeList[_packetCount]._time < _flowTime)
                    {

                        PacketHandle(_saveManager._battlePackeList[_packetCount]._packetKind, 
                            _saveManager._battlePackeList[_packetCount]._packet, 
                            _saveManager._battlePackeList[_packetCount]._packetStartPosition);

                        _packetCount++;
                    }
                }
            }
            else
            {
                _replayStart = false;
            }
        }
    }

    void PacketHandle(PacketProtocol.EINTERCLIENT packetKind, NetworkModule.InPacket packet, int startPosition)
    {
        // Each saved record stores where its payload starts. Resetting Position makes the handler
        // read from there, whatever earlier reads left behind.
        packet.Position = startPosition;
    
        switch (packetKind)
        {
            case PacketProtocol.EINTERCLIENT.IC_DoCombatPlaying:
                OnGameStart(packet);					
                break;					
            case PacketProtocol.EINTERCLIENT.IC_BattleActorMove:
                OnUnitControl(packet);
                break;
            case PacketProtocol.EINTERCLIENT.IC_BattleUnitCombat:
				OnUnitAttack(packet);					
                break;					
            case PacketProtocol.EINTERCLIENT.IC_BattleUnitStateUpdate:	
                OnUnitStateUpdate(packet);				
	            break;				
            case PacketProtocol.EINTERCLIENT.IC_BattleEnd:				
            case PacketProtocol.EINTERCLIENT.IC_PVPSiegeBattleEnd:				
            case PacketProtocol.EINTERCLIENT.IC_PVPMatchBattleEnd:				
            case PacketProtocol.EINTERCLIENT.IC_SearchBattleEnd:				
            case PacketProtocol.EINTERCLIENT.IC_PVPControlMatchEnd:				
                OnGameEnd(packet);				
                break;					
            case PacketProtocol.EINTERCLIENT.IC_BattleStopMove:					
                OnStopMove(packet);					
                break;					
            case PacketProtocol.EINTERCLIENT.IC_BattleKnockback:					
                OnKnockback(packet);					
                break;						
            case PacketProtocol.EINTERCLIENT.IC_BattleChangeGroup:					
                OnUnitChange(packet);					
                break;					
            case PacketProtocol.EINTERCLIENT.IC_BattleBuffUpdate:					
                OnUnitBuff(packet);					
                break;			
            case PacketProtocol.EINTERCLIENT.IC_BattleCastingSkill:
				OnUnitCastingSkill(packet);					
                break;					
            case PacketProtocol.EINTERCLIENT.IC_BattleUseSkill:					
                OnUseSkill(packet);					
                break;					
            // Recognised kinds with empty bodies decode nothing and leave the replay unchanged.
            case PacketProtocol.EINTERCLIENT.IC_BattleSkillCooltimeAdd:					
                break;					
            case PacketProtocol.EINTERCLIENT.IC_BattleTraped:
                UnitTraped(packet);
                break;
            case PacketProtocol.EINTERCLIENT.IC_BattleGroupStart:					
                OnUnitGroupStart(packet);					
                break;					
            case PacketProtocol.EINTERCLIENT.IC_BattleStealResource:					
                OnStealResource(packet);					
                break;					
            case PacketProtocol.EINTERCLIENT.IC_BattleSpawnGroup:					
                OnUnitSpawn(packet);					
                break;					
            case PacketProtocol.EINTERCLIENT.IC_BattleUpdateStar:					
                OnBattleUpdateStar(packet);					
                break;					
            case PacketProtocol.EINTERCLIENT.IC_BattleSpawnUnit:
				OnOneUnitSpawn(packet);					
                break;					
            case PacketProtocol.EINTERCLIENT.IC_BattleCancelCastingSkill:
                OnUnitCancelCastingSkill(packet);					
	            break;					
            case PacketProtocol.EINTERCLIENT.IC_BattleStun:					
	            break;					
            case PacketProtocol.EINTERCLIENT.IC_PVPSiegeStartBattleResult:
            case PacketProtocol.EINTERCLIENT.IC_PVPMatchStartBattleResult:
                break;
            // Kinds not listed are only logged. Playback carries on with the next packet.
            default:
                Debug.Log("Wrong packet " + packetKind);
                break;
		}
    }


    public void DestroyGameObject()
    {
        // Clears the network manager's replay flag before this object destroys itself.
        DRAMERIXNetworkManager.UniqueInstance.m_bWatchingReplay = false;
        _replayStart = false;
        Destroy(gameObject);
    }

    public void OnGameStart(NetworkModule.InPacket iPacket)
    {

    }

	public void OnUnitControl(NetworkModule.InPacket  iPacket)
    {
		// A one-byte count, so at most 255 move entries per packet. Each entry must be read in
		// full, or every field after it would be misaligned.
		byte count = iPacket.Decode1();
		for(int i=0;i<count;i++)
        {
			byte moveResult = iPacket.Decode1();
            int key = iPacket.Decode2();
			byte bMove = iPacket.Decode1();
			Vector3 currPosition;

            // Coordinates come as 16-bit values in tenths: a wire value of 125 becomes 12.5. The
            // short cast keeps negative values negative, and y is always 0.
            currPosition.x = (short)iPacket.Decode2() / 10.0f;
            currPosition.y = 0.0f;
            currPosition.z = (short)iPacket.Decode2() / 10.0f;
			       
			// Only mode 2 carries a destination pair after the current position. Any other value
			// is treated as a stop and reads no more bytes.
			if(bMove == 2)  // 이동
            {
				Vector3 kDestination;

                kDestination.x = (short)iPacket.Decode2() / 10.0f;
                kDestination.y = 0.0f;
                kDestination.z = (short)iPacket.Decode2() / 10.0f;

                // moveResult is passed as true only when it equals 1.
                _unitControllerManager.SetUnitRun(key, moveResult == 1 ? true : false, currPosition, kDestination);
			}
			else  // 멈춤
            {
                _unitControllerManager.SetStopMove(key, moveResult == 1 ? true : false, currPosition);
			}
         }
     }

	public void OnUnitAttack(NetworkModule.InPacket iPacket)
    {
		byte count = iPacket.Decode1();
		for(int i=0;i<count;i++)
        {
			// Each entry starts with message, one-byte parameter, side byte, two-byte key and
			// position. What follows depends on the message.
			Constant.UNIT_COMBAT_MESSAGE eMessage = (Constant.UNIT_COMBAT_MESSAGE)iPacket.Decode1();
			int iMessageParam = iPacket.Decode1();
			byte bGroup = iPacket.Decode1();
			int key = iPacket.Decode2();
			Vector3 unitPosition;

            unitPosition.x = (short)iPacket.Decode2() / 10.0f;
            unitPosition.y = 0.0f;
            unitPosition.z = (short)iPacket.Decode2() / 10.0f;

            // Every message except die or withdraw carries a target side, a two-byte target key
            // and a target position.
            if (eMessage != Constant.UNIT_COMBAT_MESSAGE.UCM_DIE && eMessage != Constant.UNIT_COMBAT_MESSAGE.UCM_WITHDRAW )
			{
				byte bGroupTarget = iPacket.Decode1();
				int iGroupkeyTarget = iPacket.Decode2();

				Vector3 targetPosition;
                targetPosition.x = (short)iPacket.Decode2() / 10.0f;
                targetPosition.y = 0.0f;
                targetPosition.z = (short)iPacket.Decode2() / 10.0f;

                _unitControllerManager.SetUnitAttack(key, bGroup == 1 ? true : false, unitPosition, iMessageParam,
                    iGroupkeyTarget, bGroupTarget == 1 ? true : false, targetPosition, eMessage);
            }
            else
            {
				// Die and withdraw entries carry a four-byte group key instead of target fields.
				// Withdraw reads it but does not pass it on.
				int groupKey = (int)iPacket.Decode4();
				if(eMessage == Constant.UNIT_COMBAT_MESSAGE.UCM_DIE)
				{

                    _unitControllerManager.SetDie(key, bGroup == 1 ? true : false, groupKey, unitPosition);
				}
				else if(eMessage == Constant.UNIT_COMBAT_MESSAGE.UCM_WITHDRAW)
				{
                    _unitControllerManager.SetUnitFallBack(key, bGroup == 1 ? true : false);
                }
			}
		 }
	}

	public void OnUnitStateUpdate(NetworkModule.InPacket iPacket)
    {
		byte count = iPacket.Decode1();
		for(int i=0;i<count;i++)
        {
			// Every entry has type, side, key and a four-byte group key. Damage and heal add their
			// own fields, and other types add none.
			Constant.COMBAT_UNIT_STATE_UPDATE iStateUpdate = (Constant.COMBAT_UNIT_STATE_UPDATE)iPacket.Decode1();
			byte bGroup = iPacket.Decode1();
			int key = iPacket.Decode2();
			int  groupKey = (int)iPacket.Decode4();
			if(iStateUpdate == Constant.COMBAT_UNIT_STATE_UPDATE.COMBAT_UNIT_STATE_UPDATE_DAMAGE) 
            {
                byte bGroupAttacker = iPacket.Decode1();
                int attacker = (int)iPacket.Decode4();
				byte bCritical = iPacket.Decode1();
				Vector3 pos;

                pos.x = (short)iPacket.Decode2() / 10.0f;
                pos.y = 0.0f;
                pos.z = (short)iPacket.Decode2() / 10.0f;

				// The final HP after the hit is sent as a signed 16-bit value.
				short flushFinalHp = (short)iPacket.Decode2();

                _unitControllerManager.SetUnitDamage(key, bGroup == 1 ? true : false, attacker, pos, bCritical == 1 ? true : false, bGroupAttacker, groupKey, flushFinalHp);
            }
            else if(iStateUpdate == Constant.COMBAT_UNIT_STATE_UPDATE.COMBAT_UNIT_STATE_UPDATE_HEAL)
			{
				int beforeHP = (int)iPacket.Decode4();
				int FinalHP = (int)iPacket.Decode4();

                // The heal amount is derived: before 80 and final 120 give a heal of 40, which is
                // passed along with the final value.
                _unitControllerManager.SetHeal(key, bGroup == 1 ? true : false, FinalHP - beforeHP, FinalHP, groupKey);
            }	
        }
    }

    public void OnStopMove(NetworkModule.InPacket iPacket)
    {
		byte bGroup = iPacket.Decode1();
		int key = iPacket.Decode2();

		Vector3 position;

        position.x = (short)iPacket.Decode2()/10.0f;
        position.y = 0.0f;
        position.z = (short)iPacket.Decode2()/10.0f;

        _unitControllerManager.SetStopMove(key, bGroup == 1 ? true : false, position);
} 


    public void OnKnockback(NetworkModule.InPacket iPacket)
    {
		byte bGroup = iPacket.Decode1();
		int key = iPacket.Decode2();

		Vector3 position;

        position.x = (short)iPacket.Decode2()/10.0f;
        position.y = 0.0f;
        position.z = (short)iPacket.Decode2()/10.0f;

        _unitControllerManager.SetKnockback(key, bGroup == 1 ? true : false, position);
    } 

    public void OnUseSkill(NetworkModule.InPacket iPacket)
    {
		byte bGroup = iPacket.Decode1();
		int key = iPacket.Decode2();
		// The result is read as four bytes here. Skill type, location and the target flags follow
		// only when it is 0.
		Constant.ErrorCode iResult = (Constant.ErrorCode)iPacket.Decode4();
		// The four-byte serial is kept as a long, and is passed only to the single-unit overload.
		long  serial = iPacket.Decode4();

		if(iResult == 0)
        {
			int skillType = (int)iPacket.Decode4();
			Vector3 skillLocation = new Vector3();

            skillLocation.x = (short)iPacket.Decode2() / 10.0f;
            skillLocation.y = 0.0f;
            skillLocation.z = (short)iPacket.Decode2() / 10.0f;

            byte isTarget = iPacket.Decode1();
			byte isAreaTarget = iPacket.Decode1();

			// With isTarget 0, the skill is tied to the casting unit by key, side and serial.
			// Otherwise the overload gets skill type, area flag and location, with no unit key.
			if(isTarget == 0)
			{
				_unitControllerManager.SetUseSkill(key, skillType, bGroup == 1 ? true : false, serial, skillLocation, Constant.UNIT_COMBAT_MESSAGE.UCM_ATTACK);
			}
			else 
			{
                _unitControllerManager.SetUseSkill(skillType, (int)isAreaTarget, skillLocation, Constant.UNIT_COMBAT_MESSAGE.UCM_ATTACK);
            }
		}
	}

    public void UnitTraped(NetworkModule.InPacket iPacket)
    {
		byte bGroup = iPacket.Decode1();
		int key = iPacket.Decode2();

        _unitControllerManager.SetActiveTraped(bGroup == 1 ? true : false, key);
    }
    

    public void OnUnitCastingSkill(NetworkModule.InPacket iPacket)
    {
		byte bGroup = iPacket.Decode1();
		int key = iPacket.Decode2();
		int skillType = (int)iPacket.Decode4();
		long serial = iPacket.Decode4();
		// The active time is read as four bytes and passed on unchanged with the serial and cast
		// location.
		long skillActiveTime = iPacket.Decode4();
		Vector3 skillLoaction;

        skillLoaction.x = (short)iPacket.Decode2() / 10.0f;
        skillLoaction.y = 0.0f;
        skillLoaction.z = (short)iPacket.Decode2() / 10.0f;

        _unitControllerManager.SetUseSkillStart(key, bGroup == 1 ? true : false, serial, skillActiveTime, skillLoaction);
    }
    public void OnUnitCancelCastingSkill(NetworkModule.InPacket iPacket)
    {
		byte bGroup = iPacket.Decode1();
		int key = iPacket.Decode2();

        _unitControllerManager.SetUseSkillStartCancel(bGroup == 1 ? true : false, key);
    }

    public void OnUnitGroupStart(NetworkModule.InPacket  iPacket)
    {
		byte count = iPacket.Decode1();
		for(int i=0; i<count;i++)
        {
			byte bGroup = iPacket.Decode1();
			// Unlike most handlers, the key here is a single byte. It is mapped to a local group
			// index before the move-start call.
			int key = iPacket.Decode1();

            int keyArray = _unitControllerManager.NetGroupToLocalGroup(bGroup == 1 ? true : false, key);
            _unitControllerManager.SetUnitMoveStart(bGroup == 1 ? true : false, keyArray, true);
		}
    }

    public void OnStealResource(NetworkModule.InPacket iPacket)
    {
		byte bGroup = iPacket.Decode1();
		int key = iPacket.Decode2();
        Constant.RESOURCE_TYPE eResource = (Constant.RESOURCE_TYPE)iPacket.Decode1();
		// The two-byte value goes only to the UI counter. The unit effect gets just side, key and
		// resource type.
		int value = iPacket.Decode2();

        _unitControllerManager.ResourceEffect(bGroup == 1 ? true : false, key, eResource);
        _unitControllerManager._replayUI.SetStealResource(eResource, (int)value);
    } 

    public void OnUnitBuff(NetworkModule.InPacket iPacket)
    {
		byte bGroup = iPacket.Decode1();
		int key = iPacket.Decode2();
		Constant.COMBAT_BUFF_MESSAGE_TYPE eMessage = (Constant.COMBAT_BUFF_MESSAGE_TYPE)iPacket.Decode1();
		int param1 = (int)iPacket.Decode4();
		int param2 = (int)iPacket.Decode4();
		byte PercentalMode = iPacket.Decode1();
		// The forced duration is decoded as a float, between the percentage flag and the four-byte
		// group key.
		float fForceDuration = iPacket.DecodeFloat();
		int groupKey = (int)iPacket.Decode4();

        // param2 is passed ahead of param1 in this call, and the percentage flag becomes true only
        // when it equals 1.
        _unitControllerManager.SetUnitAttributeUpdate(bGroup == 1 ? true : false, key, param2, param1, eMessage, fForceDuration, PercentalMode == 1 ? true : false, groupKey);
    } 

    public void SkillCooltimeAdd(NetworkModule.InPacket iPacket)
    {
		byte bGroup = iPacket.Decode1();
		int key = iPacket.Decode2();

		int skillType = (int)iPacket.Decode4();
		long cooltime = iPacket.Decode4();

        // Side, key, skill type and the four-byte cooldown are forwarded as read.
        _unitControllerManager.AddSkillCooltime(key, bGroup == 1 ? true : false, skillType, cooltime);
    }

    public void OnUnitChange(NetworkModule.InPacket iPacket)
    {
		// This handler reads its result as two bytes, not the four bytes OnUseSkill and OnGameEnd
		// use.
		Constant.ErrorCode iResult = (Constant.ErrorCode)iPacket.Decode2();

		if(iResult == 0)
		{
			// Side byte, read as BattlePacketManager.OnUnitChange and PacketHandler.OnUnitChange
			// read it, so the group fields after it line up.
			byte bGroup = iPacket.Decode1();
			int groupWidthA = (int)iPacket.Decode4();
			int groupWidthB = (int)iPacket.Decode4();

			// A one-byte count of key and waypoint entries. Each entry is a two-byte key and a
			// coordinate pair in tenths.
			int count = iPacket.Decode1();

			Vector3[] wayArray = new Vector3[count];
			int[] keyArray = new int[count];

			for(int i=0; i<count; i++)
            {
				keyArray[i] = iPacket.Decode2();

				wayArray[i].x = (short)iPacket.Decode2() / 10.0f;
                wayArray[i].y = 0.0f;
                wayArray[i].z = (short)iPacket.Decode2()/ 10.0f;
			}

            // Only the two four-byte group widths are passed to the unit controller.
            _unitControllerManager.SetUnitChangeStart(groupWidthA, groupWidthB);
		}
	}

    public void OnUnitSpawn(NetworkModule.InPacket iPacket)
    {
		byte bGroup = iPacket.Decode1();
		// A one-byte group key, followed by a one-byte count of key and waypoint entries.
		int key = iPacket.Decode1();

		int count = iPacket.Decode1();

		Vector3[] wayArray = new Vector3[count];
		int[] keyArray = new int[count];

		for(int i=0 ; i<count; i++)
        {
			keyArray[i] = iPacket.Decode2();

			wayArray[i].x = (short)iPacket.Decode2() / 10.0f;
            wayArray[i].y = 0.0f;
            wayArray[i].z = (short)iPacket.Decode2() / 10.0f;
		}
        // Respawn gets only the side and the group key.
        _unitControllerManager.SetUnitRespawn(bGroup == 1 ? true : false, key);
    } 

    public void OnOneUnitSpawn(NetworkModule.InPacket  iPacket)
    {
		CCombatUnit unit = new CCombatUnit();
		// CCombatUnit decodes itself from the current packet position, and the result is handed to
		// the controller as one new unit.
		unit.Decodefrom(iPacket);
        _unitControllerManager.MakeItemUnit(unit);
    } 

	public Constant.RESOURCE_TYPE GetResourceTypeFromBattleResource(Constant.BATTLE_REWARD_TYPE eType)
    {
		Constant.RESOURCE_TYPE src = Constant.RESOURCE_TYPE.RT_NONE;
		// Gold, food, manastone and gem map to their resource types. Any other reward type gives
		// RT_NONE.
		if(eType == Constant.BATTLE_REWARD_TYPE.BRT_GOLD )
			src = Constant.RESOURCE_TYPE.RT_GOLD;
		else if( eType == Constant.BATTLE_REWARD_TYPE.BRT_FOOD )
			src = Constant.RESOURCE_TYPE.RT_FOOD;
		else if( eType == Constant.BATTLE_REWARD_TYPE.BRT_MANASTONE )
			src = Constant.RESOURCE_TYPE.RT_MANASTONE;
		else if( eType == Constant.BATTLE_REWARD_TYPE.BRT_GEM)
			src = Constant.RESOURCE_TYPE.RT_GEM;

		return src;
	} 

	public void OnBattleUpdateStar(NetworkModule.InPacket  iPacket)
    {
		Constant.COMBAT_END_STAR eStar = (Constant.COMBAT_END_STAR)iPacket.Decode1();
        // The star enum's numeric value is passed straight to the UI.
        _unitControllerManager._replayUI.ShowStarCount((int)eStar);
	}

	public void OnGameEnd(NetworkModule.InPacket  iPacket)
    {
		Constant.ErrorCode nResult = (Constant.ErrorCode)iPacket.Decode4();
		// A non-zero result ends the handler early: the replay flag stays set and nothing is torn
		// down.
		if((int)nResult != 0)
		{
			return;
		}

        DRAMERIXNetworkManager.UniqueInstance.m_bWatchingReplay = false;
        // Destroys the transfer object that held the save data. This manager itself is left alive,
        // and DestroyGameObject removes it.
        Destroy(_replayPacketSaveTransfer.gameObject);
        _unitControllerManager.SetGameEnd();

    }
} 
