/*
 * Runs a battle scene's flow and passes calls between the UI, the packet manager and the unit
 * controllers. Init builds BattleUI from an asset, looks up any managers still unset and loads the
 * field units. For a HEROWAR start it hides the battle UI and plays an opening dialogue whose end
 * calls GameReady. GameReady sends the ready message and turns on packet updates, GameStart starts
 * the stage UI, and SetGameEnd shows the result. Input calls such as SelectUnit, UseSkill and
 * SendMovePosition go out through BattlePacketManager, while the HP counts kept here drive the two
 * energy bars.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 배틀 But Not StageManager..
/// </summary>
public class BattleStageManager : MonoBehaviour
{
    /// <summary>
    /// Init replaces this with the instance made from the BattleUI prefab, so a value set in the
    /// Inspector is overwritten.
    /// </summary>
    public BattleUI _battleUI;
    public BattleTalkUI _battleTalkUI;

    [HideInInspector]
    public MainCameraController _mainCameraController;

    // 컨트롤러들.
    public BattlePacketManager _battlePacketManager;
    public UnitControllerManager _unitControllerManager;
    public EffectManager _effectManager;

    /// <summary>
    /// Totals set once by SetInitHPProgressBar; the current counts below are lowered by
    /// SetCountHPProgressBar and can drop below zero.
    /// </summary>
    private float _totalPlayerHPCount;
    private float _totalEnemyHPCount;

    private float _curPlayerHPCount;
    private float _curEnemyHPCount;

    private int _playerTotalCount;

    [HideInInspector]
    bool _battleStageGameStart = false;
    /// <summary>
    /// Cleared by Awake and by SetGameEnd; nothing in this class sets it to true.
    /// </summary>
    public bool battleStageGameStart
    {
        get { return _battleStageGameStart; }
        set { _battleStageGameStart = value; }
    }

    /// <summary>
    /// -1 means no group is selected. SelectUnit acts only when the requested group differs from
    /// this value, so the first pick of any group always goes through.
    /// </summary>
    [HideInInspector]
    public int _selectPlayerGroup = -1;

    // HP바 체크
    public void SetInitHPProgressBar(int playerTotalCount, float playerHPCount, float enemyHPCount)
    {
        // Current and total start equal, so both bars begin full; for example, 500 player HP shows
        // as 500 of 500.
        _playerTotalCount = playerTotalCount;
        _totalPlayerHPCount = _curPlayerHPCount = playerHPCount;
        _totalEnemyHPCount = _curEnemyHPCount = enemyHPCount;

        _battleUI.SetBlueEnergy(_curPlayerHPCount, _totalPlayerHPCount);
        _battleUI.SetRedEnergy(_curEnemyHPCount, _totalEnemyHPCount);
    }

    void Awake()
    {
        _selectPlayerGroup = -1;
        _battleStageGameStart = false;
    }

    /// <summary>
    /// Can run before Init, because it looks up UnitControllerManager itself when the reference is
    /// still unset.
    /// </summary>
    public void InitStructure(int raceType)
    {
        if (_unitControllerManager == null)
            _unitControllerManager = FindObjectOfType<UnitControllerManager>();

        _unitControllerManager.InitStructure(raceType);
    }

    // init
    public void Init()
    {
        // 배틀UI
        GameObject go = GameObject.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/UI", "BattleUI", false)) as GameObject;
        _battleUI = go.GetComponent<BattleUI>();
        _battleUI.InitUI(this);
        _battleUI.SetItem();

        // Each scene lookup fills only a reference that is not already assigned.
        if (_battlePacketManager == null)
            _battlePacketManager = FindObjectOfType<BattlePacketManager>();

        // The effect manager gets true only for siege battles and false for every other battle
        // type.
        if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE)
            _effectManager.Init(true);
        else
            _effectManager.Init(false);

        if (_mainCameraController == null)
            _mainCameraController = FindObjectOfType<MainCameraController>();

        if (_unitControllerManager == null)
            _unitControllerManager = FindObjectOfType<UnitControllerManager>();

        // 초기 유닛 Load with PreLoad.

        _unitControllerManager.InitFieldUnit();

        // For a HEROWAR start the battle UI stays hidden while the opening dialogue plays, with
        // GameReady passed as its end callback. For any other start type this method creates no
        // talk UI and does not call GameReady.
        if (ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.HEROWAR)
        {
            _battleUI.gameObject.SetActive(false);
            GameObject talkPrefab = GameObject.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/UI", "BattleTalkUI", false)) as GameObject;

            _battleTalkUI = talkPrefab.GetComponent<BattleTalkUI>();
            _battleTalkUI.Init(ClassSingleton<BattleInfoManager>.Instance.BattleStageID);
            _battleTalkUI.StartDialogue(GameReady);
        }
    }

    // 시작과 함게 게임 종료
    public void GameEndDialogue()
    {
        // When _battleTalkUI is null, this only hides the battle UI. The TerritoryManage01 scene
        // is loaded only through EndDialogue, which runs as the closing dialogue's callback.
        _battleUI.gameObject.SetActive(false);

        if (_battleTalkUI != null)
        {
            _battleTalkUI.gameObject.SetActive(true);
            _battleTalkUI.EndDialogue(EndDialogue);
        }
    }

    /// <summary>
    /// Given to BattleTalkUI as the callback that runs when the closing lines finish or when there
    /// are none.
    /// </summary>
    private void EndDialogue()
    {
        if (_battleTalkUI != null)
        {
            _battleTalkUI.gameObject.SetActive(false);
        }

        // 로비로 돌아가기
        ClassSingleton<SceneLoader>.Instance.LoadScene("TerritoryManage01");
    }

    //로딩씬에서 다 끝나고 불려진다.
    public void GameReady()
    {
        // The talk UI exists only after a HEROWAR Init, so the null check lets this run for every
        // start type.
        if (_battleTalkUI != null)
            _battleTalkUI.gameObject.SetActive(false);

        _battleUI.gameObject.SetActive(true);
        // Packet updates are switched on only after the ready message has been sent.
        _battlePacketManager.SendReady();

		_battlePacketManager.bUpdate = true;
    }

    // 실제 게임 시작
    public void GameStart()
    {
        // In the defending view this is a plain call. Otherwise StageStart runs as a coroutine on
        // this component, so it stops if this object is disabled or destroyed.
        if (GSingleton<UserManager>.UniqueInstance.bIsDefendingView == false)
            StartCoroutine(_battleUI.StageStart());
        else
            _battleUI.DefendingStageStart();
    }

    /// <summary>
    /// HP바 계산
    /// </summary>
    public void SetCountHPProgressBar(bool isPlayer, float minusCount)
    {
        // The stored count is never clamped, only the displayed value: 100 left minus 130 keeps
        // -30 in _curPlayerHPCount but shows 0 of the total.
        if (isPlayer)
        {
            _curPlayerHPCount -= minusCount;

            _battleUI.SetBlueEnergy(Mathf.Max(0f, _curPlayerHPCount), _totalPlayerHPCount);
        }
        else
        {
            _curEnemyHPCount -= minusCount;

            _battleUI.SetRedEnergy(Mathf.Max(0f, _curEnemyHPCount), _totalEnemyHPCount);
        }
    }

    /// <summary>
    /// Only sends the request; the local change is applied later through SetUnitChange.
    /// </summary>
    public void SendUnitChange(int selectGroup, int appendGroup)
    {
        _battlePacketManager.SendUnitChange(selectGroup, appendGroup);
    }

    /// <summary>
    /// The source group is whatever _selectPlayerGroup holds when this runs, which may differ from
    /// the selectGroup sent earlier.
    /// </summary>
    public void SetUnitChange(int appendGroup)
    {
        _unitControllerManager.SetUnitChange(_selectPlayerGroup, appendGroup);
    }

    public void SetHeroHP(int group, float curHP, float totalHP)
    {
        _battleUI.SetHeroHP(group, curHP, totalHP);
    }

    // 남은 병사 수 설정
    public void SetSoldierProgressBar(int group, int count)
    {
        _battleUI.SetSoldierProgressBar(group, count);
    }

    // 게임 결과
    public void SetGameEnd(bool isWin, int star, int gold, int food, int mana, int honor, int fightMoney, int remainSoldier, int totalSoldier)
    {
        MonoSingleton<SoundManager>.UniqueInstance.BattleEnd();

        // Stays true only when the losing side has no controller left. In that case the losing
        // side's bar is forced to empty, whatever HP is still tracked.
        bool bIsGameEnd = true;

        if (isWin == true)
        {
            // After a siege win, any remaining building means the enemy side still has something
            // standing. In other battles, any non-null TEAM02 controller means the same.
            if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE)
            {
                for (int i = 0; i < _unitControllerManager._buildingController.Length; i++)
                {
                    if (_unitControllerManager._buildingController[i] != null)
                    {
                        bIsGameEnd = false;
                        break;
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<int, UnitController> others in _unitControllerManager._controllerData[(int)Constant.COMBAT_UNIT_GROUP.COMBAT_UNIT_GROUP_TEAM02]._controllers)
                {
                    if (others.Value != null)
                    {
                        bIsGameEnd = false;
                        break;
                    }
                }
            }

            // Passing (0, 1) draws an empty bar no matter what the stored enemy totals are.
            if (bIsGameEnd == true)
                _battleUI.SetRedEnergy(0, 1);

            MonoSingleton<SoundManager>.UniqueInstance.PlayBGM("Victory", false);
        }
        else
        {
            // After a loss, the check covers the player's own TEAM01 controllers.
            foreach (KeyValuePair<int, UnitController> others in _unitControllerManager._controllerData[(int)Constant.COMBAT_UNIT_GROUP.COMBAT_UNIT_GROUP_TEAM01]._controllers)
            {
                if (others.Value != null)
                {
                    bIsGameEnd = false;
                    break;
                }
            }

            if (bIsGameEnd == true)
                _battleUI.SetBlueEnergy(0, 1);

            MonoSingleton<SoundManager>.UniqueInstance.PlayBGM("Lose", false);
        }

        // Runs whether or not bIsGameEnd is true; that flag only decides if a bar is zeroed.
        _unitControllerManager.SetVictory(isWin);
        // The start flag is cleared before the result UI opens.
        _battleStageGameStart = false;

        _battleUI.SetGameResult(isWin, star, gold, food, mana, honor, fightMoney, remainSoldier, totalSoldier);
    }

    /// <summary>
    /// honor and rankpoint are passed as long, unlike the int amounts in SetGameEnd.
    /// </summary>
    public void SetBonusResource( int gold, int food, int mana, long honor, long rankpoint )
    {
        _battleUI.SetBonusResource( gold, food, mana, honor, rankpoint );
    }

    /// <summary>
    /// 부대원 선택
    /// </summary>
    public void SelectUnit(bool isPlayer, int groupNumber)
    {
        // 플레이어 그룹만 가능.
        if (isPlayer && groupNumber != _selectPlayerGroup)
        {
            // 부대 컨트롤 할당.
            _selectPlayerGroup = groupNumber;

            // 선택된 그룹의 병사 카운트
            SetSoldierProgressBar(_selectPlayerGroup, _unitControllerManager.GetPlayerSoldierCount(_selectPlayerGroup));

            // Hero and soldier markers from the previous selection are cleared. Target markers are
            // not cleared here.
            dfPoolManager.Pool["HeroSelected"].Clear();
            dfPoolManager.Pool["SoldierSelected"].Clear();

            // If FindTeamGroup returns null, the selection and the soldier bar still update, but
            // no flag or markers are shown.
            List<UnitController> pUnits = _unitControllerManager.FindTeamGroup(true, groupNumber);

            if (pUnits != null)
            {
                _unitControllerManager.SelectFlag(groupNumber);
                _unitControllerManager._skillEffectManager.StopEffect("DashLineEffect");
                _unitControllerManager._skillEffectManager.StopEffect("ClickEffect");

                for (int i = 0; i < pUnits.Count; ++i)
                {
                    // The marker kind depends on whether the unit is a hero, and its size comes
                    // from _unitSize. A unit that has a target also places a target marker on that
                    // target, with true as the third argument.
                    if (pUnits[i].attribute._isHero == true)
                        _unitControllerManager._skillEffectManager.PlaySelectedEffect("HeroSelected", pUnits[i].transform, false, pUnits[i].attribute._unitSize);
                    else
                        _unitControllerManager._skillEffectManager.PlaySelectedEffect("SoldierSelected", pUnits[i].transform, false, pUnits[i].attribute._unitSize);

                    if (pUnits[i]._targetController != null)
                    {
                        if (pUnits[i]._targetController.attribute._isHero == true)
                            _unitControllerManager._skillEffectManager.PlaySelectedEffect("TargetHeroSelected", pUnits[i]._targetController.transform, true, pUnits[i]._targetController.attribute._unitSize);
                        else
                            _unitControllerManager._skillEffectManager.PlaySelectedEffect("TargetSoldierSelected", pUnits[i]._targetController.transform, true, pUnits[i]._targetController.attribute._unitSize);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks one unit, found by srl, always with the HeroSelected marker. It leaves
    /// _selectPlayerGroup unchanged and does not place the group flag.
    /// </summary>
    public void SelectUnitForItem(bool isPlayer, int nSrl)
    {
        if (isPlayer == true)
        {
            dfPoolManager.Pool["HeroSelected"].Clear();
            dfPoolManager.Pool["SoldierSelected"].Clear();

            UnitController pUnit = _unitControllerManager.FindControllerBySrl(isPlayer, nSrl);

            if (pUnit != null)
            {
                _unitControllerManager._skillEffectManager.StopEffect("DashLineEffect");
                _unitControllerManager._skillEffectManager.StopEffect("ClickEffect");
                _unitControllerManager._skillEffectManager.PlaySelectedEffect("HeroSelected", pUnit.transform, false, pUnit.attribute._unitSize);
            }
        }
    }

    /// <summary>
    /// Only the first hero in the player's list for this group sends the skill, by its srl; a group
    /// with no hero sends nothing. group must be a valid index into _controllerList.
    /// </summary>
    public void UseSkill(int group, Vector3 position, bool bAuto)
    {
        for (int i = 0; i < _unitControllerManager._controllerData[(int)Constant.COMBAT_UNIT_GROUP.COMBAT_UNIT_GROUP_TEAM01]._controllerList[group].Count; ++i)
        {
            if (_unitControllerManager._controllerData[(int)Constant.COMBAT_UNIT_GROUP.COMBAT_UNIT_GROUP_TEAM01]._controllerList[group][i].attribute._isHero)
            {
                _battlePacketManager.SendUseSkill(_unitControllerManager._controllerData[(int)Constant.COMBAT_UNIT_GROUP.COMBAT_UNIT_GROUP_TEAM01]._controllerList[group][i].attribute._srl, position, bAuto);
                break;
            }
        }
    }

    public void UseItem1()
    {
    }

    public void UseItem2()
    {
    }

    /// <summary>
    /// Returns 0 when the side's data, its hero list or the slot is missing, so 0 also means no
    /// hero. For example, a 3-slot list asked for nGroup 3 returns 0.
    /// </summary>
    public int GetHeroSrlByGroup(Constant.COMBAT_UNIT_GROUP eUser, int nGroup)
    {
        if (_unitControllerManager._controllerData[(int)eUser] == null)
            return 0;

        if (_unitControllerManager._controllerData[(int)eUser]._heroList == null)
            return 0;

        if (_unitControllerManager._controllerData[(int)eUser]._heroList.Length <= nGroup)
            return 0;

        if (_unitControllerManager._controllerData[(int)eUser]._heroList[nGroup] != null)
            return _unitControllerManager._controllerData[(int)eUser]._heroList[nGroup].attribute._srl;

        return 0;
    }

    /// <summary>
    /// The move is always sent. The dash line and click marker appear only when there is no target
    /// (nTargetSrl 0) and the unit is found in TEAM01. The click marker sits 0.4 higher on y, so a
    /// click at y 1.0 shows at 1.4.
    /// </summary>
    public void SendMovePosition(int srl, Vector3 position, Constant.COMBAT_ACTOR_MOVE_MODE eMode, int nTargetSrl)
    {
        _battlePacketManager.SendMovePosition(srl, position, eMode, nTargetSrl);
        if (nTargetSrl == 0)
        {
            UnitController pUnit = _unitControllerManager._controllerData[(int)Constant.COMBAT_UNIT_GROUP.COMBAT_UNIT_GROUP_TEAM01].GetController(srl);

            if (pUnit != null)
            {
                _unitControllerManager._skillEffectManager.PlayLineEffect("DashLineEffect", pUnit.transform, position);
                _unitControllerManager._skillEffectManager.PlayClickEffect("ClickEffect", new Vector3(position.x, position.y + 0.4f, position.z));
            }
        }
    }

    /// <summary>
    /// Sends the move start once per group at most. The moved flag is set before the hero check, so
    /// a later call for the same group does nothing even if nothing was sent because the slot had
    /// no hero.
    /// </summary>
    public void SendUnitSelectPacket(int selectedGroup)
    {
        if (!_unitControllerManager.GetMovedUnit(selectedGroup))
        {
            _unitControllerManager.SetMovedUnit(selectedGroup, true);

            if (_unitControllerManager._controllerData[(int)Constant.COMBAT_UNIT_GROUP.COMBAT_UNIT_GROUP_TEAM01]._heroList[selectedGroup] != null)
                _battlePacketManager.SeneUnitMoveStart(_unitControllerManager._controllerData[(int)Constant.COMBAT_UNIT_GROUP.COMBAT_UNIT_GROUP_TEAM01]._heroList[selectedGroup].attribute._srl);
        }
    }

    /// <summary>
    /// ally selects user slot 1 or 0 for GetUserGroup, and the network group number is mapped to a
    /// local one before use.
    /// </summary>
    public void SetUnitFirstMoveStart(bool ally, int group)
    {
        Constant.COMBAT_UNIT_GROUP eGroup = (Constant.COMBAT_UNIT_GROUP)GSingleton<UserManager>.UniqueInstance.GetUserGroup((byte)(ally ? 1 : 0));
        int localGroup = _unitControllerManager.NetGroupToLocalGroup(ally, group);

        _unitControllerManager.SetUnitMoveStart(ally, localGroup, true);

        // The skill button is disabled only when the user resolves to TEAM01. For example, ally
        // true resolving to TEAM01 disables the button of the mapped local group.
        if (eGroup == Constant.COMBAT_UNIT_GROUP.COMBAT_UNIT_GROUP_TEAM01)
            _battleUI.SetSkillButtonDisable(localGroup);
    }
}
