/*
 * Runs the battle screen's NGUI interface. Awake finds the child widgets once, InitUI and
 * MakePortrait/SetPortraitUI set them up for each battle, and after that taps, button clicks and
 * calls from the battle logic are turned into calls on BattleStageManager and the
 * SkillPortraitButton slots. LateUpdate is the per-frame hub: it counts down the battle clock,
 * consumes the ButtonTouched flag so a UI click is not also read as a field tap, starts at most
 * one queued portrait update, and raycasts single-finger taps into unit selection, move or attack
 * orders, skill targeting or item use. Portrait swaps and deaths go through a queue of
 * UIUpdateClass entries: UpdateUIEnd starts them one at a time and SetUIUpdateEnd releases the
 * next one. The result panel ends the battle by a click, Escape or a timed call, and that path
 * destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using LitJson;
using NetworkModule;
/// <summary>
/// Battle HUD component. It survives scene loads through DontDestroyOnLoad and is destroyed only in
/// ClickResultConfirm. Most public methods dereference _battleStageManager, so InitUI must run
/// before gameplay calls arrive.
/// </summary>
public class BattleUI : MonoBehaviour
{
    /// <summary>
    /// Index into _skillButton of the skill waiting for a target tap, or -1 when none.
    /// SkillButtonProcess sets it. It is cleared when the skill fires in LateUpdate or when
    /// DeactiveTargetClickWait cancels targeting.
    /// </summary>
    public int _clickedSkillNumber = -1;
    /// <summary>
    /// Holds the index of a wait-portrait slot, or -1. OpenChangePanel writes the active slot here,
    /// and ClickChangePortraitN then overwrites it with the wait index that
    /// WaitPortraitChangeProcess reads and resets.
    /// </summary>
    int _clickWaitButton = -1;
    /// <summary>
    /// Last netGroup the camera was zoomed to by a portrait double-click. A repeat on the same
    /// group passes false to CameraMoveZoom instead of true.
    /// </summary>
    int _doubleclickGroupNum = -1;

    // 멤버 변수
    private BattlePacketManager _battlePacketManager;
    /// <summary>
    /// Deferred portrait updates. UpdateUIEnd runs them one at a time, in arrival order.
    /// </summary>
    private Queue<UIUpdateClass> _updateUiFunctionQueue;
    /// <summary>
    /// True while a dequeued update is running. Only SetUIUpdateEnd clears it, so the queue stalls
    /// until that call arrives.
    /// </summary>
    private bool _isUiUpdate = false;
    BattleStageManager _battleStageManager;
    BattleResult _reusltPanel;
    private UIRoot _uiRoot;

    //skillbutton 정보
    [HideInInspector]
    public SkillPortraitButton[] _skillButton;
    [HideInInspector]
    public SkillPortraitButton[] _waitPortraitButton;
    [HideInInspector]
    public SkillCamera _skillCamera;

    [HideInInspector]
    MainCameraController _mainCameraController;

    /// <summary>
    /// Setting this also copies the flag into MainCameraController._uiTouched, finding the
    /// controller first if it is not cached. Button handlers set it to true, and the next
    /// LateUpdate clears it and skips that frame's field-tap handling.
    /// </summary>
    public bool ButtonTouched
    {
        set
        {
            if (!_mainCameraController)
            {
                _mainCameraController = FindObjectOfType<MainCameraController>();
            }

            _buttonTouched = value;
            _mainCameraController._uiTouched = _buttonTouched;
        }
        get
        {
            return _buttonTouched;
        }
    }
    private bool _buttonTouched = false;
    /// <summary>
    /// Star count last shown. ShowStarCount compares the new count against it to choose the gain or
    /// loss animation.
    /// </summary>
    int _starCount = 0;
    /// <summary>
    /// Remaining battle seconds. InitUI sets it to 180 or 150, and TimeCheck lowers it each frame.
    /// It also times taps and is passed to the result panel.
    /// </summary>
    float _flowTime = 0;
    int _minute = 0;
    int _second = 0;
    /// <summary>
    /// Last whole second written to the time label, so the label is rebuilt only when the second
    /// changes. A value of -1 forces the next write.
    /// </summary>
    int _preSecond = 0;
    /// <summary>
    /// Value of _flowTime when the current touch began. LateUpdate uses it to measure how long the
    /// touch lasted.
    /// </summary>
    float _touchTime = 0;
    /// <summary>
    /// Set when a wait portrait is clicked for a swap. It blocks ClickChangePanelN until
    /// CloseChangePanel clears it.
    /// </summary>
    bool _waitPacket = false;

    // Label
    UILabel _timeLabel;
    // Sprite.
    UISprite _star1Sprite, _star2Sprite, _star3Sprite;
    // UI GameObject
    GameObject _hudObject;
    GameObject _skillPanel;
    UIProgressBar _blueProgressBar;
    UIProgressBar _redProgressBar;
    UILabel _mapNameLabel;
    public BattleUI_AutoController _autoController;
    UIButton _giveUpButton;
    UISprite _whiteEffectSprite;
    TweenAlpha _whiteEffectTween;
    UITexture _readyTexture;
    UITexture _startTexture;

    UISprite _blueSkillFrameTexture;
    UISprite _redSkillFrameTexture;

    //부가 기능 담당한 컨트롤러 들
    public BattleUI_ItemButtonController _itemButtonController;
    public BattleUI_ChangeController _changeController;

    //사용하는 스킬 포트레이트 정보(고정값)
    private float _portraitStartPositionX;
    private float _waitPortraitStartpositionY;
    private float[] _portraitXPosition;
    private float[] _waitPortraitYPosition;

    BattlePopup _battlePopup;
    BattlePopup _disconnectPopup;

    /// <summary>
    /// 자원 획득량 UI
    /// </summary>
    RightReourcePanel _rightResourcePanel;
    LeftResourcePanel _leftResourcePanel;

    UILabel _labelClickText;

    /// <summary>
    /// Flashes still to play in the white-flash loop driven by StartAlpha and StartAlphaEnd.
    /// </summary>
    int _alphaPlayCount = 0;
    /// <summary>
    /// Outcome stored by SetGameResult. ClickResultConfirm reads it to choose the next step.
    /// </summary>
    bool _isGameWin = false;

    bool _changePanelOn = false;
    Touch _touch;

    /// <summary>
    /// 스킬 사용 대기 여부
    /// </summary>
    public bool _targetClickWait = false;

    /// <summary>
    /// 스킬 사용 할 그룹
    /// </summary>
    public int _clickGroup = 0;

    /// <summary>
    /// Keeps the HUD alive across scene loads and moves the root far off to (1000,1000,1000). It
    /// then caches every child widget by fixed hierarchy path. Each path must exist in the prefab,
    /// because the found Transform is dereferenced at once.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        transform.position = new Vector3(1000, 1000, 1000);
        _uiRoot = GetComponent<UIRoot>();

        _skillPanel = transform.FindChild("SkillPanel").gameObject;
        _hudObject = transform.FindChild("HUDObject").gameObject;
        _timeLabel = transform.FindChild("HUDObject/TimeBackgroundSprite/TimeLabel").GetComponent<UILabel>();
        _star1Sprite = transform.FindChild("HUDObject/TimeBackgroundSprite/Star1OnSprite").GetComponent<UISprite>();
        _star2Sprite = transform.FindChild("HUDObject/TimeBackgroundSprite/Star2OnSprite").GetComponent<UISprite>();
        _star3Sprite = transform.FindChild("HUDObject/TimeBackgroundSprite/Star3OnSprite").GetComponent<UISprite>();
        _redProgressBar = transform.FindChild("HUDObject/RedHealthSprite").GetComponent<UIProgressBar>();
        _blueProgressBar = transform.FindChild("HUDObject/BlueHealthSprite").GetComponent<UIProgressBar>();
        _mapNameLabel = transform.FindChild("HUDObject/MapTitleBackgroundSprite/MapTitleLabel").GetComponent<UILabel>();
        _giveUpButton = transform.FindChild("GiveUpButton").GetComponent<UIButton>();
        _readyTexture = transform.FindChild("ReadyTexture").GetComponent<UITexture>();
        _startTexture = transform.FindChild("StartTexture").GetComponent<UITexture>();
        _reusltPanel = transform.FindChild("ResultSprite").GetComponent<BattleResult>();

        _updateUiFunctionQueue = new Queue<UIUpdateClass>();

        _battlePopup = transform.FindChild("PopupSprite").GetComponent<BattlePopup>();
        _battlePopup.gameObject.SetActive(false);

        _disconnectPopup = transform.FindChild("DisconnectPopupSprite").GetComponent<BattlePopup>();
        _disconnectPopup.gameObject.SetActive(false);

        _whiteEffectSprite = transform.FindChild("WhiteEffectSprite").GetComponent<UISprite>();
        _whiteEffectTween = _whiteEffectSprite.GetComponent<TweenAlpha>();
        // The tween's finish callback drives the repeat of the flash loop. Each finished fade
        // calls StartAlphaEnd, which calls StartAlpha again.
        _whiteEffectTween.AddOnFinished(StartAlphaEnd);

        _rightResourcePanel = transform.FindChild("RightResourcePanel").GetComponent<RightReourcePanel>();
        _leftResourcePanel = transform.FindChild("LeftResourcePanel").GetComponent<LeftResourcePanel>();

        _blueSkillFrameTexture = transform.FindChild("BlueSkillFrameTexture").GetComponent<UISprite>();
        _redSkillFrameTexture = transform.FindChild("RedSkillFrameTexture").GetComponent<UISprite>();

        _mainCameraController = FindObjectOfType<MainCameraController>();
        _labelClickText = transform.FindChild("Label_ClickText").GetComponent<UILabel>();
        _labelClickText.gameObject.SetActive(false);

        // When the local user is defending, the ready and start overlays are hidden, and the skill
        // panel, auto, give-up and item controls are turned off.
        if (GSingleton<UserManager>.UniqueInstance.bIsDefending)
        {
            NGUITools.SetActive(_readyTexture.gameObject, false);
            NGUITools.SetActive(_startTexture.gameObject, false);
            DisableControlUI();
        }
        // The packet manager is looked up by scene search only if it is not already set. GiveUp
        // repeats the same check before sending.
        if (!_battlePacketManager)
        {
            _battlePacketManager = FindObjectOfType<BattlePacketManager>();
        }
        _autoController.SetButtonActive(true);

        // Restores the saved auto preference. Only a stored value of exactly 1 switches the auto
        // button on here, and StageStart later sends the matching auto packet.
        if (PlayerPrefs.HasKey("BattleAuto") && PlayerPrefs.GetInt("BattleAuto") == 1)
        {
            _autoController.SetAutoButton(true);
        }
    }


    /// <summary>
    /// Hides every in-battle widget and stops the skill camera. VisibleResultPanel and
    /// OpenDisconnectPopup call it before showing their panels. _skillCamera is dereferenced, so
    /// MakeSkillCamera (run by InitUI) must have run first.
    /// </summary>
    public void DisableBattleUI()
    {
        NGUITools.SetActive(_hudObject, false);
        NGUITools.SetActive(_skillPanel, false);
        NGUITools.SetActive(_mapNameLabel.gameObject, false);
        _autoController.SetAutoButtonActive(false);
        _autoController.SetOppositeAuto(false);
        NGUITools.SetActive(_giveUpButton.gameObject, false);
        NGUITools.SetActive(_readyTexture.gameObject, false);
        NGUITools.SetActive(_startTexture.gameObject, false);
        NGUITools.SetActive(_battlePopup.gameObject, false);
        NGUITools.SetActive(_whiteEffectSprite.gameObject, false);
        NGUITools.SetActive(_rightResourcePanel.gameObject, false);
        NGUITools.SetActive(_leftResourcePanel.gameObject, false);
        _itemButtonController.SetButtonActive(false);
        NGUITools.SetActive(_blueSkillFrameTexture.gameObject, false);
        NGUITools.SetActive(_redSkillFrameTexture.gameObject, false);
        _skillCamera.StopCamera();
    }

    /// <summary>
    /// Turns off only the controls (skill panel, auto button, give-up, items) and leaves the HUD
    /// bars and clock visible.
    /// </summary>
    public void DisableControlUI()
    {
        NGUITools.SetActive(_skillPanel, false);
        _autoController.SetAutoButtonActive(false);
        NGUITools.SetActive(_giveUpButton.gameObject, false);
        _itemButtonController.SetButtonActive(false);
    }


    /// <summary>
    /// Enables or disables the skill buttons, skipping null slots, together with the give-up and
    /// item buttons. MakePortrait passes false and StageStart passes true, so the controls stay
    /// inert until the start overlay has finished.
    /// </summary>
    void ButtonAllEnable(bool state)
    {
        for (int i = 0; i < _skillButton.Length; ++i)
        {
            if (_skillButton[i] != null)
            {
                _skillButton[i].SetSkillEnabled(state);
            }
        }
        _giveUpButton.enabled = state;
        _itemButtonController.SetButtonEnable(state);
    }

    public void SetItem()
    {
        _itemButtonController.SetItem();
    }

    /// <summary>
    /// Sets up the HUD for one battle. LateUpdate returns early while _battleStageManager is null,
    /// so nothing reacts to input until this has run.
    /// </summary>
    public void InitUI(BattleStageManager battleStageManager)
    {
        if (_uiRoot == null)
        {
            _uiRoot = GetComponent<UIRoot>();
        }

        _battleStageManager = battleStageManager;

        // DUALCONTROL battles switch the result panel to its grade sprite.
        if (ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.DUALCONTROL)
        {
            _reusltPanel.SetGradeSprite(true);
        }

        // For the listed head-to-head start types, the names above both health bars are filled
        // from the local user and the PvP opponent data.
        if (ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.REVENGE
            || ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.DUAL
            || ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.TERRITORY
            || ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.FRIEND
            || ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.DUALCONTROL) // 두명 지휘
        {


            // An attacker sees its own name on the blue bar and the opponent's on red, each with
            // fame and rank names. A defender sees the sides swapped and only the fame name.
            if (!GSingleton<UserManager>.UniqueInstance.bIsDefending)
            {
                UILabel blueNameLabel = transform.FindChild("HUDObject/BlueHealthSprite/NameLabel").GetComponent<UILabel>();
                blueNameLabel.text = GSingleton<UserManager>.UniqueInstance.UserInfo.StrGameName + " "
                   + Constants.GetFameName(GSingleton<UserManager>.UniqueInstance.UserInfo.Fame) + " / "
                + Constants.GetRankName(GSingleton<UserManager>.UniqueInstance.UserInfo.RankPoint);
                UILabel redNameLabel = transform.FindChild("HUDObject/RedHealthSprite/NameLabel").GetComponent<UILabel>();
                redNameLabel.text = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo.StrGameName + " "
                    + Constants.GetFameName(GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo.Fame) + " / "
                    + Constants.GetRankName(GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo.RankPoint); //공격자는 항상 활성 플레이어
            }
            else
            {
                UILabel redNameLabel = transform.FindChild("HUDObject/RedHealthSprite/NameLabel").GetComponent<UILabel>();
                redNameLabel.text = GSingleton<UserManager>.UniqueInstance.UserInfo.StrGameName + " "
                   + Constants.GetFameName(GSingleton<UserManager>.UniqueInstance.UserInfo.Fame);
                UILabel blueNameLabel = transform.FindChild("HUDObject/BlueHealthSprite/NameLabel").GetComponent<UILabel>();
                blueNameLabel.text = GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo.StrGameName + " "
                    + Constants.GetFameName(GSingleton<UserManager>.UniqueInstance.pvpUserData.PVPUserInfo.Fame);//공격자는 항상 활성 플레이어
            }
        }

        // Siege battles get 180 s and show 3 : 00. All other battles get 150 s and show 2 : 30.
        if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE) // 점령전 3분
        {
            _flowTime = 180.0f;
            _minute = 3;
            _second = 0;
            _timeLabel.text = _minute + " : " + _second.ToString("00");
        }
        else
        { //일반전투
            _flowTime = 150.0f;
            _minute = 2;
            _second = 30;
            _timeLabel.text = _minute + " : " + _second.ToString("00");
        }

        // SetTimeLabel rewrites the label only when the second differs from _preSecond. Setting
        // _preSecond to -1 afterwards makes sure the first TimeCheck rewrites it.
        SetTimeLabel(_flowTime);
        _preSecond = -1;
        NGUITools.SetActive(_blueSkillFrameTexture.gameObject, false);
        NGUITools.SetActive(_redSkillFrameTexture.gameObject, false);
        NGUITools.SetActive(_reusltPanel.gameObject, false);
        if (!GSingleton<UserManager>.UniqueInstance.bIsDefending)
        {
            NGUITools.SetActive(_readyTexture.gameObject, true);
        }
        _whiteEffectSprite.gameObject.SetActive(false);

        // A new SkillCamera is instantiated from the UI prefab every time InitUI runs.
        MakeSkillCamera();

        // 맵상단 자원 UI
        if (ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.TERRITORY
            || ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.REVENGE
            || (ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.NORMAL
            && GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE))
        {
            _rightResourcePanel.Init();
            _leftResourcePanel.Init();
        }
        else
        {
            NGUITools.SetActive(_rightResourcePanel.gameObject, false);
            NGUITools.SetActive(_leftResourcePanel.gameObject, false);
        }


        // Siege starts at 0 stars and others at 3. _starCount starts at 0, so ShowStarCount(0)
        // takes neither branch and only stores 0, while ShowStarCount(3) plays the gain branch for
        // three stars.
        if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE)
        {
            ShowStarCount(0);
        }
        else
        {
            ShowStarCount(3);
        }

        _clickedSkillNumber = -1;

        // pvp일때만 1p 에 대한 컨트롤
        if (!GSingleton<UserManager>.UniqueInstance.bIsPVPControl)
        {
            _autoController.SetOppositeAuto(false);
        }
    }

    /// <summary>
    /// A byte of exactly 1 means on, and any other value means off. bIsPlayer picks the local auto
    /// button; otherwise the opponent indicator is set.
    /// </summary>
    public void SetAutoFlag(bool bIsPlayer, byte btOn)
    {
        bool on = false;

        if (btOn == 1)
            on = true;

        if (bIsPlayer)
        {
            _autoController.SetAutoButton(on);
        }
        else
        {
            _autoController.SetOppositeAuto(on);
        }
    }

    /// <summary>
    /// Loads the "SkillCamera" prefab from "Prefabs/UI" through AssetController, instantiates it
    /// and keeps its SkillCamera component for StopSkillCamera and DisableBattleUI.
    /// </summary>
    private void MakeSkillCamera()
    {
        GameObject skillCamera = Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/UI", "SkillCamera", false)) as GameObject;
        _skillCamera = skillCamera.GetComponent<SkillCamera>();
    }

    /// <summary>
    /// Forwards stolen resources only to panels that are currently active, so panels hidden by
    /// InitUI ignore the update.
    /// </summary>
    public void SetStealResource(Constant.RESOURCE_TYPE type, int amount)
    {
        if (_rightResourcePanel.gameObject.activeSelf)
        {
            _rightResourcePanel.SetResource(type, amount);
        }

        if (_leftResourcePanel.gameObject.activeSelf)
        {
            _leftResourcePanel.SetResource(type, amount);
        }
    }

    public bool IsGameStart()
    {
        return _battleStageManager.battleStageGameStart;
    }

    /// <summary>
    /// Coroutine that swaps the ready overlay for the start overlay for 1.2 s and then marks the
    /// battle as started. The start flag is set before AutoUI runs, because AutoUI returns at once
    /// while the battle has not started.
    /// </summary>
    public IEnumerator StageStart()
    {
        NGUITools.SetActive(_readyTexture.gameObject, false);
        NGUITools.SetActive(_startTexture.gameObject, true);
        yield return new WaitForSeconds(1.2f);
        NGUITools.SetActive(_startTexture.gameObject, false);
        _battleStageManager.battleStageGameStart = true;

        if (PlayerPrefs.HasKey("BattleAuto") && PlayerPrefs.GetInt("BattleAuto") == 1)
        {
            AutoUI(true);
            _autoController.SendAutoPacket(true);
        }

        ButtonAllEnable(true);
    }

    /// <summary>
    /// Defender path: marks the battle as started without overlays or re-enabling controls.
    /// </summary>
    public void DefendingStageStart()
    {
        _battleStageManager.battleStageGameStart = true;
    }

    /// <summary>
    /// Marks the frame as a UI touch so LateUpdate ignores the same tap. It then asks for
    /// confirmation, with GiveUp as the confirm action and the empty GiveUpCancel as cancel.
    /// </summary>
    public void ClickGiveUp()
    {
        ButtonTouched = true;
        _battlePopup.OpenPopup(ServiceText.GetSerivceText(ServiceText.eTextID.CONFIRM_GIVEUP, null), GiveUp, GiveUpCancel);

    }

    /// <summary>
    /// Clears the result panel, any BattleTalkUI and all battle widgets, then shows the disconnect
    /// popup with string-table entry 1004 and the caller's confirm action and no cancel action.
    /// </summary>
    public void OpenDisconnectPopup(BattlePopup.ConfirmFunction confirmButton)
    {
        NGUITools.SetActive(_reusltPanel.gameObject, false);
        BattleTalkUI talkUI = FindObjectOfType<BattleTalkUI>();
        if (talkUI != null)
        {
            talkUI.gameObject.SetActive(false);
        }
        DisableBattleUI();
        _disconnectPopup.OpenPopup(GSingleton<StringTable>.UniqueInstance.GetString(1004), confirmButton, null);
    }

    /// <summary>
    /// Sends an empty CI_BattleGiveUp packet through the battle packet manager, finding the manager
    /// first if needed.
    /// </summary>
    public void GiveUp()
    {
        if (!_battlePacketManager)
        {
            _battlePacketManager = FindObjectOfType<BattlePacketManager>();
        }
        NetworkModule.OutPacket kOutPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_BattleGiveUp);
        _battlePacketManager.SendPacket(kOutPacket);
    }

    public void GiveUpCancel()
    {

    }



    public void OnSkillCamera(Transform target, float time)
    {
    }

    /// <summary>
    /// Stops the instantiated skill camera, so it depends on MakeSkillCamera having run.
    /// </summary>
    public void StopSkillCamera()
    {
        _skillCamera.StopCamera();
    }

    /// <summary>
    /// Reached three ways: the confirm button, Escape in LateUpdate before or after battle start,
    /// or the 10-second Invoke set by VisibleResultPanel. The pending timed call is cancelled so it
    /// does not run again after a manual confirm.
    /// </summary>
    public void ClickResultConfirm()
    {
        if (IsInvoking())
        {
            CancelInvoke("ClickResultConfirm");
        }
        ButtonTouched = true;
        // 1-2 게임에서는 넘어갈 때 1-1용 궁수승급 다이얼로그가 필요하다
        if (ClassSingleton<BattleInfoManager>.Instance.BattleStartType == BattleStartType.HEROWAR
            && _isGameWin == true)
        {
            _battleStageManager.GameEndDialogue();
        }

        else
        { //궁수 승급이 아닌 모든 경우
            ClassSingleton<SceneLoader>.Instance.LoadScene("TerritoryManage01");

        }

        // The object was marked DontDestroyOnLoad, so it has to be destroyed here or it would stay
        // in the next scene.
        Destroy(gameObject);
    }

    /// <summary>
    /// 하얀 번쩍 연출 시작부분, playCount:번쩍거리는 횟수
    /// </summary>
    /// <param name="playCount"></param>
    public void StartAlpha(int playCount)
    {
        // Starts one pass of the white flash, with a random peak alpha between 0.5 and 0.8. When
        // the pass finishes, StartAlphaEnd lowers the count and calls back in, so StartAlpha(3)
        // plays three flashes (3, 2, 1) and stops at 0. Zero or a negative count does nothing.
        _alphaPlayCount = playCount;
        if (_alphaPlayCount > 0)
        {
            _whiteEffectSprite.gameObject.SetActive(true);
            _whiteEffectTween.to = Random.Range(0.5f, 0.8f);
            _whiteEffectTween.ResetToBeginning();
            _whiteEffectTween.PlayForward();
        }
    }

    /// <summary>
    /// Tween finish callback. It hides the sprite between flashes and starts the next pass while
    /// the count stays above zero.
    /// </summary>
    private void StartAlphaEnd()
    {
        _alphaPlayCount--;
        _whiteEffectSprite.gameObject.SetActive(false);
        StartAlpha(_alphaPlayCount);
    }

    public bool GetBattleStageGameStart()
    {
        return _battleStageManager.battleStageGameStart;
    }

    /// <summary>
    /// Acts only once the battle has started and only when isAuto is true. For each skill slot
    /// whose unit GetMovedUnit reports as not yet moved, it sends a unit-select packet. Passing
    /// false changes nothing.
    /// </summary>
    public void AutoUI(bool isAuto)
    {
        if (_battleStageManager == null)
        {
            return;
        }

        if (_battleStageManager.battleStageGameStart == false)
        {
            return;
        }

        if (isAuto)
        {
            for (int i = 0; i < _skillButton.Length; ++i)
            {

                if (_battleStageManager._unitControllerManager.GetMovedUnit(i) == false)
                {
                    _battleStageManager.SendUnitSelectPacket(i);
                }
            }
        }
    }

    /// <summary>
    /// Double-click callback for a portrait. The SkillPortraitButton sits two parents above the
    /// clicked object. The hero is looked up by netGroup in controller set 0. Nothing happens if
    /// either lookup fails.
    /// </summary>
    private void MoveCameraToHero(GameObject btn)
    {
        SkillPortraitButton skillPortraitButton = btn.transform.parent.parent.GetComponent<SkillPortraitButton>();

        if (skillPortraitButton == null)
        {
            return;
        }

        int netGroup = skillPortraitButton._netGroup;
        UnitController hero = _battleStageManager._unitControllerManager._controllerData[0].GetController(netGroup);
        if (hero == null)
        {
            return;
        }

        // The first double-click on a group, or a switch to a different group, zooms with true and
        // remembers the group. Repeating on the same group calls CameraMoveZoom with false.
        if (_doubleclickGroupNum == -1 || _doubleclickGroupNum != netGroup)
        {
            _mainCameraController.CameraMoveZoom(hero.transform.position, true);
            _doubleclickGroupNum = netGroup;
        }
        else
        {
            _mainCameraController.CameraMoveZoom(hero.transform.position, false);
        }
    }

    /// <summary>
    /// Binds up to five fixed frames. Example: startUnit 3 binds SkillFrame1 to SkillFrame3 and
    /// hides frames 4 and 5. The same applies to the ChangePortrait frames with waitUnit. All
    /// buttons start disabled until StageStart enables them.
    /// </summary>
    public void MakePortrait(int startUnit, int waitUnit)
    {
        _skillButton = new SkillPortraitButton[startUnit];
        _waitPortraitButton = new SkillPortraitButton[waitUnit];

        UIRoot uiRoot = GetComponent<UIRoot>();

        for (int i = 0; i < 5; ++i)
        {
            if (i < startUnit)
            {
                _skillButton[i] = transform.FindChild("SkillPanel/SkillFrame" + (i + 1)).GetComponent<SkillPortraitButton>();
                _skillButton[i].SetDoubleClick(MoveCameraToHero);
            }
            else
            {
                NGUITools.SetActive(transform.FindChild("SkillPanel/SkillFrame" + (i + 1)).gameObject, false);
            }
        }

        for (int i = 0; i < 5; ++i)
        {
            if (i < waitUnit)
            {
                _waitPortraitButton[i] = transform.FindChild("ChangePortraitPanel/Panel_Portrait/OpenChange/ChangePortrait" + (i + 1)).GetComponent<SkillPortraitButton>();
            }
            else
            {
                NGUITools.SetActive(transform.FindChild("ChangePortraitPanel/Panel_Portrait/OpenChange/ChangePortrait" + (i + 1)).gameObject, false);
            }
        }

        ButtonAllEnable(false);
    }

    /// <summary>
    /// Resolves a hero's display data from the "hero", "soldier", "skill" and "skill_client" CSV
    /// tables and passes it to the private overload. The soldier ID comes from the user's own hero
    /// dictionary by nOriginSrl and stays 0 when no entry is found.
    /// </summary>
    public void SetPortraitUI(int group, CCombatUnit heroUnit)
    {
        CHeroManager heroManager = GSingleton<UserManager>.UniqueInstance.HeroManager;
        CHero hero = null;
        int soldierID = 0;

        // 설정
        if (heroManager.dictHero.TryGetValue(heroUnit.nOriginSrl, out hero))
        {
            soldierID = hero.Soldier.ID;
        }

        CSVData heroData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
        CSVData soldierData = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
        CSVData skillData = ClassSingleton<CSVDataManager>.Instance.GetData("skill");
        CSVData skillClientData = ClassSingleton<CSVDataManager>.Instance.GetData("skill_client");

        string heroName = Util.GetTextFromCSV(heroData, heroUnit.nDataID, Constant.HERODATA.NAME_ID.ToString());

        // If the hero has no name text, an error is logged and the slot is left uninitialised.
        if (string.IsNullOrEmpty(heroName))
        {
            UnityEngine.Debug.LogError("BattleUI.SetPortraitUI, dataid:" + heroUnit.nDataID + ", key column:" + Constant.HERODATA.NAME_ID.ToString());
            return;
        }

        // nrgStat[0] is passed as both current and maximum HP, so the portrait starts full and
        // SetHeroHP adjusts it later. A "UserInput" value of 1 marks the skill as one that needs a
        // target tap.
        SetPortraitUI(group, heroUnit.nGroup,
                      heroData.GetStringValue(heroUnit.nDataID, Constant.HERODATA.PORTRAIT.ToString()),
                      heroName,
                      skillData.GetStringValue(heroUnit.nSkillID, "ICON"),
                      skillData.GetFloatValue(heroUnit.nSkillID, "COOL_TIME"),
                      heroUnit.nrgStat[0],
                      heroUnit.nrgStat[0],
                      heroUnit.nSoldierCount,
                      (Constant.JOB_CLASS)heroData.GetIntValue(heroUnit.nDataID, Constant.HERODATA.CLASS.ToString()),
                      (Constant.SOLDIER_TYPE)soldierData.GetIntValue(soldierID, Constant.SOLDIERDATA.TYPE.ToString()),
                      heroUnit.eRank,
                      (int)heroUnit.nLevel,
                      skillClientData.GetIntValue(heroUnit.nSkillID, "UserInput") == 1 ? true : false);



    }

    // group : 플레이어 위치, netGroup : 서버에서 설정한 값
    void SetPortraitUI(int group, int netGroup, string portraitName, string heroName, string skillTextureName, float fCooltime, float curHP, float maxHP, int soldierCount,
                            Constant.JOB_CLASS heroKind, Constant.SOLDIER_TYPE soldierKind, Constant.COMMON_RANK rank, int heroLevel, bool UseInput)
    {

        // Group values 0–4 address the active slots, and 5 and above address the wait slots at
        // group - 5. Example: group 6 initialises _waitPortraitButton[1]. The last Init argument
        // tells the button whether it is a wait portrait.
        if (group < 5)
        {
            _skillButton[group].Init(group, netGroup, portraitName, skillTextureName, fCooltime, curHP, maxHP, soldierCount, heroName
                                        , Constants.EnumToString<Constant.SOLDIER_TYPE>(soldierKind), Constants.EnumToString<Constant.COMMON_RANK>(rank), Constants.EnumToString<Constant.JOB_CLASS>(heroKind), heroLevel.ToString(), UseInput, false);
        }
        else
        {
            _waitPortraitButton[group - 5].Init(group, netGroup, portraitName, skillTextureName, fCooltime, curHP, maxHP, soldierCount, heroName
                                                , Constants.EnumToString<Constant.SOLDIER_TYPE>(soldierKind), Constants.EnumToString<Constant.COMMON_RANK>(rank), Constants.EnumToString<Constant.JOB_CLASS>(heroKind), heroLevel.ToString(), UseInput, true);
        }
    }

    /// <summary>
    /// The bar value is the ratio of number to total. Example: 30 of 120 gives 0.25.
    /// </summary>
    public void SetBlueEnergy(float number, float total)
    {
        _blueProgressBar.value = number / total;
    }

    public void SetRedEnergy(float number, float total)
    {
        _redProgressBar.value = number / total;
    }

    /// <summary>
    /// Derives minutes and seconds from _flowTime and writes the label only when the second
    /// changes. Example: 149.4 s gives second 29 and minute 2, shown as "2 : 29".
    /// </summary>
    private void SetTimeLabel(float time)
    {
        _second = (int)((_flowTime) % 60);
        if (_preSecond != _second)
        {
            _minute = (int)((_flowTime) / 60);
            _timeLabel.text = _minute + " : " + _second.ToString("00");
            _preSecond = _second;
        }
    }

    /// <summary>
    /// group indexes _skillButton directly and must be below the active slot count.
    /// </summary>
    public void SetSoldierProgressBar(int group, int count)
    {
        _skillButton[group].SetSoldierCount(count);
    }

    public void SendUseItem(byte nSlot, float nX, float nY)
    {
        _battleStageManager._battlePacketManager.SendUseItem(nSlot, nX, nY);
    }

    public void SetClickTextFlag(bool bFlag)
    {
        _labelClickText.gameObject.SetActive(bFlag);
    }

    /// <summary>
    /// The gain branch pops the new star in from scale 3 to 1 over one second. The loss branch
    /// switches the lost star to "img_star3", sets its scale to 1.3 and fades it to alpha 0 over
    /// one second. Example: going from 3 to 2 stars fades star 3. An equal count only stores the
    /// value.
    /// </summary>
    public void ShowStarCount(int num)
    {
        if (_starCount < num)
        {
            if (num == 0)
            {
                NGUITools.SetActive(_star1Sprite.gameObject, false);
                NGUITools.SetActive(_star2Sprite.gameObject, false);
                NGUITools.SetActive(_star3Sprite.gameObject, false);
            }
            else if (num == 1)
            {
                NGUITools.SetActive(_star1Sprite.gameObject, true);
                _star1Sprite.transform.localScale = new Vector3(3.0f, 3.0f, 3.0f);
                TweenScale.Begin(_star1Sprite.gameObject, 1.0f, Vector3.one);
                NGUITools.SetActive(_star2Sprite.gameObject, false);
                NGUITools.SetActive(_star3Sprite.gameObject, false);
            }
            else if (num == 2)
            {
                NGUITools.SetActive(_star1Sprite.gameObject, true);
                NGUITools.SetActive(_star2Sprite.gameObject, true);
                _star2Sprite.transform.localScale = new Vector3(3.0f, 3.0f, 3.0f);
                TweenScale.Begin(_star2Sprite.gameObject, 1.0f, Vector3.one);
                NGUITools.SetActive(_star3Sprite.gameObject, false);
            }
            else if (num == 3)
            {
                NGUITools.SetActive(_star1Sprite.gameObject, true);
                NGUITools.SetActive(_star2Sprite.gameObject, true);
                NGUITools.SetActive(_star3Sprite.gameObject, true);
                _star2Sprite.transform.localScale = new Vector3(3.0f, 3.0f, 3.0f);
                TweenScale.Begin(_star2Sprite.gameObject, 1.0f, Vector3.one);
            }
        }
        else if (_starCount > num)
        {
            if (num == 0)
            {
                NGUITools.SetActive(_star1Sprite.gameObject, true);
                _star1Sprite.spriteName = "img_star3";
                _star1Sprite.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
                TweenAlpha.Begin(_star1Sprite.gameObject, 1.0f, 0.0f);
                NGUITools.SetActive(_star2Sprite.gameObject, false);
                NGUITools.SetActive(_star3Sprite.gameObject, false);
            }
            else if (num == 1)
            {
                NGUITools.SetActive(_star1Sprite.gameObject, true);
                NGUITools.SetActive(_star2Sprite.gameObject, true);
                _star2Sprite.spriteName = "img_star3";

                _star2Sprite.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
                TweenAlpha.Begin(_star2Sprite.gameObject, 1.0f, 0.0f);
                NGUITools.SetActive(_star3Sprite.gameObject, false);
            }
            else if (num == 2)
            {
                NGUITools.SetActive(_star1Sprite.gameObject, true);
                NGUITools.SetActive(_star2Sprite.gameObject, true);
                NGUITools.SetActive(_star3Sprite.gameObject, true);
                _star3Sprite.spriteName = "img_star3";
                _star3Sprite.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
                TweenAlpha.Begin(_star3Sprite.gameObject, 1.0f, 0.0f);
            }
            else if (num == 3)
            {
                NGUITools.SetActive(_star1Sprite.gameObject, true);
                NGUITools.SetActive(_star2Sprite.gameObject, true);
                NGUITools.SetActive(_star3Sprite.gameObject, true);
            }
        }
        _starCount = num;
    }

    /// <summary>
    /// Remaining seconds. The value can go below zero, because TimeCheck keeps subtracting after
    /// the label stops updating.
    /// </summary>
    public float GetBattleTime()
    {
        return _flowTime;
    }

    public void SetHeroHP(int group, float curhp, float totalhp)
    {
        _skillButton[group].SetHeroHP(curhp, totalhp);
    }

    /// <summary>
    /// Negative groups are ignored. Other groups index _skillButton directly.
    /// </summary>
    public void SetSoldierMinuseCount(int group)
    {
        if (group < 0)
        {
            return;
        }

        _skillButton[group].SetSoldierMinusCount();
    }

    /// <summary>
    /// Only in siege or match battles, sends CI_Cheat with a single 4-byte zero through the network
    /// manager rather than the battle packet manager.
    /// </summary>
    public void SendVictory()
    {
        // 이건 end point 가 아니라 cheat 패킷이다...
        if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE || GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_MATCH)
        {
            NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_Cheat);
            outPacket.Encode4((int)0);
            MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket);
        }
    }

    /// <summary>
    /// Stores the outcome and chooses the result layout from the start type, and for REVENGE and
    /// SUPPRESSION also from the battle type. Types not listed, and REVENGE with any other battle
    /// type, keep the NetworkTerritory default.
    /// </summary>
    public void SetGameResult(bool isWin, int star, int gold, int food, int mana, int honor, int fightMoney, int remainSoldier, int totalSoldier)
    {
        _isGameWin = isWin;

        BattleResult.ResultType battleResultTpye = BattleResult.ResultType.NetworkTerritory;
        switch (ClassSingleton<BattleInfoManager>.Instance.BattleStartType)
        {
            case BattleStartType.REVENGE:
                if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_MATCH)
                {
                    battleResultTpye = BattleResult.ResultType.NetworkOther;
                }
                else if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE)
                {
                    battleResultTpye = BattleResult.ResultType.NetworkTerritory;
                }
                break;
            case BattleStartType.TERRITORY:
                battleResultTpye = BattleResult.ResultType.NetworkTerritory;
                break;
            case BattleStartType.HEROWAR:
                battleResultTpye = BattleResult.ResultType.SoloOther;
                break;
            case BattleStartType.DUAL:
                battleResultTpye = BattleResult.ResultType.NetworkOther;
                break;
            case BattleStartType.SUPPRESSION:    //싱글전
                if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE)
                {
                    battleResultTpye = BattleResult.ResultType.SoloTerritory;
                }
                else
                {
                    battleResultTpye = BattleResult.ResultType.SoloOther;
                }
                break;
            case BattleStartType.FRIEND:        //싱글전
                battleResultTpye = BattleResult.ResultType.SoloOther;
                break;
        }

        StartCoroutine(VisibleResultPanel(isWin, star, gold, food, mana, honor, fightMoney, remainSoldier, totalSoldier, battleResultTpye));
    }

    /// <summary>
    /// Waits one second, swaps the battle widgets for the result panel, clears the targeted and
    /// defending flags, and schedules ClickResultConfirm after 10 s in case the player does not
    /// confirm.
    /// </summary>
    IEnumerator VisibleResultPanel(bool isWin, int star, int gold, int food, int mana, int honor, int fightMoney, int remainSoldier, int totalSoldier, BattleResult.ResultType battleResultTpye)
    {
        yield return new WaitForSeconds(1.0f);
        DisableBattleUI();
        NGUITools.SetActive(_reusltPanel.gameObject, true);

        if (isWin)
        {
            _reusltPanel.SetResult(battleResultTpye, isWin, star, _flowTime, gold, food, mana, honor, fightMoney, remainSoldier, totalSoldier);
        }
        else
        {
            _reusltPanel.SetResult(battleResultTpye, isWin, star, _flowTime, gold, food, mana, honor, fightMoney, remainSoldier, totalSoldier);
        }

        GSingleton<UserManager>.UniqueInstance.bIsTargetted = false;
        GSingleton<UserManager>.UniqueInstance.bIsDefending = false;
        Invoke("ClickResultConfirm", 10.0f);
    }



    public void SetBonusResource(int gold, int food, int mana, long honor, long rankpoint)
    {
        StartCoroutine(SetBonusResourceCoroutine(gold, food, mana, honor, rankpoint));
    }

    /// <summary>
    /// Waits 1.3 s, so the bonus lands after the result panel appears at 1.0 s. It is shown only
    /// when gold, food or mana is positive; honor or rank points alone do not show it.
    /// </summary>
    IEnumerator SetBonusResourceCoroutine(int gold, int food, int mana, long honor, long rankpoint)
    {
        yield return new WaitForSeconds(1.3f);

        if (_reusltPanel != null)
        {
            if (gold > 0 || food > 0 || mana > 0)
            {
                _reusltPanel.SetBonusResult(honor, rankpoint, gold, food, mana);
            }
        }
    }

    /// <summary>
    /// Current selection: a hero group or a unit serial. Each select call sets the other to -1, so
    /// LateUpdate routes orders through only one of them.
    /// </summary>
    int _selectedGroup = -1;
    int _selectedSrl = -1;
    /// <summary>
    /// Records the group, tells the stage manager, clears the highlight on every active button and
    /// highlights the chosen one. selectedGroup must index an existing skill button.
    /// </summary>
    public void SelectUnit(int selectedGroup)
    {
        _selectedGroup = selectedGroup;
        _selectedSrl = -1;
        _battleStageManager.SelectUnit(true, selectedGroup);

        for (int i = 0; i < _skillButton.Length; ++i)
        {
            if (_skillButton[i].isActiveAndEnabled)
            {
                _skillButton[i].Select(false);
            }
        }

        _skillButton[selectedGroup].Select(true);
    }

    /// <summary>
    /// Selection by serial, used for own units without a hero group (group below 0 in LateUpdate).
    /// </summary>
    public void SelectUnitForItem(int selectedSrl)
    {
        _selectedSrl = selectedSrl;
        _selectedGroup = -1;
        _battleStageManager.SelectUnitForItem(true, selectedSrl);
    }

    /// <summary>
    /// Called once per frame by LateUpdate after battle start. The label stops updating once the
    /// time reaches zero.
    /// </summary>
    private void TimeCheck()
    {
        _flowTime -= Time.deltaTime;

        if (_flowTime > 0.0f)
        {
            SetTimeLabel(_flowTime);
        }
    }

    public void DieResetPortraitPosition()
    {
    }

    public void SetCloseChangePanel()
    {
        _clickWaitButton = -1;
    }

    /// <summary>
    /// Releases the swap lock set by ClickChangePortraitN and closes the change panel.
    /// </summary>
    public void CloseChangePanel()
    {
        _waitPacket = false;
        _changeController.Close();
    }

    /// <summary>
    /// Marks the touch as UI and stores the active slot before opening the change panel.
    /// </summary>
    private void OpenChangePanel(int nGroup)
    {
        _changePanelOn = true;
        ButtonTouched = true;
        _clickWaitButton = nGroup;
        _changeController.Open();
    }

    /// <summary>
    /// Each ClickChangePanelN is ignored while a swap packet is pending or before the battle
    /// starts.
    /// </summary>
    public void ClickChangePanel1()
    {
        if (!_waitPacket && _battleStageManager.battleStageGameStart)
        {
            OpenChangePanel(0);
        }
    }

    public void ClickChangePanel2()
    {
        if (!_waitPacket && _battleStageManager.battleStageGameStart)
        {
            OpenChangePanel(1);
        }
    }

    public void ClickChangePanel3()
    {
        if (!_waitPacket && _battleStageManager.battleStageGameStart)
        {
            OpenChangePanel(2);
        }
    }

    public void ClickChangePanel4()
    {
        if (!_waitPacket && _battleStageManager.battleStageGameStart)
        {
            OpenChangePanel(3);
        }
    }

    public void ClickChangePanel5()
    {
        if (!_waitPacket && _battleStageManager.battleStageGameStart)
        {
            OpenChangePanel(4);
        }
    }

    /// <summary>
    /// Each ClickChangePortraitN is refused while any portrait update is queued or running. It
    /// locks further panel opens, records the wait index and asks the stage manager to swap in that
    /// wait portrait's netGroup.
    /// </summary>
    public void ClickChangePortrait1()
    {
        if (!IsUiUpdate())
        {
            ButtonTouched = true;
            _waitPacket = true;
            _clickWaitButton = 0;
            _battleStageManager.SetUnitChange(_waitPortraitButton[0]._netGroup);
        }
    }

    public void ClickChangePortrait2()
    {
        if (!IsUiUpdate())
        {
            ButtonTouched = true;
            _waitPacket = true;
            _clickWaitButton = 1;
            _battleStageManager.SetUnitChange(_waitPortraitButton[1]._netGroup);
        }
    }

    public void ClickChangePortrait3()
    {
        if (!IsUiUpdate())
        {
            ButtonTouched = true;
            _waitPacket = true;
            _clickWaitButton = 2;
            _battleStageManager.SetUnitChange(_waitPortraitButton[2]._netGroup);
        }
    }

    public void ClickChangePortrait4()
    {
        if (!IsUiUpdate())
        {
            ButtonTouched = true;
            _waitPacket = true;
            _clickWaitButton = 3;
            _battleStageManager.SetUnitChange(_waitPortraitButton[3]._netGroup);
        }
    }

    public void ClickChangePortrait5()
    {
        if (!IsUiUpdate())
        {
            ButtonTouched = true;
            _waitPacket = true;
            _clickWaitButton = 4;
            _battleStageManager.SetUnitChange(_waitPortraitButton[4]._netGroup);
        }
    }
    /// <summary>
    /// Raycasts from the UI-layer camera at the mouse position against the UI layer only. It
    /// returns false when no camera renders that layer.
    /// </summary>
    bool CheckUIhit()
    {
        int uiMask = 1 << LayerMask.NameToLayer("UI");
        Camera uiCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
        if (uiCamera == null)
        {
            return false;
        }
        else
        {
            Ray ray = uiCamera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, float.PositiveInfinity, uiMask))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Per-frame input and timing hub. It runs in LateUpdate, so button handlers that set
    /// ButtonTouched earlier in the frame are seen here.
    /// </summary>
    public void LateUpdate()
    {
        if (_battleStageManager == null)
        {
            return;
        }

        // 전투 시작전이면 시작전에 나와야 하는 버튼 이전에는 입력 불가
        if (!_battleStageManager.battleStageGameStart)
        {
            // 튜토리얼 종료시 esc 처리
            if (GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade >= 12
                && Input.GetKeyDown(KeyCode.Escape))
            {
                // Before start, Escape only confirms an open result panel, and only for users with
                // TutorialGrade 12 or above. All other input is ignored.
                if (_reusltPanel.gameObject.activeSelf)
                {
                    ClickResultConfirm();
                }
            }
            return;
        }
        TimeCheck();

        // A UI button consumed this frame's input, so the flag is cleared and field handling is
        // skipped.
        if (ButtonTouched)
        {
            ButtonTouched = false;
            return;
        }

        // 팝업 노출되면 esc로 닫을 수 있게
        else if (GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade >= 12
                && Input.GetKeyDown(KeyCode.Escape))
        {
            // After start, Escape cancels an open popup or otherwise opens the give-up
            // confirmation, with the same tutorial-grade gate.
            if (_battlePopup.gameObject.activeSelf)
            {
                _battlePopup.CancelButton();
            }
            else
            {
                ClickGiveUp();
            }
        }

        // Starts the next queued portrait update if none is running.
        if (GetUIFunctionCount() > 0)
        {
            UpdateUIEnd();
        }

        if (Input.touchCount == 1)
        {
            // The clock counts down, so _touchTime - _flowTime is the touch length. Example: began
            // at 120.00 and ended at 119.80 gives 0.2 s, which counts as a tap; ending at 119.50
            // gives 0.5 s and is ignored.
            if (Input.GetTouch(0).phase == TouchPhase.Ended && _touchTime - _flowTime < 0.3f)
            {
                if (CheckUIhit())
                {
                    return;
                }

                _touch = Input.GetTouch(0);
                Ray ray = Camera.main.ScreenPointToRay(_touch.position);
                RaycastHit hit;

                // Targeting mode accepts only Field hits. If the tap misses the field, targeting
                // stays on and nothing happens.
                if (_targetClickWait)
                {
                    if (Physics.Raycast(ray, out hit, 1000, 1 << LayerMask.NameToLayer("Field")))
                    {
                        Vector3 skillTargetPos = hit.point;
                        if (_itemButtonController.IsItemClick())
                        {
                            _battleStageManager._unitControllerManager._skillEffectManager.PlayEffect("Consume", skillTargetPos, 1.0f, 2.0f);
                            _itemButtonController.ItemClickProcess(skillTargetPos.x, skillTargetPos.z);
                        }
                        else
                        { //스킬로 확인
                            // _clickedSkillNumber was set together with _targetClickWait in
                            // SkillButtonProcess. The button is disabled before the skill request
                            // goes out, and the targeting state is reset afterwards.
                            _skillButton[_clickedSkillNumber].SetButtonDisable();
                            _battleStageManager.UseSkill(_clickGroup, skillTargetPos, false);
                            _clickGroup = 0;
                            _clickedSkillNumber = -1;
                        }

                        SetClickTextFlag(false);
                        _targetClickWait = false;

                        return;
                    }
                }

                else if (Physics.Raycast(Camera.main.ScreenPointToRay(_touch.position), out hit, 1000, 1 << LayerMask.NameToLayer("PlayerUnit")
                                | 1 << LayerMask.NameToLayer("Field") | 1 << LayerMask.NameToLayer("Flag") | 1 << LayerMask.NameToLayer("EnemyUnit")))
                {
                    // Any hit on these four layers first clears the dashed-line and click effects,
                    // then dispatches by the layer that was hit.
                    _battleStageManager._unitControllerManager._skillEffectManager.StopEffect("DashLineEffect");
                    _battleStageManager._unitControllerManager._skillEffectManager.StopEffect("ClickEffect");

                    if (hit.collider.gameObject.layer == LayerMask.NameToLayer("PlayerUnit"))
                    {
                        // An own unit with a group below zero has no hero slot, so it is selected
                        // by serial. Otherwise a select packet is sent and the slot is
                        // highlighted.
                        int group = hit.collider.GetComponent<UnitController>().attribute._group;

                        if (group < 0)
                        {
                            SelectUnitForItem(hit.collider.GetComponent<UnitController>().attribute._srl);
                        }
                        else
                        {
                            _battleStageManager.SendUnitSelectPacket(group);
                            SelectUnit(group);
                        }
                    }
                    else if (hit.collider.gameObject.layer == LayerMask.NameToLayer("EnemyUnit"))
                    {
                        // An enemy hit gives either a unit group or, when there is no
                        // UnitController, a building serial. The attack target is the building
                        // serial if positive, otherwise the enemy hero serial for that group. No
                        // order is sent when nothing is selected.
                        int group = 0;
                        int buildingSrl = 0;
                        UnitController enemyUnit = hit.collider.GetComponent<UnitController>();

                        if (enemyUnit != null)
                        {
                            group = enemyUnit.attribute._group;
                            enemyUnit.SetClickedAnimation();
                        }
                        else
                        { //건물도 타겟이 되었다!
                            // A hit on the EnemyUnit layer without a UnitController is expected to
                            // carry a BuildingController.
                            BuildingController bui = hit.collider.GetComponent<BuildingController>();
                            buildingSrl = bui.attribute._srl;
                            bui.SetClickedAnimation();
                        }

                        int targetSrl = _battleStageManager.GetHeroSrlByGroup(Constant.COMBAT_UNIT_GROUP.CUG_ENEMY, group);
                        if (_selectedGroup != -1)
                        {
                            int nActorSrl = _battleStageManager.GetHeroSrlByGroup(Constant.COMBAT_UNIT_GROUP.CUG_ALLY, _selectedGroup);
                            Constant.COMBAT_ACTOR_MOVE_MODE moveMode = Constant.COMBAT_ACTOR_MOVE_MODE.COMBAT_ACTOR_MOVE_MODE_ATTACK;

                            _battleStageManager.SendMovePosition(nActorSrl, hit.point, moveMode, buildingSrl > 0 ? buildingSrl : targetSrl);
                        }
                        else if (_selectedSrl != -1)
                        {
                            Constant.COMBAT_ACTOR_MOVE_MODE moveMode = Constant.COMBAT_ACTOR_MOVE_MODE.COMBAT_ACTOR_MOVE_MODE_ATTACK;

                            _battleStageManager.SendMovePosition(_selectedSrl, hit.point, moveMode, buildingSrl > 0 ? buildingSrl : targetSrl);
                        }
                    }
                    else if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Field"))
                    {
                        // A field tap orders a normal move for the selected group's hero or the
                        // selected serial, with target 0.
                        if (_selectedGroup != -1)
                        {
                            int nActorSrl = _battleStageManager.GetHeroSrlByGroup(Constant.COMBAT_UNIT_GROUP.CUG_ALLY, _selectedGroup);
                            Constant.COMBAT_ACTOR_MOVE_MODE moveMode = Constant.COMBAT_ACTOR_MOVE_MODE.COMBAT_ACTOR_MOVE_MODE_NORMAL;

                            _battleStageManager.SendMovePosition(nActorSrl, hit.point, moveMode, 0);
                        }
                        else if (_selectedSrl != -1)
                        {
                            Constant.COMBAT_ACTOR_MOVE_MODE moveMode = Constant.COMBAT_ACTOR_MOVE_MODE.COMBAT_ACTOR_MOVE_MODE_NORMAL;

                            _battleStageManager.SendMovePosition(_selectedSrl, hit.point, moveMode, 0);
                        }
                    }
                    else if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Flag"))
                    {
                        int group = 0;
                        // Flag objects named Blue0 to Blue4 select groups 0 to 4. Any other name
                        // falls back to group 0.
                        switch (hit.collider.gameObject.name)
                        {
                            case "Blue0":
                                group = 0;
                                break;
                            case "Blue1":
                                group = 1;
                                break;
                            case "Blue2":
                                group = 2;
                                break;
                            case "Blue3":
                                group = 3;
                                break;
                            case "Blue4":
                                group = 4;
                                break;
                            default:
                                break;
                        }

                        _battleStageManager.SendUnitSelectPacket(group);
                        SelectUnit(group);

                    }
                }
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // Records the clock at touch start for the tap-length check above.
                _touchTime = _flowTime;
            }
        }
    }


    public void ResetWaitPortrait()
    {
    }

    void ResetWaitPortraitProcess(int dummy, int dummy2)
    {
    }

    /// <summary>
    /// Clears the effect on every skill button and the targeting flag, but leaves
    /// _clickedSkillNumber, so SkillButtonProcess can still spot a second click on the same button.
    /// </summary>
    private void DeactiveButtonEffect()
    {
        for (int i = 0; i < _skillButton.Length; ++i)
        {
            _skillButton[i].ActiveButtonEffect(false);
        }
        _targetClickWait = false;
    }

    /// <summary>
    /// Fully cancels skill targeting and hides the "click target" text.
    /// </summary>
    public void DeactiveTargetClickWait()
    {
        _targetClickWait = false;
        _clickGroup = 0;
        _clickedSkillNumber = -1;
        SetClickTextFlag(false);
    }

    /// <summary>
    /// Matches on each button's _group, not its array index, and updates only the first match. An
    /// unknown group changes nothing.
    /// </summary>
    public void SetSkillCoolTime(int group, float time)
    {
        for (int i = 0; i < _skillButton.Length; ++i)
        {
            if (_skillButton[i]._group == group)
            {
                _skillButton[i].SetSkillCoolTime(time);
                break;
            }
        }
    }

    /// <summary>
    /// Same lookup as SetSkillCoolTime, but adds to the running cooldown.
    /// </summary>
    public void AddSkillCoolTime(int group, float time)
    {
        for (int i = 0; i < _skillButton.Length; ++i)
        {
            if (_skillButton[i]._group == group)
            {
                _skillButton[i].AddSkillCooltime(time);
                break;
            }
        }
    }

    public void SetSkillButton(int number, bool bFlag)
    {
        _skillButton[number].SetSkillEnabled(bFlag);
    }

    /// <summary>
    /// Returns false only before the battle starts; any other path marks the touch as UI and
    /// returns true. If the slot's unit has not moved yet, it sends a select packet instead. A
    /// disabled button does nothing.
    /// </summary>
    bool SkillButtonProcess(int number)
    {
        if (!_battleStageManager.battleStageGameStart)
        {
            return false;
        }

        ButtonTouched = true;

        if (_battleStageManager._unitControllerManager.GetMovedUnit(number))
        {
            if (!_skillButton[number].IsEnable())
            {
                return true;
            }
            DeactiveButtonEffect();

            // A second click on the button already waiting for a target cancels targeting.
            // DeactiveButtonEffect ran first, so the highlight is cleared too.
            if (_clickedSkillNumber == number)
            {
                DeactiveTargetClickWait();
                return true;
            }

            // ActiveButtonEffect returning true means the skill needs a target, so targeting mode
            // starts and the next field tap fires it. Otherwise the skill fires at once with
            // Vector3.zero as its position.
            if (_skillButton[number].ActiveButtonEffect(true))
            {
                _targetClickWait = true;
                _clickGroup = _skillButton[number]._group; //타겟형 스킬 그룹
                _clickedSkillNumber = number;
                SetClickTextFlag(true);
            }
            else
            {
                _skillButton[number].SetButtonDisable();
                _battleStageManager.UseSkill(_skillButton[number]._group, Vector3.zero, false);
            }
        }
        else
        {
            _battleStageManager.SendUnitSelectPacket(number);
        }
        return true;
    }

    /// <summary>
    /// Negative ids are ignored, and null slots are skipped.
    /// </summary>
    public void SetSkillButtonDisable(int buttonId)
    {
        if (buttonId < 0)
            return;

        if (_skillButton[buttonId] != null)
        {
            _skillButton[buttonId].DisableReadyFlag();

        }

    }

    /// <summary>
    /// ClickSkill1 to ClickSkill5 and SelectUnit1 to SelectUnit5 map fixed buttons to slots 0 to 4.
    /// </summary>
    public void ClickSkill1()
    {
        SkillButtonProcess(0);
    }

    public void ClickSkill2()
    {
        SkillButtonProcess(1);
    }

    public void ClickSkill3()
    {
        SkillButtonProcess(2);
    }

    public void ClickSkill4()
    {
        SkillButtonProcess(3);
    }

    public void ClickSkill5()
    {
        SkillButtonProcess(4);
    }

    public void SelectUnit1()
    {
        SelectUnit(0);
    }

    public void SelectUnit2()
    {
        SelectUnit(1);
    }

    public void SelectUnit3()
    {
        SelectUnit(2);
    }

    public void SelectUnit4()
    {
        SelectUnit(3);
    }

    public void SelectUnit5()
    {
        SelectUnit(4);
    }

    public void UserClickMoveStart(int group)
    {
        _battleStageManager.SendUnitSelectPacket(group);
    }

    /// <summary>
    /// Queued rather than run at once; requests made before battle start are dropped.
    /// </summary>
    public void WaitPortraitChange(int selectGroup)
    {
        UpdateUIStart(WaitPortraitChangeProcess, selectGroup, 0);
    }

    /// <summary>
    /// Slides the active slot out. If a wait portrait was picked, it moves that portrait's
    /// character into the slot, then clears the pick.
    /// </summary>
    void WaitPortraitChangeProcess(int selectGroup, int dummy)
    {
        _skillButton[selectGroup].SetPortraitOutInPosition(true);
        if (_clickWaitButton != -1)
        {
            _skillButton[selectGroup].ChangeCharacter(_waitPortraitButton[_clickWaitButton]);
            _waitPortraitButton[_clickWaitButton].SetWaitPortraitOut();
        }

        _clickWaitButton = -1;
    }

    public void PortraitDie(int group)
    {
        UpdateUIStart(PortraitDieProcess, group, 0);
    }

    /// <summary>
    /// Slides the dead hero's portrait out. If that hero was the selected group, it selects the
    /// first other active slot by index.
    /// </summary>
    void PortraitDieProcess(int group, int dummy)
    {
        _skillButton[group].SetPortraitOut();

        // 죽는 녀석을 선택한 상태라면 다른 유닛 선택하게끔
        if (_battleStageManager._selectPlayerGroup == group)
        {
            for (int i = 0; i < _skillButton.Length; i++)
            {
                if (_skillButton[i].gameObject.activeSelf == true && group != i)
                {
                    SelectUnit(i);
                    break;
                }
            }
        }
    }

    public void RespawnPortraitChange(int localGroup, int waitGroup)
    {
        UpdateUIStart(RespawnPortraitChangeProcess, localGroup, waitGroup);
    }

    /// <summary>
    /// Same as the wait swap, but the wait slot comes from the caller instead of _clickWaitButton.
    /// </summary>
    void RespawnPortraitChangeProcess(int localGroup, int waitGroup)
    {
        _skillButton[localGroup].SetPortraitOutInPosition(true);
        _skillButton[localGroup].ChangeCharacter(_waitPortraitButton[waitGroup]);
        _waitPortraitButton[waitGroup].SetWaitPortraitOut();
    }


    public delegate void UpdatedUIFunction(int a, int b);
    /// <summary>
    /// One deferred portrait update: a function bound to its two int arguments, run later by
    /// UpdateUIEnd.
    /// </summary>
    private class UIUpdateClass
    {
        public UpdatedUIFunction _uiUpdateFunction;
        public int _a = -1;
        public int _b = -1;

        public UIUpdateClass(UpdatedUIFunction updateFunction, int a, int b)
        {
            _uiUpdateFunction = updateFunction;
            _a = a;
            _b = b;
        }

        public void RunFunction()
        {
            _uiUpdateFunction(_a, _b);
        }
    }

    /// <summary>
    /// Dropped silently unless the battle has started.
    /// </summary>
    public void UpdateUIStart(UpdatedUIFunction uiFunction, int a, int b)
    {
        if (_battleStageManager.battleStageGameStart)
        {
            _updateUiFunctionQueue.Enqueue(new UIUpdateClass(uiFunction, a, b));
        }
    }

    /// <summary>
    /// Whoever finishes a running portrait update must call this. Until then the queue stalls and
    /// the ClickChangePortraitN handlers stay blocked.
    /// </summary>
    public void SetUIUpdateEnd()
    {
        _isUiUpdate = false;
    }

    /// <summary>
    /// True while updates are queued or one is running. The swap click handlers check it.
    /// </summary>
    bool IsUiUpdate()
    {
        if (_updateUiFunctionQueue.Count > 0 || _isUiUpdate)
        {
            return true;
        }
        return false;
    }
    public int GetUIFunctionCount()
    {
        return _updateUiFunctionQueue.Count;
    }

    /// <summary>
    /// Starts at most one update per call. The busy flag is set before the function runs, so a call
    /// back in from that function cannot start a second update.
    /// </summary>
    public void UpdateUIEnd()
    {
        if (!_isUiUpdate && _updateUiFunctionQueue.Count > 0)
        {
            UIUpdateClass updateClass = _updateUiFunctionQueue.Dequeue();
            _isUiUpdate = true;
            updateClass.RunFunction();
        }
    }
}
