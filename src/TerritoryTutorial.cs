/*
 * Runs the territory-screen tutorial as a frame-driven state machine. Start first removes the
 * object for finished or high-level players. After a three-second coroutine sets _ActiveTutorial,
 * Update resumes from the server-stored TutorialGrade through CheckTutorialStep and then calls one
 * UpdateStepN per frame, chosen by _TutorialStep. Each UpdateStepN moves its own _phase forward:
 * it finds named scene objects, lifts them above a dimming sprite with HighLightUI, bobs an arrow
 * over them, and waits on flags set by click callbacks (clicked, _clicked) or by SetNextText
 * (_nextClick, _textID). Finishing a step increments _TutorialStep, resets _phase and sends
 * CI_SaveTutorial with the new index so a restart resumes there. ConfirmSkip saves grade 12 and
 * destroys the object, as Start does for players at level 10 or above.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Expects a TutorialDialog and a UIPanel on the same GameObject: Start fetches the dialog, and
/// HideTutorial and step index 7 write to the panel.
/// </summary>
public class TerritoryTutorial : LimitedSingleton<TerritoryTutorial>
{
    /// <summary>
    /// Twelve is both the number of steps Update dispatches (indices 0-11) and the grade sent with
    /// CI_SaveTutorial to mark the tutorial finished; Start destroys the object once TutorialGrade
    /// reaches it. The same constant is also passed as a structure type to GetCountValidStructure
    /// and GetCertainTypeList in CheckStep1 and in step index 0's construction watch.
    /// </summary>
    public const int MaxTutorialTtep = 12;

    [SerializeField]
    private UISprite _disablePanel;
    [SerializeField]
    private UITexture _characterTexure;
    [SerializeField]
    private UISprite _dialogueSprite;
    [SerializeField]
    private UILabel _dialogueText;
    [SerializeField]
    private UISprite _arrowSprite;

    /// <summary>
    /// Original parent of the control currently lifted by HighLightUI, kept so the next HighLightUI
    /// call or ConfirmSkip can put the control back. It is null when nothing is lifted or after a
    /// phase discards the lifted object.
    /// </summary>
    private Transform _targetPanel;
    /// <summary>
    /// The lifted control itself. Many phases later read it back to enable its UIButtonOffset, aim
    /// the arrow, remove a click delegate or destroy it, so those phases rely on an earlier
    /// HighLightUI call having set it.
    /// </summary>
    private UIRect _targetUI;

    /// <summary>
    /// Index of the running step, 0-11. CheckTutorialStep seeds it from UserInfo.TutorialGrade, and
    /// a step increments it when it completes; the new value is what that step sends to the server.
    /// </summary>
    private int _TutorialStep;
    /// <summary>
    /// Update returns immediately while this is false. Start clears it, and StartTutorial sets it
    /// after a three-second delay.
    /// </summary>
    public bool _ActiveTutorial;
    /// <summary>
    /// Sub-state inside the current step. Each UpdateStepN compares it to pick one branch per frame
    /// and increments it when that branch's condition is met; steps reset it to 0 as they hand over
    /// to the next step.
    /// </summary>
    private int _phase;

    /// <summary>
    /// Dialogue helper fetched in Start. Steps call SetMaidTexture, SetDialog, ShowDialog and Hide
    /// on it, and clear its _isActiveText so that SetNextText stops advancing rows.
    /// </summary>
    private TutorialDialog _dialog;

    /// <summary>
    /// Makes Update call CheckTutorialStep once, on the first frame after _ActiveTutorial becomes
    /// true, rather than in Start.
    /// </summary>
    private bool _init;

    /// <summary>
    /// Raised by every SetNextText call. Phases that wait for a dialogue tap test it and clear it
    /// before moving on, and many phase-entry branches clear it first so that a tap from an earlier
    /// phase is not counted.
    /// </summary>
    private bool _nextClick;
    /// <summary>
    /// Raised by ClickEventFunc, which step index 7 registers on NGUI UIButton.onClick lists
    /// through EventDelegate. That step clears it and removes the delegate from the lifted control
    /// each time it consumes a click.
    /// </summary>
    private bool _clicked;
    /// <summary>
    /// Step index 7 phases 6 and 7 search for their next target while this is false; the failure
    /// paths of phase 6 assign it false again.
    /// </summary>
    private bool _nextStep;

    /// <summary>
    /// Row id in the tutorial_dialogue table. Each step seeds it (201, 301, 401 and so on),
    /// SetNextText increments it while the dialog's text is active, and conditions such as _textID
    /// &gt;= 203 make a phase wait until the player has tapped through a given number of rows.
    /// </summary>
    private int _textID;

    /// <summary>
    /// Raised by clickevent, which phases attach to controls through UIEventListener.onClick; steps
    /// other than index 7 poll and clear it. It is separate from _clicked, which the EventDelegate
    /// path sets.
    /// </summary>
    private bool clicked;
    
    /// <summary>
    /// Decides whether the tutorial runs at all. Finished players and players at level 10 or above
    /// lose the object immediately, and for the latter the server is also told the tutorial is
    /// finished. Everyone else starts with the dimmer and character hidden and the arrow invisible,
    /// and StartTutorial is scheduled to switch Update on.
    /// </summary>
    void Start( )
    {
		var step = GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade;
		Debug.Log("Current Step :" + step);

        // A stored grade of 12 or more means every step was completed or skipped. The return after
        // Destroy matters because Destroy only takes effect at the end of the frame, so the setup
        // below would otherwise still run.
        if (GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade >= MaxTutorialTtep)
        {
            Destroy(gameObject);
            return;
        }

        // Level 10 or above skips the tutorial: the server is sent grade 12, the same packet
        // ConfirmSkip sends, before the object is removed.
        if (GSingleton<UserManager>.UniqueInstance.UserInfo.Level >= 10)
        {
            NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_SaveTutorial);
            outPacket.Encode1(MaxTutorialTtep);
            MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket);
            Destroy(gameObject);
            return;
        }

        _ActiveTutorial = false;
        NGUITools.SetActive(_characterTexure.gameObject, false);
        NGUITools.SetActive(_disablePanel.gameObject, false);
        // The arrow GameObject stays active and only its UISprite is disabled, so later phases can
        // reposition it and rewrite its TweenPosition without reactivating the object; enabling
        // the sprite is what makes it visible.
        NGUITools.SetActive(_arrowSprite.gameObject, true);

        _arrowSprite.GetComponent<UISprite>().enabled = false;

        // Every step dereferences _dialog, so a TutorialDialog component must sit on this same
        // GameObject.
        _dialog = GetComponent<TutorialDialog>();

        // Update does nothing until this coroutine sets _ActiveTutorial.
        StartCoroutine(StartTutorial());
    }

    /// <summary>
    /// Reports whether the user's siege defense history dictionary has any entries. The values are
    /// copied into a list only to read its Count, so an empty dictionary returns false.
    /// </summary>
    bool CheckSiegeData()
    {
        List<CBattlePVPSiegeHistoryInfo> list = new List<CBattlePVPSiegeHistoryInfo>(GSingleton<UserManager>.UniqueInstance.BattlePVPSiegeDefenseHistoryManager.dictHistory.Values);

        if (list.Count != 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Per-frame driver. On the first active frame it resynchronises _TutorialStep with the saved
    /// grade and with the buildings that already exist. It then calls one UpdateStepN, which moves
    /// its own _phase forward by at most one branch per frame.
    /// </summary>
    void Update( )
    {
        if (_ActiveTutorial == false)
            return;

        // Because this runs on the first active frame, CheckTutorialStep reads the structure lists
        // as they stand after StartTutorial's delay, not as they stood in Start.
        if(_init == false)
        {
            _init = true;
            CheckTutorialStep();
        }

        // Index n runs UpdateStep(n+1). Any value outside 0-11, such as the 12 that CheckStep12
        // can set, matches no case, so the tutorial stays idle while the object stays alive.
        switch (_TutorialStep)
        {
            case 0:
                UpdateStep1();
                break;
            case 1:
                UpdateStep2();
                break;
            case 2:
                UpdateStep3();
                break;
            case 3:
                UpdateStep4();
                break;
            case 4:
                UpdateStep5();
                break;
            case 5:
                UpdateStep6();
                break;
            case 6:
                UpdateStep7();
                break;
            case 7:
                UpdateStep8();
                break;
            case 8:
                UpdateStep9();
                break;
            case 9:
                UpdateStep10();
                break;
            case 10:
                UpdateStep11();
                break;
            case 11:
                UpdateStep12();
                break;
        }
    }

    /// <summary>
    /// Waits three seconds of scaled game time before enabling Update. A saved grade of exactly 9
    /// leaves _ActiveTutorial false, so Update never runs for that player.
    /// </summary>
    IEnumerator StartTutorial()
    {
        yield return new WaitForSeconds(3.0f);
        //연습전은 튜토리얼 생략
        if(GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade != 9)
            _ActiveTutorial = true;
    }

    /// <summary>
    /// Shows or hides the tutorial overlay. Showing turns on only the character and the dimmer.
    /// Hiding also turns off the dialogue sprite, the text and the arrow, and destroys the lifted
    /// control without first returning it to its saved parent.
    /// </summary>
    public void SetVisible(bool start)
    {
        if (start)
        {
            NGUITools.SetActive(_characterTexure.gameObject, true);
            NGUITools.SetActive(_disablePanel.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(_characterTexure.gameObject, false);
            NGUITools.SetActive(_disablePanel.gameObject, false);
            NGUITools.SetActive(_dialogueSprite.gameObject, false);
            NGUITools.SetActive(_dialogueText.gameObject, false);
            NGUITools.SetActive(_arrowSprite.gameObject, false);

            if (_targetUI != null)
                Destroy(_targetUI.gameObject);
        }
    }

    public void SetTutorialStep(int index)
    {
        _phase = 0;
    }

    //UI 최상위로 올리기
    public void HighLightUI(GameObject target)
    {
        // First undo the previous highlight. The old control goes back under its saved parent, and
        // (_disablePanel.depth - 1) is subtracted from its own widget depth (or panel depth, if it
        // has no widget) and from each UIPanel beneath it. Both fields are then cleared, so the
        // lifted state describes only the new target.
        if (_targetUI != null && _targetPanel != null)
        {
            _targetUI.transform.parent = _targetPanel;
            UIPanel[] panels = _targetUI.GetComponentsInChildren<UIPanel>(true);
            NGUITools.MarkParentAsChanged(_targetUI.gameObject);
            if (_targetUI.GetComponent<UIWidget>() != null)
                _targetUI.GetComponent<UIWidget>().depth -= (_disablePanel.depth - 1);
            else
                _targetUI.GetComponent<UIPanel>().depth -= (_disablePanel.depth - 1);

            if (panels != null)
            {
                for (int i = 0; i < panels.Length; ++i)
                    panels[i].depth -= (_disablePanel.depth - 1);
            }
            _targetPanel = null;
            _targetUI = null;
        }

        //활성화 시켜줄 패널. 비활성화 패널보다 높아야 한다.
        int offsetdepth = _disablePanel.depth + 1;
        // Lift the new target: remember its parent, reparent it under this object's transform, and
        // add _disablePanel.depth + 1 to every UIPanel and UIWidget in its hierarchy.
        // GetComponentsInChildren includes the target itself and, with true, inactive children.
        // With the dimmer at depth 10, a button widget at depth 3 becomes 3 + 11 = 14 and draws
        // above it.
        _targetPanel = target.transform.parent;
        // Assigning Transform.parent keeps the world position, so from here on the target's
        // localPosition is expressed in this object's space; callers read that localPosition to
        // place the arrow.
        target.gameObject.transform.parent = (transform);
        _targetUI = target.GetComponent<UIRect>();

        UIPanel[] p = target.GetComponentsInChildren<UIPanel>(true);

        for (int i = 0; i < p.Length; ++i)
        {
            p[i].depth += offsetdepth;
        }

        UIWidget[] w = target.GetComponentsInChildren<UIWidget>(true);
        for (int i = 0; i < w.Length; i++)
        {
            w[i].depth += offsetdepth;
        }
       

        // MarkParentAsChanged lets NGUI rebind the moved widgets to the panel they now sit under.
        // The dimmer is then set to one below the dialogue sprite, so it covers the scene but
        // stays beneath the dialogue.
        NGUITools.MarkParentAsChanged(target);
        //점차 그레이 되야하는 패널. 배경 패널임. 화살표를 보여주기위해 depth는 화살표 다음임.
        _disablePanel.depth = _dialogueSprite.depth - 1;
    }

    /// <summary>
    /// Maps the saved grade to the step to resume. The checks are independent ifs in ascending
    /// order, so a check that advances _TutorialStep lets the next one run in the same call. From
    /// grade 0, with structure types 12, 14, 11, 15 and 10 all present, the index moves through 1
    /// to 5, CheckStep6 lifts it to 6, and a type-26 structure makes it 7; CheckStep8 and
    /// CheckStep9 leave it unchanged. From grade 10, types 27 and 4 take it to 11 and then 12.
    /// </summary>
    public void CheckTutorialStep()
    {
        _TutorialStep = GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade;

		if (_TutorialStep ==0)
        {
            CheckStep1();
        }
        
        if(_TutorialStep ==1)
        {
            CheckStep2();
        }

        if(_TutorialStep ==2)
        {
            CheckStep3();
        }

        if(_TutorialStep ==3)
        {
            CheckStep4();
        }

        if(_TutorialStep ==4)
        {
            CheckStep5();
        }

        if(_TutorialStep ==5)
        {
            CheckStep6();
        }

        if(_TutorialStep ==6)
        {
            CheckStep7();
        }

        if(_TutorialStep ==7)
        {
            CheckStep8();
        }

        if(_TutorialStep ==8)
        {
            CheckStep9();
        }

        if(_TutorialStep ==9)
        {
            CheckStep10();
        }

        if(_TutorialStep ==10)
        {
            CheckStep11();
        }

        if(_TutorialStep ==11)
        {
            CheckStep12();
        }
    }

    /// <summary>
    /// Skips step index 0 when the player already has a counted structure of type 12, the
    /// constant's value. The _TutorialStep &lt;= 1 test always holds here, because
    /// CheckTutorialStep calls this only at index 0.
    /// </summary>
    void CheckStep1()
    {
        int count = GetCountValidStructure(MaxTutorialTtep);

        if (count > 0 && _TutorialStep <= 1)
        {
            _TutorialStep = 1;
        }
    }

    /// <summary>
    /// Same pattern for index 1 with structure type 14: one counted structure moves the resume
    /// point to 2.
    /// </summary>
    void CheckStep2()
    {
        int count = GetCountValidStructure(14);

        if (count > 0 && _TutorialStep <= 2)
        {
            _TutorialStep = 2;
        }
    }

    /// <summary>
    /// Structure type 11 moves index 2 to 3.
    /// </summary>
    void CheckStep3()
    {
        int count = GetCountValidStructure(11);

        if (count > 0 && _TutorialStep <= 3)
        {
            _TutorialStep = 3;
        }
    }

    /// <summary>
    /// Structure type 15 moves index 3 to 4.
    /// </summary>
    void CheckStep4()
    {
        int count = GetCountValidStructure(15);

        if (count > 0 && _TutorialStep <= 4)
        {
            _TutorialStep = 4;
        }
    }

    /// <summary>
    /// Structure type 10 moves index 4 to 5.
    /// </summary>
    void CheckStep5()
    {
        int count = GetCountValidStructure(10);

        if (count > 0 && _TutorialStep <= 5)
        {
            _TutorialStep = 5;
        }
    }

    /// <summary>
    /// Needs no structure: the cascade always moves index 5 on to 6, so after CheckTutorialStep
    /// _TutorialStep is never left at 5.
    /// </summary>
    void CheckStep6()
    {
        _TutorialStep = 6;
    }

    /// <summary>
    /// Structure type 26 moves index 6 to 7.
    /// </summary>
    void CheckStep7()
    {
        int count = GetCountValidStructure(26);

        if (count > 0 && _TutorialStep <= 7)
        {
            _TutorialStep = 7;
        }
    }

    void CheckStep8()
    {
    }

    void CheckStep9()
    {
    }

    void CheckStep10()
    {
		_TutorialStep = 10;
    }

    /// <summary>
    /// Structure type 27 moves index 10 to 11.
    /// </summary>
    void CheckStep11()
    {
        int count = GetCountValidStructure(27);

        if (count > 0 && _TutorialStep <= 11)
        {
            _TutorialStep = 11;
        }
    }

    /// <summary>
    /// Structure type 4 moves index 11 to MaxTutorialTtep (12), a value Update's switch has no case
    /// for.
    /// </summary>
    void CheckStep12()
    {
        int count = GetCountValidStructure(4);

        if (count > 0 && _TutorialStep <= MaxTutorialTtep)
        {
            _TutorialStep = MaxTutorialTtep;
        }
    }

    void CheckStep13()
    {
    }

    /// <summary>
    /// Counts the structures of the given type that are either above level 1 or not upgrading,
    /// which leaves out only level-1 structures that are still upgrading. Zero means none of that
    /// type qualifies, and the CheckStepN callers then leave the index as it is.
    /// </summary>
    int GetCountValidStructure(int strucreType)
    {
        List<Structure> ls = new List<Structure>();
        ls = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(strucreType);

        int count = 0;

        for(int i = 0; i < ls.Count; ++i)
        {
            // Example: three structures with (level 1, upgrading), (level 1, idle) and (level 3,
            // upgrading) give a count of 2, because only the first fails both tests.
            if(ls[i].Level > 1 || ls[i].IsUpgrading == false)
            {
                ++count;
            }
        }

        return count;
    }

    /// <summary>
    /// Step index 0. Phases: dialogue from row 201 until the player reaches row 203; point at
    /// BuildButton; wait for the Category2 tab, then lift it; lift the build entry with _ID 1201;
    /// lift the confirm button; after the confirm click, block input and wait until a type-12
    /// structure starts and then stops upgrading; show the closing dialogue; after row 204, save
    /// index 1.
    /// </summary>
    void UpdateStep1()
    {
        if (_TutorialStep >= 1)
            return;

        // The dialogue table is fetched every frame, before the phase test, because several
        // branches need it.
        CSVData dialogcsv = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");

        // Phase 0 turns on the dimmer and the character and shows the first row.
        if (_phase == 0)
        {
            NGUITools.SetActive(_disablePanel.gameObject, true);
            _dialog.SetMaidTexture(true, true);

            _textID = 201;
            string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");

            // A missing row logs an error and returns without touching _phase, so this branch is
            // retried, and logs again, every frame until the text is found.
            if (string.IsNullOrEmpty(text))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep1 1, dataid:" + _textID + ", key column:Subject_ID");
                return;
            }

            _dialog.SetDialog(true, text);
            _dialog.ShowDialog(true);
            _phase++;
        }
        else if (_phase == 1 && _textID >= 203)
        {
            // Phase 1 waits for two dialogue advances (201 to 203). Clearing _isActiveText stops
            // SetNextText from advancing _textID while the player follows the arrow.
            _dialog._isActiveText = false;
            // GameObject.Find returns only active objects, so this phase retries each frame until
            // BuildButton exists and is active.
            GameObject obj = GameObject.Find("BuildButton");

            if (obj != null)
            {
                HighLightUI(obj);

                // The arrow bobs from 80 to 95 units above the button in this object's space. A
                // button at localPosition (0, -300, 0) gives from (0, -220, 0) and to (0, -205,
                // 0).
                Vector3 pos = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z);
                pos.y += 80;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                _phase++;
            }
        }
        else if (_phase == 2)
        {
            // Phase 2 waits until Category2 exists, then hides the arrow and disables the tab's
            // UIButtonOffset. Phase 3 finds the tab again on the next frame, lifts it and
            // re-enables the offset.
            GameObject go = GameObject.Find("Category2");

            if (go != null)
            {

                _arrowSprite.GetComponent<UISprite>().enabled = false;
                go.GetComponent<UIButtonOffset>().enabled = false;
                _phase++;
            }

        }
        else if (_phase == 3)
        {
            GameObject go = GameObject.Find("Category2");

            if (go != null)
            {
                _dialog.Hide();

                // Lifting the tab runs HighLightUI's undo branch first, which returns BuildButton
                // to its parent.
                HighLightUI(go);

                Vector3 pos = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                pos.y += 130;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                go.GetComponent<UIButtonOffset>().enabled = true;
                _phase++;
            }

        }
        else if (_phase == 4)
        {
            // Phase 4 scans the active BuildButtonNGUI instances each frame until one with _ID
            // 1201 exists. Destroy on the lifted tab takes effect only at the end of the frame,
            // and _targetUI is not cleared, so the following HighLightUI still runs its undo
            // branch on the tab before lifting the entry.
            BuildButtonNGUI[] go = FindObjectsOfType<BuildButtonNGUI>();

            if (go.Length == 0)
                return;

            for (int i = 0; i < go.Length; ++i)
            {
                if (go[i]._ID == 1201)
                {
                    //탭 활성화 시키기
                    Destroy(_targetUI.gameObject);
                    go[i].GetComponent<UIButtonOffset>().enabled = false;
                    HighLightUI(go[i].gameObject);
                    _phase++;
                    break;
                }

            }

        }
        else if (_phase == 5)
        {
            // Phase 5 runs once, on the frame after the entry was lifted. It re-enables the
            // entry's UIButtonOffset and aims the arrow 120 units to its right, bobbing from 10 to
            // 25 units above it.
            _targetUI.GetComponent<UIButtonOffset>().enabled = true;
            Vector3 pos = new Vector3(_targetUI.transform.localPosition.x, _targetUI.transform.localPosition.y, _targetUI.transform.localPosition.z);
            pos.x += 120;
            pos.y += 10;
            _arrowSprite.GetComponent<TweenPosition>().from = pos;
            pos.y += 15;
            _arrowSprite.GetComponent<TweenPosition>().to = pos;
            _arrowSprite.GetComponent<UISprite>().enabled = true;

            _phase++;
        }
        else if (_phase == 6)
        {
            // Phase 6 waits for the confirm button, found by its instantiated-clone name.
            GameObject go = GameObject.Find("ConfirmButton(Clone)");
            if (go != null)
            {
                // clickevent raises clicked when the confirm button is pressed; phase 7 consumes
                // the flag.
                UIEventListener.Get(go).onClick += clickevent;

                // The lifted entry is destroyed and both fields are cleared first, so HighLightUI
                // skips its undo branch and the entry is never returned to its parent.
                Destroy(_targetUI.gameObject);
                _targetUI = null;
                _targetPanel = null;
                HighLightUI(go);

                Vector3 pos = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                pos.y += 5;
                pos.x += 50;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;

                _phase++;

            }
        }
        else if (_phase == 7)
        {
            // Phase 7 does two independent things each frame. On the confirm click it removes the
            // lifted button and the arrow, blocks BasicUI input and hides the dimmer. Whether or
            // not a click came, it advances as soon as any type-12 structure reports IsUpgrading.
            if (clicked)
            {
                clicked = false;
                Destroy(_targetUI.gameObject);
                _arrowSprite.GetComponent<UISprite>().enabled = false;
                _targetPanel = null;
                _targetUI = null;
                LimitedSingleton<BasicUI>.Instance.BlockInput(true);
                NGUITools.SetActive(_disablePanel.gameObject, false);
            }


            List<Structure> ls = new List<Structure>();
            ls = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(MaxTutorialTtep);
            for (int i = 0; i < ls.Count; ++i)
            {
                if (ls[i].IsUpgrading == true)
                {
                    _phase++;
                    break;
                }
            }
        }
        else if (_phase == 8)
        {
            // Phase 8 advances once any type-12 structure is not upgrading. With a single
            // structure in the list, that holds from the frame its construction ends.
            List<Structure> ls = new List<Structure>();
            ls = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(MaxTutorialTtep);
            for (int i = 0; i < ls.Count; ++i)
            {
                if (ls[i].IsUpgrading == false)
                {                    
                    _phase++;
                    break;
                }
            }
        }
        else if (_phase == 9)
        {
            // Phase 9 unblocks input and shows the dialogue again with the row at the current
            // _textID, which phase 1 left at 203 or higher, and turns the dimmer back on.
            LimitedSingleton<BasicUI>.Instance.BlockInput(false);
            _dialog.SetMaidTexture(false, true);

            string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");

            if (string.IsNullOrEmpty(text))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep1 2, dataid:" + _textID + ", key column:Subject_ID");
                return;
            }

            _dialog.SetDialog(false, text);
            _dialog.ShowDialog(true);
            NGUITools.SetActive(_disablePanel.gameObject, true);
            _phase++;
            
        }
        else if (_phase == 10 && _textID > 204)
        {
            // Phase 10 waits until _textID has passed 204 (for example 203 to 205 after two taps),
            // then hides the overlay and completes the step.
            _dialog.Hide();
            NGUITools.SetActive(_disablePanel.gameObject, false);
            _TutorialStep++;
            _phase = 0;
            NetworkModule.OutPacket outPacket2 = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_SaveTutorial);
            // The incremented index, 1, is sent as a single byte, so a restart resumes at index 1
            // through CheckTutorialStep.
            outPacket2.Encode1((byte)_TutorialStep);
            MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket2);
        }
        
    }

    /// <summary>
    /// Step index 1 is the same build walkthrough as index 0, with four differences: it starts at
    /// row 301, targets build entry _ID 1401, watches structure type 14, and completes as soon as
    /// construction ends, without a closing dialogue.
    /// </summary>
    void UpdateStep2()
    {
        CSVData dialogcsv = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");

        if (_phase == 0)
        {
            NGUITools.SetActive(_disablePanel.gameObject, true);
            _dialog.SetMaidTexture(true, true);

            _textID = 301;
            string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");

            if (string.IsNullOrEmpty(text))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep2 1, dataid:" + _textID + ", key column:Subject_ID");
                return;
            }

            _dialog.SetDialog(true, text);
            _dialog.ShowDialog(true);

            // With _isActiveText cleared, SetNextText only raises _nextClick, so phase 1 waits for
            // one tap rather than counting rows. Clearing _nextClick ensures that a tap from the
            // previous step is not counted.
            _dialog._isActiveText = false;
            _nextClick = false;
            _phase++;
        }
        else if (_phase == 1 && _nextClick)
        {
            // The tap is consumed before the search, so if BuildButton is not found this frame the
            // branch does not run again until another tap.
            _nextClick = false;
            GameObject obj = GameObject.Find("BuildButton");

            if (obj != null)
            {
                HighLightUI(obj);

                Vector3 pos = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z);
                pos.y += 80;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                _phase++;
            }
        }
        else if (_phase == 2)
        {
            GameObject go = GameObject.Find("Category2");

            if (go != null)
            {
                
                _arrowSprite.GetComponent<UISprite>().enabled = false;
                go.GetComponent<UIButtonOffset>().enabled = false;
                _phase++;
            }

        }
        else if (_phase == 3)
        {
            GameObject go = GameObject.Find("Category2");

            if (go != null)
            {
                _dialog.Hide();
                HighLightUI(go);

                Vector3 pos = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                pos.y += 130;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                go.GetComponent<UIButtonOffset>().enabled = true;
                _phase++;
            }


        }
        else if (_phase == 4)
        {
            BuildButtonNGUI[] go = FindObjectsOfType<BuildButtonNGUI>();

            if (go.Length == 0)
                return;

            for (int i = 0; i < go.Length; ++i)
            {
                if (go[i]._ID == 1401)     //광산
                {
                    //탭 활성화 시키기
                    Destroy(_targetUI.gameObject);
                    go[i].GetComponent<UIButtonOffset>().enabled = false;
                    HighLightUI(go[i].gameObject);
                    _phase++;
                    break;
                }

            }

        }
        else if (_phase == 5)
        {
            _targetUI.GetComponent<UIButtonOffset>().enabled = true;
            Vector3 pos = new Vector3(_targetUI.transform.localPosition.x, _targetUI.transform.localPosition.y, _targetUI.transform.localPosition.z);
            pos.x += 120;
            pos.y += 10;
            _arrowSprite.GetComponent<TweenPosition>().from = pos;
            pos.y += 15;
            _arrowSprite.GetComponent<TweenPosition>().to = pos;
            _arrowSprite.GetComponent<UISprite>().enabled = true;

            _phase++;
        }
        else if (_phase == 6)
        {
            GameObject go = GameObject.Find("ConfirmButton(Clone)");
            if (go != null)
            {
                UIEventListener.Get(go).onClick += clickevent;

                Destroy(_targetUI.gameObject);
                _targetUI = null;
                _targetPanel = null;
                HighLightUI(go);

                Vector3 pos = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                pos.y += 5;
                pos.x += 50;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;

                _phase++;

            }
        }
        else if (_phase == 7)
        {
            if (clicked)
            {
                clicked = false;
                Destroy(_targetUI.gameObject);
                _arrowSprite.GetComponent<UISprite>().enabled = false;
                _targetPanel = null;
                _targetUI = null;
                LimitedSingleton<BasicUI>.Instance.BlockInput(true);
                NGUITools.SetActive(_disablePanel.gameObject, false);
            }

            //건설 하기 검사
            List<Structure> ls = new List<Structure>();
            // The same two-stage construction watch as index 0, on structure type 14: phase 7
            // waits for an upgrading structure, phase 8 for an idle one.
            ls = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(14);
            for (int i = 0; i < ls.Count; ++i)
            {
                if (ls[i].IsUpgrading == true)
                {
                    _phase++;
                    break;
                }
            }
        }
        else if (_phase == 8)
        {
            List<Structure> ls = new List<Structure>();
            ls = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(14);
            for (int i = 0; i < ls.Count; ++i)
            {
                //건설 끝나면 다시 진행
                if (ls[i].IsUpgrading == false)
                {
                    // Completion happens inside the scan loop, and break stops a second packet
                    // from being sent in the same frame.
                    _TutorialStep++;
                    _phase = 0;
                    NetworkModule.OutPacket outPacket2 = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_SaveTutorial);
                    outPacket2.Encode1((byte)_TutorialStep);
                    MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket2);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Step index 2: rows 401 to 403, then BuildButton, the Category2 tab, build entry _ID 1101,
    /// the confirm button, and a construction watch on structure type 11.
    /// </summary>
    void UpdateStep3()
    {
        CSVData dialogcsv = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");

        if (_phase == 0)
        {
            NGUITools.SetActive(_disablePanel.gameObject, true);
            _dialog.SetMaidTexture(true, true);
            _dialog.ShowDialog(true);
            _textID = 401;
            string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");

            if (string.IsNullOrEmpty(text))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep3 1, dataid:" + _textID + ", key column:Subject_ID");
                return;
            }

            _dialog.SetDialog(true, text);
            _phase++;
        }
        else if (_phase == 1 && _textID == 402)
        {
            // Phase 1 waits for exactly one advance (401 to 402). It then replaces the text with
            // rows 402 and 403 joined without a separator and clears _isActiveText, so further
            // taps stop advancing rows.
            string text = Util.GetTextFromCSV(dialogcsv, 402, "Subject_ID");

            if (string.IsNullOrEmpty(text))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep3 2, dataid:" + _textID + ", key column:Subject_ID");
                return;
            }

            string text2 = Util.GetTextFromCSV(dialogcsv, 403, "Subject_ID");

            if (string.IsNullOrEmpty(text2))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep3 3, dataid:" + (_textID + 1) + ", key column:Subject_ID");
                return;
            }

            _dialog.SetDialog(true, text + text2);
            _dialog._isActiveText = false;
            _phase++;
        }
        else if (_phase == 2)
        {
            GameObject obj = GameObject.Find("BuildButton");

            if (obj != null)
            {
                // Unlike indices 0 and 1, the BuildButton click is observed here; phase 3 uses it
                // to hide the arrow and the dialogue.
                UIEventListener.Get(obj).onClick += clickevent;
                HighLightUI(obj);

                Vector3 pos = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z);
                pos.y += 80;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                _phase++;
            }
        }
        else if (_phase == 3)
        {

            // The click handling and the Category2 search are independent, so the phase advances
            // as soon as the tab exists, even if the click flag was never raised.
            if (clicked)
            {
                _arrowSprite.GetComponent<UISprite>().enabled = false;
                clicked = false;
                _dialog.Hide();

            }

            GameObject go = GameObject.Find("Category2");

            if (go != null)
            {

                go.GetComponent<UIButtonOffset>().enabled = false;
                _phase++;
            }

        }
        else if (_phase == 4)
        {
            
            GameObject go = GameObject.Find("Category2");

            if (go != null)
            {
                go.GetComponent<UIButtonOffset>().enabled = true;
                HighLightUI(go);

                Vector3 pos = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                pos.y += 130;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                go.GetComponent<UIButtonOffset>().enabled = true;
                _phase++;
            }
        }
        else if (_phase == 5)
        {
            BuildButtonNGUI[] go = FindObjectsOfType<BuildButtonNGUI>();

            if (go.Length == 0)
                return;

            for (int i = 0; i < go.Length; ++i)
            {
                if (go[i]._ID == 1101)     //재료
                {
                    //탭 활성화 시키기
                    NGUITools.SetActive(_targetUI.gameObject, false);
                    // The lifted tab is deactivated instead of destroyed, and the fields are
                    // cleared so that HighLightUI does not return it to its parent.
                    _targetUI = null;
                    _targetPanel = null;
                    go[i].GetComponent<UIButtonOffset>().enabled = false;
                    HighLightUI(go[i].gameObject);
                    _phase++;
                    break;
                }
            }
        }
        else if (_phase == 6)
        {
            _targetUI.GetComponent<UIButtonOffset>().enabled = true;
            Vector3 pos = new Vector3(_targetUI.transform.localPosition.x, _targetUI.transform.localPosition.y, _targetUI.transform.localPosition.z);
            pos.x += 120;
            pos.y += 10;
            _arrowSprite.GetComponent<TweenPosition>().from = pos;
            pos.y += 15;
            _arrowSprite.GetComponent<TweenPosition>().to = pos;
            _arrowSprite.GetComponent<UISprite>().enabled = true;

            _phase++;
        }
        else if (_phase == 7)
        {
            GameObject go = GameObject.Find("ConfirmButton(Clone)");
            if (go != null)
            {
                UIEventListener.Get(go).onClick += clickevent;

                // clicked is reset before the confirm button is watched, so a flag left over from
                // the BuildButton listener cannot end phase 8 before the confirm click.
                clicked = false;
                Destroy(_targetUI.gameObject);
                _targetUI = null;
                _targetPanel = null;
                HighLightUI(go);

                Vector3 pos = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                pos.y += 5;
                pos.x += 50;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;

                _phase++;

            }
        }
        else if (_phase == 8)
        {
            if (clicked)
            {
                clicked = false;
                _arrowSprite.GetComponent<UISprite>().enabled = false;
                Destroy(_targetUI.gameObject);
                LimitedSingleton<BasicUI>.Instance.BlockInput(true);
                _dialog.Hide();
                NGUITools.SetActive(_disablePanel.gameObject, false);
            }


            //건설 하기 검사
            List<Structure> ls = new List<Structure>();
            // Construction watch on structure type 11; phase 9 completes the step once one of them
            // is idle.
            ls = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(11);
            for (int i = 0; i < ls.Count; ++i)
            {
                if (ls[i].IsUpgrading == true)
                {
                    _phase++;
                    break;
                }
            }
        }
        else if (_phase == 9)
        {
            //건설 끝나면 다시 진행
            List<Structure> ls = new List<Structure>();
            ls = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(11);
            for (int i = 0; i < ls.Count; ++i)
            {
                if (ls[i].IsUpgrading == false)
                {
                    Debug.Log("step3 End");
                    _TutorialStep++;
                    _phase = 0;
                    NetworkModule.OutPacket outPacket2 = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_SaveTutorial);
                    outPacket2.Encode1((byte)_TutorialStep);
                    MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket2);
                    Debug.Log("Step3 end");
                    break;

                }
            }
        }
    }

    /// <summary>
    /// Step index 3: row 501 and one tap, then BuildButton with its click observed, the Category2
    /// tab, build entry _ID 1501, the confirm button, and a construction watch on structure type
    /// 15.
    /// </summary>
    void UpdateStep4()
    {
        CSVData dialogcsv = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");

        if (_phase == 0)
        {
            NGUITools.SetActive(_disablePanel.gameObject, true);
            _dialog.SetMaidTexture(true, true);

            _textID = 501;
            string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");

            if (string.IsNullOrEmpty(text))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep4 1, dataid:" + _textID + ", key column:Subject_ID");
                return;
            }

            _dialog.SetDialog(true, text);

            _dialog.ShowDialog(true);
            _dialog._isActiveText = false;
            _nextClick = false;
            _phase++;
        }
        else if(_phase == 1 && _nextClick)
        {
            // Phase 1 only consumes the tap. The BuildButton search sits in phase 2, so it retries
            // every frame instead of needing another tap.
            _nextClick = false;
            _phase++;
        }
        else if (_phase == 2)
        {
            GameObject obj = GameObject.Find("BuildButton");

            if (obj != null)
            {
                HighLightUI(obj);

                Vector3 pos = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z);
                pos.y += 80;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                UIEventListener.Get(obj).onClick += clickevent;
                _phase++;
            }
        }
        else if (_phase == 3)
        {

            // As in index 2, the tab search advances the phase whether or not the BuildButton
            // click was seen.
            if (clicked)
            {
                clicked = false;
                _dialog.Hide();
                _arrowSprite.GetComponent<UISprite>().enabled = false;
            }

            GameObject go = GameObject.Find("Category2");

            if (go != null)
            {
                go.GetComponent<UIButtonOffset>().enabled = false;
                _phase++;
            }

        }
        else if (_phase == 4)
        {

            GameObject go = GameObject.Find("Category2");

            if (go != null)
            {
                HighLightUI(go);
                go.GetComponent<UIButtonOffset>().enabled = true;

                Vector3 pos = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                pos.y += 130;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                go.GetComponent<UIButtonOffset>().enabled = true;
                _phase++;
            }
        }
        else if (_phase == 5)
        {
            BuildButtonNGUI[] go = FindObjectsOfType<BuildButtonNGUI>();

            if (go.Length == 0)
                return;

            for (int i = 0; i < go.Length; ++i)
            {
                if (go[i]._ID == 1501)     //철광석
                {
                    //탭 활성화 시키기
                    Destroy(_targetUI.gameObject);
                    _targetUI = null;
                    _targetPanel = null;
                    go[i].GetComponent<UIButtonOffset>().enabled = false;
                    HighLightUI(go[i].gameObject);
                    _phase++;
                    break;
                }

            }

        }
        else if (_phase == 6)
        {
            _targetUI.GetComponent<UIButtonOffset>().enabled = true;
            Vector3 pos = new Vector3(_targetUI.transform.localPosition.x, _targetUI.transform.localPosition.y, _targetUI.transform.localPosition.z);
            pos.x += 120;
            pos.y += 10;
            _arrowSprite.GetComponent<TweenPosition>().from = pos;
            pos.y += 15;
            _arrowSprite.GetComponent<TweenPosition>().to = pos;
            _arrowSprite.GetComponent<UISprite>().enabled = true;

            _phase++;
        }
        else if (_phase == 7)
        {

            GameObject go = GameObject.Find("ConfirmButton(Clone)");
            if (go != null)
            {
                UIEventListener.Get(go).onClick += clickevent;

                Destroy(_targetUI.gameObject);
                _targetUI = null;
                _targetPanel = null;
                HighLightUI(go);

                Vector3 pos = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                pos.y += 5;
                pos.x += 50;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;

                _phase++;

            }
        }
        else if (_phase == 8)
        {
            if (clicked)
            {
                clicked = false;
                Destroy(_targetUI.gameObject);
                _arrowSprite.GetComponent<UISprite>().enabled = false;
                _targetPanel = null;
                _targetUI = null;
                LimitedSingleton<BasicUI>.Instance.BlockInput(true);
                NGUITools.SetActive(_disablePanel.gameObject, false);
            }


            //건설 하기 검사
            List<Structure> ls = new List<Structure>();
            // Construction watch on structure type 15, with the same upgrading-then-idle order.
            ls = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(15);
            for (int i = 0; i < ls.Count; ++i)
            {
                if (ls[i].IsUpgrading == true)
                {
                    _phase++;
                    break;
                }
            }
        }
        else if (_phase == 9)
        {
            //건설 끝나면 다시 진행
            List<Structure> ls = new List<Structure>();
            ls = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(15);
            for (int i = 0; i < ls.Count; ++i)
            {
                if (ls[i].IsUpgrading == false)
                {
                    Debug.Log("step4 End");
                    _TutorialStep++;
                    _phase = 0;
                    NetworkModule.OutPacket outPacket2 = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_SaveTutorial);
                    outPacket2.Encode1((byte)_TutorialStep);
                    MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket2);
                    Debug.Log("Step4 end");
                    break;

                }
            }
        }
    }

    /// <summary>
    /// Step index 4: row 601 and one tap, BuildButton, the Category3 tab, build entry _ID 1001, the
    /// confirm button, and a construction watch on structure type 10. Completing it moves to index
    /// 5, whose flow recruits from a type-10 building.
    /// </summary>
    void UpdateStep5()
    {
        CSVData dialogcsv = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");

        if (_phase == 0)
        {
            NGUITools.SetActive(_disablePanel.gameObject, true);
            _dialog.SetMaidTexture(true, true);

            _textID = 601;
            string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");

            if (string.IsNullOrEmpty(text))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep5 1, dataid:" + _textID + ", key column:Subject_ID");
                return;
            }

            _dialog.SetDialog(true, text);
            _dialog.ShowDialog(true);
            _dialog._isActiveText = false;
            _nextClick = false;
            _phase++;
        }
        else if (_phase == 1 && _nextClick)
        {
            _nextClick = false;
            _phase++;
        }
        else if (_phase == 2)
        {
            GameObject obj = GameObject.Find("BuildButton");

            if (obj != null)
            {
                HighLightUI(obj);
                UIEventListener.Get(obj).onClick += clickevent;
                Vector3 pos = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z);
                pos.y += 80;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                _phase++;
            }
        }
        else if (_phase == 3)
        {

            if (clicked)
            {
                _arrowSprite.GetComponent<UISprite>().enabled = false;
                clicked = false;
                _dialog.Hide();
            }

            // This step waits for Category3 rather than Category2.
            GameObject go = GameObject.Find("Category3");

            if (go != null)
            {

                go.GetComponent<UIButtonOffset>().enabled = false;
                _phase++;
            }

        }
        else if (_phase == 4)
        {

            GameObject go = GameObject.Find("Category3");

            if (go != null)
            {
                go.GetComponent<UIButtonOffset>().enabled = true;
                HighLightUI(go);

                Vector3 pos = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                pos.y += 130;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                go.GetComponent<UIButtonOffset>().enabled = true;
                _phase++;
            }
        }
        else if (_phase == 5)
        {
            BuildButtonNGUI[] go = FindObjectsOfType<BuildButtonNGUI>();

            if (go.Length == 0)
                return;

            for (int i = 0; i < go.Length; ++i)
            {
                if (go[i]._ID == 1001)     //대장간
                {
                    //탭 활성화 시키기
                    Destroy(_targetUI.gameObject);
                    go[i].GetComponent<UIButtonOffset>().enabled = false;
                    HighLightUI(go[i].gameObject);
                    _phase++;
                    break;
                }

            }

        }
        else if (_phase == 6)
        {
            _targetUI.GetComponent<UIButtonOffset>().enabled = true;
            Vector3 pos = new Vector3(_targetUI.transform.localPosition.x, _targetUI.transform.localPosition.y, _targetUI.transform.localPosition.z);
            pos.x += 120;
            pos.y += 10;
            _arrowSprite.GetComponent<TweenPosition>().from = pos;
            pos.y += 15;
            _arrowSprite.GetComponent<TweenPosition>().to = pos;
            _arrowSprite.GetComponent<UISprite>().enabled = true;

            _phase++;
        }
        else if (_phase == 7)
        {
            GameObject go = GameObject.Find("ConfirmButton(Clone)");
            if (go != null)
            {
                UIEventListener.Get(go).onClick += clickevent;

                Destroy(_targetUI.gameObject);
                _targetUI = null;
                _targetPanel = null;

                HighLightUI(go);

                Vector3 pos = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                pos.y += 5;
                pos.x += 50;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;

                _phase++;
                Debug.Log("found");
            }
		}
        else if (_phase == 8)
        {
            if (clicked)
            {
                clicked = false;
                Destroy(_targetUI.gameObject);
                _arrowSprite.GetComponent<UISprite>().enabled = false;
                _targetPanel = null;
                LimitedSingleton<BasicUI>.Instance.BlockInput(true);
                NGUITools.SetActive(_disablePanel.gameObject, false);
            }

            //건설 하기 검사
            List<Structure> ls = new List<Structure>();
            // Construction watch on structure type 10, the type step index 5 later selects.
            ls = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(10);
            for (int i = 0; i < ls.Count; ++i)
            {
                if (ls[i].IsUpgrading == true)
                {
                    _phase++;
                    break;
                }
            }
        }
        else if (_phase == 9)
        {
            //건설 끝나면 다시 진행
            List<Structure> ls = new List<Structure>();
            ls = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(10);
            for (int i = 0; i < ls.Count; ++i)
            {
                if (ls[i].IsUpgrading == false)
                {
                    Debug.Log("step5 End");
                    _TutorialStep++;
                    _phase = 0;
                    NetworkModule.OutPacket outPacket2 = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_SaveTutorial);
                    outPacket2.Encode1((byte)_TutorialStep);
                    MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket2);
                    Debug.Log("Step5 end");
                    break;

                }
            }
        }

    }

    /// <summary>
    /// Step index 5. It blocks input, shows row 701 and waits for a tap. It then selects the first
    /// type-10 building, moves the camera to it and points at the recruit button. When the hero
    /// container appears it switches to row 702, and after 703 it points at the container and waits
    /// for the hero window. There is no branch after phase 7; CloseWindow completes the step when
    /// that window's ConfirmBtn is pressed.
    /// </summary>
    void UpdateStep6()
    {
        CSVData dialogcsv = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");

        if (_phase == 0)
        {

            // Input is blocked and _phase advanced before the text lookup, so a missing row 701
            // leaves the dialogue unset but the flow still moves on to wait for a tap in phase 1.
            LimitedSingleton<BasicUI>.Instance.BlockInput(true);
            _phase++;
            NGUITools.SetActive(_disablePanel.gameObject, true);
            _dialog.SetMaidTexture(false, true);
            _dialog.ShowDialog(true);
            _textID = 701;
            string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");

            if (string.IsNullOrEmpty(text))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep6 1, dataid:" + _textID + ", key column:Subject_ID");
                return;
            }

            _dialog.SetDialog(false, text);
            _dialog._isActiveText = false;
            _nextClick = false;
            
        }
        else if (_phase == 1 && _nextClick)
        {
            _nextClick = false;
            _phase++;
           
        }
        else if (_phase == 2)
        {
            // Phase 2 needs at least one type-10 structure and its BuildingObject; until both
            // exist it returns and retries next frame.
            List<Structure> ls = new List<Structure>();
            ls = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(10);

            if (ls.Count == 0)
                return;

            BuildingObject obj = ClassSingleton<BuildingManger>.Instance.FindBuildingObject(ls[0].FixedData.Srl);
            if (obj == null) return;
            GameObject buildController = GameObject.Find("BuildController");
            obj.Select();
            if (buildController != null)
            {
                Vector3 p = obj.transform.position;
                Vector3 cameraForwardDir = Camera.main.transform.forward;
                // The camera is placed 33 units back along its current viewing direction from the
                // building. With forward (0, -0.7, 0.7) and the building at (10, 0, 10), p = (10,
                // 0, 10) + (0, 23.1, -23.1) = (10, 23.1, -13.1).
                p += cameraForwardDir * 33f * -1f;
                buildController.GetComponent<BuildControl>().mainCamera.transform.position = p;

                buildController.GetComponent<BuildControl>().pushObjectBackinFrustom(buildController.GetComponent<BuildControl>().mainCamera.transform, true);
                // Recording the building as IndicatorObject is what lets CloseWindow and
                // ConfirmSkip deselect it later.
                buildController.GetComponent<BuildControl>().IndicatorObject = obj.gameObject;

                _phase++;
            }
        }
        else if (_phase == 3)
        {
            // The recruit button's arrow bobs from 300 to 315 units above it.
            GameObject go = GameObject.Find("RecruitButton(Clone)");
            if (go != null)
            {
                HighLightUI(go);
                Vector3 pos = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                pos.y += 300;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                _phase++;
            }
        }
        else if (_phase == 4)
        {
            // Phase 4 waits for EmployDefaultHeroContainer to be active. It then hides the arrow,
            // shows row 702 with a different maid texture, shifts the dialogue box, and
            // deactivates the lifted recruit button while clearing the lift fields.
            GameObject obj = GameObject.Find("EmployDefaultHeroContainer");
            if (obj != null)
            {

                _arrowSprite.GetComponent<UISprite>().enabled = false;

                _dialog.SetMaidTexture(true, false);
                _textID = 702;
                string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");

                if (string.IsNullOrEmpty(text))
                {
                    Debug.LogError("TerritoryTutorial.UpdateStep6 2, dataid:" + _textID + ", key column:Subject_ID");
                    // A missing row 702 returns before _phase changes, so the search and the
                    // lookup repeat each frame.
                    return;
                }

                _dialog.SetDialog(true, text);
                _dialog.ShowDialog(true);
                _nextClick = false;

                Vector3 diapos = this._dialogueSprite.gameObject.transform.localPosition;
                diapos.x -= 60;
                diapos.y -= 20;
                this._dialogueSprite.gameObject.transform.localPosition = diapos;
                

                NGUITools.SetActive(_targetUI.gameObject, false);
                _targetUI = null;
                _targetPanel = null;
                _phase++;
            }
        }
        else if (_phase == 5 && _textID >= 703)
        {
            // Phase 5 waits for one advance past 702, then clears _isActiveText so further taps
            // stop advancing rows.
            _nextClick = false;
            _dialog._isActiveText = false;
            _phase++;
        	
           
        }
        else if (_phase == 6)
        {
            GameObject obj = GameObject.Find("EmployDefaultHeroContainer");
            if (obj == null)
                return;

            // Clearing the fields before HighLightUI means the already deactivated recruit button
            // is not returned to its parent.
            _targetUI = null;
            _targetPanel = null;

            HighLightUI(obj);

            Vector3 pos = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z);
            pos.y += 100;
            _arrowSprite.GetComponent<TweenPosition>().from = pos;
            pos.y += 15;
            _arrowSprite.GetComponent<TweenPosition>().to = pos;
            _arrowSprite.GetComponent<UISprite>().enabled = true;
            // The click listener goes on the container through _targetUI, which HighLightUI has
            // just set to the container's UIRect.
            UIEventListener.Get(_targetUI.gameObject).onClick += clickevent;

            _phase++;
        }
        else if (_phase == 7)
        {
            if (clicked)
            {
                clicked = false;
                _arrowSprite.GetComponent<UISprite>().enabled = false;
            }
			


			// Phase 7 waits for the hero window clone. It sets that window's panel depth to 8,
			// attaches CloseWindow to its ConfirmBtn, destroys the lifted container and removes
			// the dialogue and the dimmer. Moving to phase 8 leaves UpdateStep6 with nothing to do
			// until CloseWindow advances the step.
			GameObject go = GameObject.Find("GetHeroWindow(Clone)");
            if (go != null)
            {
                go.GetComponent<UIPanel>().depth = 8;

				GameObject confirm = GameObject.Find ("ConfirmBtn");
				if (confirm != null) {
					UIEventListener.Get (confirm).onClick += CloseWindow;
				}
				
                Destroy(_targetUI.gameObject);
                _dialog.Hide();

                NGUITools.SetActive(_disablePanel.gameObject, false);
                _phase++;
            }
        }
    }

    /// <summary>
    /// Step index 6: row 801 and one tap, BuildButton with its click observed, the Category4 tab,
    /// build entry _ID 2601, and the confirm button. A construction watch on structure type 26 then
    /// unblocks input and saves index 7 when construction ends.
    /// </summary>
    void UpdateStep7()
    {
        CSVData dialogcsv = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");

        if (_phase == 0)
        {
            NGUITools.SetActive(_disablePanel.gameObject, true);
            _dialog.SetMaidTexture(true, true);
            _dialog.ShowDialog(true);
            _textID = 801;
            string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");

            if (string.IsNullOrEmpty(text))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep7 2, dataid:" + _textID + ", key column:Subject_ID");
                return;
            }

            _dialog.SetDialog(true, text);
            _dialog._isActiveText = false;
            _nextClick = false;
            _phase++;
        }
        else if (_phase == 1 && _nextClick)
        {
            _nextClick = false;
            _phase++;
        }
        else if (_phase == 2)
        {
            GameObject obj = GameObject.Find("BuildButton");

            if (obj != null)
            {
                UIEventListener.Get(obj).onClick += clickevent;
                HighLightUI(obj);

                // The arrow sits 70 to 85 units above BuildButton here, lower than the 80 to 95
                // used by the earlier build steps.
                Vector3 pos = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z);
                pos.y += 70;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                _phase++;
            }
        }
        else if (_phase == 3)
        {

            if (clicked)
            {
                _arrowSprite.GetComponent<UISprite>().enabled = false;
                clicked = false;
                _dialog.Hide();

            }

            GameObject go = GameObject.Find("Category4");

            if (go != null)
            {

                go.GetComponent<UIButtonOffset>().enabled = false;
                _phase++;
            }

        }
        else if (_phase == 4)
        {

            GameObject go = GameObject.Find("Category4");

            if (go != null)
            {
                go.GetComponent<UIButtonOffset>().enabled = true;
                HighLightUI(go);

                Vector3 pos = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                pos.y += 130;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                go.GetComponent<UIButtonOffset>().enabled = true;
                _phase++;
            }
        }
        else if (_phase == 5)
        {
			BuildButtonNGUI[] go = FindObjectsOfType<BuildButtonNGUI>();

            if (go.Length == 0)
                return;

            for (int i = 0; i < go.Length; ++i)
            {
                if (go[i]._ID == 2601)     //건물복구
                {
                    //탭 활성화 시키기
                    Destroy(_targetUI.gameObject);
                    _targetUI = null;
                    _targetPanel = null;
                    go[i].GetComponent<UIButtonOffset>().enabled = false;
                    HighLightUI(go[i].gameObject);
                    _phase++;
                    break;
                }

            }

        }
        else if (_phase == 6)
        {
            _targetUI.GetComponent<UIButtonOffset>().enabled = true;
            Vector3 pos = new Vector3(_targetUI.transform.localPosition.x, _targetUI.transform.localPosition.y, _targetUI.transform.localPosition.z);
            pos.x += 120;
            pos.y += 10;
            _arrowSprite.GetComponent<TweenPosition>().from = pos;
            pos.y += 15;
            _arrowSprite.GetComponent<TweenPosition>().to = pos;
            _arrowSprite.GetComponent<UISprite>().enabled = true;

            _phase++;
        }
        else if (_phase == 7)
        {
            GameObject go = GameObject.Find("ConfirmButton(Clone)");
            if (go != null)
            {
                UIEventListener.Get(go).onClick += clickevent;

                Destroy(_targetUI.gameObject);
                _targetUI = null;
                _targetPanel = null;
                HighLightUI(go);

                Vector3 pos = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                // Here the confirm arrow starts 30 units below the button and bobs up to 15 below,
                // instead of 5 to 20 above.
                pos.y -= 30;
                pos.x += 50;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                _phase++;
            }
        }
        else if (_phase == 8)
        {
            if (clicked)
            {

                clicked = false;
                Destroy(_targetUI.gameObject);
                _arrowSprite.GetComponent<UISprite>().enabled = false;
                _targetPanel = null;
                _targetUI = null;
                LimitedSingleton<BasicUI>.Instance.BlockInput(true);
				NGUITools.SetActive(_disablePanel.gameObject, false);
            }

            List<Structure> ls = new List<Structure>();
            // Construction watch on structure type 26.
            ls = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(26);
            for (int i = 0; i < ls.Count; ++i)
            {
                if (ls[i].IsUpgrading == true)
                {
                    _phase++;
                    break;
                }
            }
        }
        else if (_phase == 9)
        {
            //건설 끝나면 다시 진행
            List<Structure> ls = new List<Structure>();
            ls = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(26);
            for (int i = 0; i < ls.Count; ++i)
            {
                if (ls[i].IsUpgrading == false)
                {
					// Input blocked at the confirm click is released here, together with the
					// dimmer, before the index is saved.
					LimitedSingleton<BasicUI>.Instance.BlockInput(false);
					NGUITools.SetActive(_disablePanel.gameObject, false);
					_TutorialStep++;
                    _phase = 0;
                    NetworkModule.OutPacket outPacket2 = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_SaveTutorial);
                    outPacket2.Encode1((byte)_TutorialStep);
                    MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket2);
					Debug.Log("Step7 end");
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Step index 7, the deck-edit walkthrough. It opens the deck editor and points at the first
    /// empty deck slot, then the knight category and the hero drawing. It then goes through
    /// HeroSlot 1, HeroInfoBtn, ItemSlotBtn 2 and EquipItemSlot 1, and leaves through BackBtn
    /// twice. From the deck slot on, clicks come through EventDelegate and ClickEventFunc
    /// (_clicked), and each consumed click removes the delegate from the lifted control's UIButton.
    /// </summary>
    void UpdateStep8()
    {
        CSVData dialogcsv = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");
        if (_phase == 0)
        {
            _arrowSprite.GetComponent<UISprite>().enabled = false;
            NGUITools.SetActive(_disablePanel.gameObject, true);
            _dialog.SetMaidTexture(false, true);

            _dialog.ShowDialog(true);

            _textID = 901;
            string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");

            if (string.IsNullOrEmpty(text))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep8 1, dataid:" + _textID + ", key column:Subject_ID");
                return;
            }

            _dialog.SetDialog(false, text);
            _dialog._isActiveText = false;
            _nextClick = false;
            _phase++;
        }
        else if (_phase == 1)
        {
            if (_nextClick)
            {
                _nextClick = false;
                _phase++;
            }
        }
        else if (_phase == 2)
        {
            GameObject obj = GameObject.Find("DeckEditButton");
            if (obj != null)
            {
                UIEventListener.Get(obj).onClick += clickevent;
                HighLightUI(obj);

                Vector3 pos = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z);
                pos.y += 50;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                _phase++;
            }
            
        }
        else if (_phase == 3)
        {
            // Phase 3 advances only once the UIManager's current window carries a DeckEditWindow.
            // It returns DeckEditButton to its parent itself, subtracting _disablePanel.depth from
            // its depth, and then shows row 902.
            UIWindowBase uiWb = LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow();
            if (uiWb != null && uiWb.GetComponent<DeckEditWindow>() != null)
            {
                _arrowSprite.GetComponent<UISprite>().enabled = false;
                if (this._targetUI != null && this._targetPanel != null)
                {
                    this._targetUI.transform.parent = this._targetPanel;
                    NGUITools.MarkParentAsChanged(this._targetUI.gameObject);

                    if (_targetUI.GetComponent<UIWidget>() != null)
                        this._targetUI.GetComponent<UIWidget>().depth -= this._disablePanel.depth;
                    else
                        this._targetUI.GetComponent<UIPanel>().depth -= this._disablePanel.depth;

                    this._targetUI = null;
                    this._targetPanel = null;
                }


                _dialog.SetMaidTexture(false, true);
                _textID = 902;
                string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");
                if (string.IsNullOrEmpty(text))
                {
                    Debug.LogError("DeckEditTutorial.UpdateSetHero 1, dataid:" + _textID + ", key column:Subject_ID");
                    return;
                }
                _dialog.SetDialog(false, text);

                _dialog.ShowDialog(true);
                NGUITools.SetActive(_disablePanel.gameObject, true);

                Debug.Log("phase0 end");
                _phase++;
            }
        }
		else if (_phase == 4 && _textID >= 903)
		{
			// Phase 4 waits for one advance to row 903 and then hides the dialog.
			_dialog.ShowDialog(false);

			_dialog.SetMaidTexture (false, true);
			_phase++;
		}
		else if (_phase == 5)
        {
            // Phase 5 finds the first empty deck slot. slot starts at 1 and gains one for each
            // non-zero id, stopping at 5. For deck [11, 22, 0, 0, 0], slot becomes 3, deck[2] is
            // 0, so HeroSlot 3 is lifted. While deck[slot - 1] is filled the phase waits.
            List<long> deck = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;

            int slot = 1;

            for (int i = 0; i < deck.Count; ++i)
            {
                if (deck[i] != 0)
                    slot++;

                // The loop stops once slot reaches 5, so deck[slot - 1] never reads past index 4.
                if (slot >= 5)
                    break;
            }

            if (deck[slot - 1] == 0)
            {
                // Slot objects are named "HeroSlot " followed by the 1-based slot number.
                string str = "HeroSlot " + slot.ToString();
                GameObject go = GameObject.Find(str);
                if (go != null)
                {
                    HighLightUI(go);
                    Vector3 pos0 = go.transform.localPosition;
                    _arrowSprite.transform.localPosition = pos0;
                    Vector3 pos = pos0;
                    pos.y += 200;
                    _arrowSprite.GetComponent<TweenPosition>().from = pos;
                    pos.y += 15;
                    _arrowSprite.GetComponent<TweenPosition>().to = pos;
                    _arrowSprite.GetComponent<UISprite>().enabled = true;

                }

                if (go == null)
                    return;
                // The arrow is first placed on the slot and then bobs from 200 to 215 units above
                // it. ClickEventFunc goes on the slot's UIButton, so the next click on the slot
                // raises _clicked.
                if (go.GetComponent<UIButton>() != null)

                    EventDelegate.Add(go.GetComponent<UIButton>().onClick, ClickEventFunc);
                Debug.Log("phase1 end");
                _phase++;
            }
        }
        else if (_phase == 6)
        {
            // Phase 6 reacts to the slot click: it removes the delegate, looks for the
            // HeroInventoryCategory whose HeroClass is JC_KNIGHT, and lifts it with the arrow 50
            // to 65 units above. Without a click, or when the category is missing, the second
            // block runs the same search while _nextStep is false and puts the arrow 150 to 165
            // units above.
            if (_clicked == true)
            {
                _clicked = false;
                EventDelegate.Remove(_targetUI.GetComponent<UIButton>().onClick, ClickEventFunc);

                //키랑 워리어 중에 누른다.
                GameObject go = null;
                HeroInventoryCategory[] ca = FindObjectsOfType<HeroInventoryCategory>();

                // When no category is active the loop below finds nothing, go stays null, and the
                // phase stays where it is this frame.
                if (ca == null)
                {
                    _nextStep = false;
                    return;
                }

                for (int i = 0; i < ca.Length; ++i)
                {
                    if (ca[i].HeroClass == Constant.JOB_CLASS.JC_KNIGHT)
                    {

                        go = ca[i].gameObject;
                        break;
                    }
                }

                if (go != null)
                {
                    HighLightUI(go);

                    if (go.GetComponent<UIButton>() != null)
                       
                        EventDelegate.Add(go.GetComponent<UIButton>().onClick, ClickEventFunc);
                    Vector3 pos = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                    pos.y += 50;
                    _arrowSprite.GetComponent<TweenPosition>().from = pos;
                    pos.y += 15;
                    _arrowSprite.GetComponent<TweenPosition>().to = pos;
                    _arrowSprite.GetComponent<UISprite>().enabled = true;

                    _phase++;
                    Debug.Log("phase6 end");
                    return;
                }
            }

            if (_nextStep == false)
            {
                GameObject go = null;
                HeroInventoryCategory[] ca = FindObjectsOfType<HeroInventoryCategory>();

                if (ca == null)
                {

                    _nextStep = false;
                    return;
                }

                for (int i = 0; i < ca.Length; ++i)
                {
                   
                    if (ca[i].HeroClass == Constant.JOB_CLASS.JC_KNIGHT)
                    {
                        go = ca[i].gameObject;
                        break;
                    }
                }
                if (go != null)
                {
                    HighLightUI(go);

                    if (go.GetComponent<UIButton>() != null)

                        EventDelegate.Add(go.GetComponent<UIButton>().onClick, ClickEventFunc);
                    Vector3 pos = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                    pos.y += 150;
                    _arrowSprite.GetComponent<TweenPosition>().from = pos;
                    pos.y += 15;
                    _arrowSprite.GetComponent<TweenPosition>().to = pos;
                    _arrowSprite.GetComponent<UISprite>().enabled = true;
					_phase++;
                    Debug.Log("phase6 end");
                }
            }
        }
        else if (_phase == 7)
        {
            // Phase 7: a pending click only removes the delegate from the lifted category and
            // returns. Otherwise the phase waits for a HeroDrawing, lifts it, points 110 to 125
            // units above it and listens for its click.
            if (_clicked == true)
            {
                _clicked = false;
                EventDelegate.Remove(_targetUI.GetComponent<UIButton>().onClick, ClickEventFunc);
                return;
            }
            if (_nextStep == false)
            {
                HeroDrawing heroDrawing = FindObjectOfType<HeroDrawing>();
                if (heroDrawing == null)
                    return;

                HighLightUI(heroDrawing.gameObject);

                if(heroDrawing.GetComponent<UIButton>() != null)

                    EventDelegate.Add(heroDrawing.GetComponent<UIButton>().onClick, ClickEventFunc);
                Vector3 pos = new Vector3(heroDrawing.transform.localPosition.x, heroDrawing.transform.localPosition.y, heroDrawing.transform.localPosition.z);
                pos.y += 110;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                _phase++;
                Debug.Log("phase7 end");
            }
        }
        else if (_phase == 8 && _clicked == true)
        {
            // Phase 8 consumes the drawing click, destroys the lifted drawing and shows the
            // dialogue again with the row at the current _textID. This object's UIPanel depth is
            // then set to 12.
            _clicked = false;

            EventDelegate.Remove(_targetUI.GetComponent<UIButton>().onClick, ClickEventFunc);

            Destroy(_targetUI.gameObject);
            _arrowSprite.GetComponent<UISprite>().enabled = false;

            _dialog.SetMaidTexture(false, true);

            string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");

            if (string.IsNullOrEmpty(text))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep2 1, dataid:" + _textID + ", key column:Subject_ID");
                return;
            }

            _dialog.SetDialog(false, text);
            _dialog.ShowDialog(true);
            GetComponent<UIPanel>().depth = 12;
            _phase++;

        }
        else if (_phase == 9 && _textID >= 904)
        {
            // Phase 9 waits for one advance to row 904 before hiding the dialog.
            _dialog.ShowDialog(false);
            _phase++;

        }
        else if (_phase == 10)
        {
            GameObject go = GameObject.Find("HeroSlot 1");
            if(go != null)
            {
                
                // The dimmer's colour becomes white at alpha 1/255 (about 0.004), so it stays in
                // place but is practically invisible from here on.
                _disablePanel.color = new Color(1, 1, 1, 1.0f / 255.0f);

                HighLightUI(go);
                // The delegate is added through _targetUI, which HighLightUI has just set to
                // HeroSlot 1.
                EventDelegate.Add(_targetUI.GetComponent<UIButton>().onClick, ClickEventFunc);
                Vector3 pos0 = go.transform.localPosition;
                _arrowSprite.transform.localPosition = pos0;
                Vector3 pos = pos0;
                pos.y += 200;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;

                _phase++;
            }
        }
        else if (_phase == 11 && _clicked == true)
        {
			EventDelegate.Remove(_targetUI.GetComponent<UIButton>().onClick, ClickEventFunc);

            _arrowSprite.GetComponent<UISprite>().enabled = false;
            _clicked = false;
            _phase++;
        }
        else if(_phase == 12)
        {
            GameObject go = GameObject.Find("HeroInfoBtn");
            if (go != null)
            {
                // NGUITools.PushBack is applied to the previously lifted slot before HighLightUI
                // returns it to its parent and lifts HeroInfoBtn.
                NGUITools.PushBack(_targetUI.gameObject);

                HighLightUI(go.gameObject);
                EventDelegate.Add(go.gameObject.GetComponent<UIButton>().onClick, ClickEventFunc);

                Vector3 pos0 = go.transform.localPosition;
                _arrowSprite.transform.localPosition = pos0;
                Vector3 pos = pos0;
                pos.y += 50;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;

                _phase++;
            }
        }
        else if (_phase == 13 && _clicked == true)
        {
            _clicked = false;
            EventDelegate.Remove(_targetUI.GetComponent<UIButton>().onClick, ClickEventFunc);

            _phase++;
            _arrowSprite.GetComponent<UISprite>().enabled = false;
            Debug.Log("phase 8 end");
        }
        else if(_phase == 14)
        {
            // Phase 14 shows the row at the current _textID (at least 904), and phase 15 waits
            // until it reaches 906.
            _dialog.SetMaidTexture(true, true);

            string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");

            if (string.IsNullOrEmpty(text))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep2 1, dataid:" + _textID + ", key column:Subject_ID");
                return;
            }

            _dialog.SetDialog(true, text);
            _dialog.ShowDialog(true);
            _phase++;
        }
        else if (_phase == 15 && _textID >= 906)
        {
            _dialog.ShowDialog(false);
            _phase++;
        }
        else if(_phase == 16)
        {
            // Phase 16 points at the second item slot button, bobbing 50 to 65 units above it.
            GameObject go = GameObject.Find("ItemSlotBtn 2");
            if (go != null)
            {
                HighLightUI(go);

                EventDelegate.Add(go.GetComponent<UIButton>().onClick, ClickEventFunc);
                Vector3 pos0 = go.transform.localPosition;
                _arrowSprite.transform.localPosition = pos0;
                Vector3 pos = pos0;
                pos.y += 50;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                _phase++;
                Debug.Log("phase 9 end");
            }
        }
        else if(_phase == 17 && _clicked == true)
        {
            _clicked = false;
            _arrowSprite.GetComponent<UISprite>().enabled = false;
            EventDelegate.Remove(_targetUI.GetComponent<UIButton>().onClick, ClickEventFunc);
            _phase++;
        }
        else if (_phase == 18)
        {
            GameObject go = GameObject.Find("EquipItemSlot 1");
            if (go != null)
            {
                HighLightUI(go);
                // BringForward raises EquipItemSlot 1 after the lift, and the dimmer depth is then
                // set again to one below the dialogue sprite, repeating HighLightUI's last
                // assignment.
                NGUITools.BringForward(go);
                _disablePanel.depth = _dialogueSprite.depth - 1;

                EventDelegate.Add(go.GetComponent<UIButton>().onClick, ClickEventFunc);
                Vector3 pos0 = go.transform.localPosition;
                _arrowSprite.transform.localPosition = pos0;
                Vector3 pos = pos0;
                pos.y += 120;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;

                _phase++;
            }
        }
        else if (_phase == 19 && _clicked == true)
        {
            _clicked = false;
            EventDelegate.Remove(_targetUI.GetComponent<UIButton>().onClick, ClickEventFunc);

            // The lifted slot is destroyed and the fields are cleared, so later HighLightUI calls
            // do not try to return it to its parent.
            Destroy(_targetUI.gameObject);

            _targetUI = null;
            _targetPanel = null;

            Debug.Log("phase 13 end");

            _dialog.SetMaidTexture(false, true);

            string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");

            if (string.IsNullOrEmpty(text))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep2 1, dataid:" + _textID + ", key column:Subject_ID");
                return;
            }

            _dialog.SetDialog(false, text);
            _dialog.ShowDialog(true);

            _arrowSprite.GetComponent<UISprite>().enabled = false;
            _phase++;
        }
        else if(_phase == 20 && _textID >= 908)
        {
            // Phase 20 runs once _textID reaches 908. The arrow is rotated -90 degrees about z and
            // bobs horizontally from 120 to 135 units right of BackBtn, 30 units below it. The
            // phase advances whether or not BackBtn was found.
            GameObject go = GameObject.Find("BackBtn");
            if(go != null)
            {
                Vector3 pos0 = go.transform.localPosition;
                Vector3 pos = new Vector3(pos0.x, go.transform.localPosition.y, go.transform.localPosition.z);
                pos.x += 120;
                pos.y -= 30;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.x += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.transform.localPosition = pos;
                _arrowSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                _dialog.Hide();
                EventDelegate.Add(go.GetComponent<UIButton>().onClick, ClickEventFunc);
                HighLightUI(go);
                go.GetComponent<UISprite>().depth += 1;
            }
            _phase++;
        }
        else if (_phase == 21 && _clicked == true)
        {
            _clicked = false;
			_arrowSprite.GetComponent<UISprite>().enabled = false;
            Destroy(_targetUI.gameObject);
            _phase++;
        }
        else if (_phase == 22)
        {
            // Phase 22 lifts BackBtn again after phase 21 destroyed the previously lifted one. The
            // fields are cleared first, and the arrow keeps the position and rotation set in phase
            // 20.
            GameObject go = GameObject.Find("BackBtn");
            if (go != null)
            {
                _targetUI = null;
                _targetPanel = null;

                EventDelegate.Add(go.GetComponent<UIButton>().onClick, ClickEventFunc);
                HighLightUI(go);
                go.GetComponent<UISprite>().depth += 1;

                _arrowSprite.GetComponent<UISprite>().enabled = true;
                _phase++;
            }
        }
        else if(_phase == 23 && _clicked == true)
        {
            _clicked = false;
            // The arrow's rotation is reset to identity before it is hidden, so later steps see it
            // unrotated.
            _arrowSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            _arrowSprite.GetComponent<UISprite>().enabled = false;
            Destroy(_targetUI.gameObject);

            _TutorialStep++;
            _phase = 0;
            NetworkModule.OutPacket outPacket2 = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_SaveTutorial);
            // Saves index 8 as the resume point.
            outPacket2.Encode1((byte)_TutorialStep);
            MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket2);
			Debug.Log("Step8 end");
        }
    }

    /// <summary>
    /// Step index 8: row 1001 and one tap, then BattleButton is lifted with its click observed and
    /// the arrow 70 to 85 units above it.
    /// </summary>
    void UpdateStep9()
    {
        CSVData dialogcsv = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");
        if (_phase == 0)
        {
			NGUITools.SetActive(_disablePanel.gameObject, true);
            _dialog.SetMaidTexture(false, true);
            _textID = 1001;
            string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");

            if (string.IsNullOrEmpty(text))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep9 1, dataid:" + _textID + ", key column:Subject_ID");
                return;
            }

            _dialog.SetDialog(false, text);

            _dialog.ShowDialog(true);
            _dialog._isActiveText = false;
            _nextClick = false;
            _phase++;
        }
        else if (_phase == 1)
        {
            if (_nextClick)
            {
                _nextClick = false;
                _phase++;
            }
        }
        else if (_phase == 2)
        {
            GameObject obj = GameObject.Find("BattleButton");
            if (obj != null)
            {

                UIEventListener.Get(obj).onClick += clickevent;
                HighLightUI(obj);
                Vector3 pos = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z);
                pos.y += 70;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
            }

        }
    }

    void UpdateStep10()
    {
        CSVData dialogcsv = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");
        if (_phase == 0)
		{
            _dialog.SetMaidTexture(true, true);

            _textID = 1010;
            string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");

            if (string.IsNullOrEmpty(text))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep10 1, dataid:" + _textID + ", key column:Subject_ID");
                return;
            }

            _dialog.SetDialog(true, text);
            _dialog.ShowDialog(true);
            NGUITools.SetActive(_disablePanel.gameObject, true);
            _phase++;
            Debug.Log("Step : " + _TutorialStep);
            return;
        }
        else if (_phase == 1 && _textID >= 1012)
        {
			_dialog.Hide();
            NGUITools.SetActive(_disablePanel.gameObject, false);
            _TutorialStep++;
            NetworkModule.OutPacket outPacket2 = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_SaveTutorial);
            outPacket2.Encode1((byte)_TutorialStep);
            MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket2);
            _phase = 0;
            return;
        }
    }

    /// <summary>
    /// Step index 10: row 1101 and one tap, BuildButton, the Category4 tab, build entry _ID 2701,
    /// the confirm button, and a construction watch on structure type 27. Row 1102 is shown next,
    /// and a final tap unblocks input and saves index 11.
    /// </summary>
    void UpdateStep11()
    {
        CSVData dialogcsv = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");
        if (_phase == 0)
        {
            _nextClick = false;
			_dialog.SetMaidTexture(true, true);

            _textID = 1101;

            string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");

            if (string.IsNullOrEmpty(text))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep11 1, dataid:" + _textID + ", key column:Subject_ID");
                return;
            }

            _dialog.SetDialog(true, text);

            _dialog.ShowDialog(true);
            NGUITools.SetActive(_disablePanel.gameObject, true);
            _dialog._isActiveText = false;
            _phase++;
            Debug.Log("Step : " + _TutorialStep);
        }
        else if (_phase == 1 && _nextClick)
        {
            _nextClick = false;
			_phase++;
        }
        else if (_phase == 2)
        {
            GameObject obj = GameObject.Find("BuildButton");

            if (obj != null)
            {
                UIEventListener.Get(obj).onClick += clickevent;
                HighLightUI(obj);

                Vector3 pos = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z);
                pos.y += 70;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                _phase++;
            }
        }
        else if (_phase == 3)
        {

            if (clicked)
            {
                _arrowSprite.GetComponent<UISprite>().enabled = false;
                clicked = false;
                _dialog.Hide();

            }

            GameObject go = GameObject.Find("Category4");

            if (go != null)
            {

                go.GetComponent<UIButtonOffset>().enabled = false;
                _phase++;
            }

        }
        else if (_phase == 4)
        {

            GameObject go = GameObject.Find("Category4");

            if (go != null)
            {
                go.GetComponent<UIButtonOffset>().enabled = true;
                HighLightUI(go);

                Vector3 pos = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                pos.y += 130;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                go.GetComponent<UIButtonOffset>().enabled = true;
                _phase++;
            }
        }
        else if (_phase == 5)
        {
			BuildButtonNGUI[] go = FindObjectsOfType<BuildButtonNGUI>();

            if (go.Length == 0)
                return;

            for (int i = 0; i < go.Length; ++i)
            {
                if (go[i]._ID == 2701)     //기술연구
                {
                    _arrowSprite.GetComponent<UISprite>().enabled = true;
                    //탭 활성화 시키기
                    Destroy(_targetUI.gameObject);
                    _targetUI = null;
                    _targetPanel = null;
                    go[i].GetComponent<UIButtonOffset>().enabled = false;
                    HighLightUI(go[i].gameObject);
                    _phase++;
                    break;
                }
            }
        }
        else if (_phase == 6)
        {
            _targetUI.GetComponent<UIButtonOffset>().enabled = true;
            Vector3 pos = new Vector3(_targetUI.transform.localPosition.x, _targetUI.transform.localPosition.y, _targetUI.transform.localPosition.z);
            pos.x += 120;
            pos.y += 10;
            _arrowSprite.GetComponent<TweenPosition>().from = pos;
            pos.y += 15;
            _arrowSprite.GetComponent<TweenPosition>().to = pos;
            _arrowSprite.GetComponent<UISprite>().enabled = true;

            _phase++;
        }
        else if (_phase == 7)
        {
            GameObject go = GameObject.Find("ConfirmButton(Clone)");
            if (go != null)
            {
                UIEventListener.Get(go).onClick += clickevent;

                Destroy(_targetUI.gameObject);
                _targetUI = null;
                _targetPanel = null;
             
                HighLightUI(go);

                Vector3 pos = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                pos.y += 5;
                pos.x += 50;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;

                _phase++;

            }

        }
        else if (_phase == 8)
        {
            if (clicked)
            {
                clicked = false;
                Destroy(_targetUI.gameObject);
                _arrowSprite.GetComponent<UISprite>().enabled = false;
                _targetPanel = null;
                _targetUI = null;
                _dialog.Hide();
                LimitedSingleton<BasicUI>.Instance.BlockInput(true);
                NGUITools.SetActive(_disablePanel.gameObject, false);
            }

            //건설 하기 검사
            List<Structure> ls = new List<Structure>();
            // Construction watch on structure type 27.
            ls = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(27);
            for (int i = 0; i < ls.Count; ++i)
            {
                if (ls[i].IsUpgrading == true)
                {
                    _phase++;
                    break;
                }
            }
        }
        else if (_phase == 9)
        {
            //건설 끝나면 다시 진행
            List<Structure> ls = new List<Structure>();
            ls = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(27);
            for (int i = 0; i < ls.Count; ++i)
            {
                if (ls[i].IsUpgrading == false)
                {
                    // When construction ends, row 1102 is shown with the dimmer back on and the
                    // phase moves to 10, which waits for a tap.
                    _dialog.SetMaidTexture(true, true);

                    _textID = 1102;
                    string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");

                    if (string.IsNullOrEmpty(text))
                    {
                        Debug.LogError("TerritoryTutorial.UpdateStep11 2, dataid:" + _textID + ", key column:Subject_ID");
                        return;
                    }

                    _dialog.SetDialog(true, text);
                    _dialog.ShowDialog(true);
                    NGUITools.SetActive(_disablePanel.gameObject, true);
                    _phase++;
                    break;

                }
            }
        }
        else if (_phase == 11 && _textID >= 1103)
        {
            _dialog._isActiveText = false;
            _nextClick = false;
            _phase++;
        }
        else if (_phase == 10 && _nextClick)
        {
            _nextClick = false;
            _phase = 0;
            _TutorialStep++;
            LimitedSingleton<BasicUI>.Instance.BlockInput(false);
            NGUITools.SetActive(_disablePanel.gameObject, false);
			NetworkModule.OutPacket outPacket2 = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_SaveTutorial);
            outPacket2.Encode1((byte)_TutorialStep);
            MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket2);
        }
    }

    /// <summary>
    /// Step index 11, the last one. Row 1201 and one tap, BuildButton, the Category5 tab, build
    /// entry _ID 401, the confirm button, and a construction watch on structure type 4. Then row
    /// 1202, a tap that shows rows 1203 and 1204 together, and a final tap that saves index 12 and
    /// destroys the tutorial object.
    /// </summary>
    void UpdateStep12()
    {
        CSVData dialogcsv = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");
        if (_phase == 0)
        {
            _nextClick = false;
            _dialog.SetMaidTexture(true, true);

            _textID = 1201;

            string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");

            if (string.IsNullOrEmpty(text))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep12 1, dataid:" + _textID + ", key column:Subject_ID");
                return;
            }

            _dialog.SetDialog(true, text);

            _dialog.ShowDialog(true);
            _dialog._isActiveText = false;
            NGUITools.SetActive(_disablePanel.gameObject, true);
            _phase++;
            Debug.Log("Step : " + _TutorialStep);
        }
        else if (_phase == 1 && _nextClick)
        {
            _nextClick = false;
			_phase++;
        }
        else if (_phase == 2)
        {
            GameObject obj = GameObject.Find("BuildButton");

            if (obj != null)
            {
                UIEventListener.Get(obj).onClick += clickevent;
                HighLightUI(obj);

                Vector3 pos = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z);
                pos.y += 70;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                _phase++;
            }

        }
        else if (_phase == 3)
        {



            if (clicked)
            {
                _arrowSprite.GetComponent<UISprite>().enabled = false;
                clicked = false;
                _dialog.Hide();

            }

            GameObject go = GameObject.Find("Category5");

            if (go != null)
            {

                go.GetComponent<UIButtonOffset>().enabled = false;
                _phase++;
            }

        }
        else if (_phase == 4)
        {

            GameObject go = GameObject.Find("Category5");

            if (go != null)
            {
                go.GetComponent<UIButtonOffset>().enabled = true;
                HighLightUI(go);

                Vector3 pos = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                pos.y += 130;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                go.GetComponent<UIButtonOffset>().enabled = true;
                _phase++;
            }

        }
        else if (_phase == 5)
        {
			BuildButtonNGUI[] go = FindObjectsOfType<BuildButtonNGUI>();

            if (go.Length == 0)
                return;

            for (int i = 0; i < go.Length; ++i)
            {
                if (go[i]._ID == 401)     //석궁기계
                {
                    _arrowSprite.GetComponent<UISprite>().enabled = true;

                    //탭 활성화 시키기
                    Destroy(_targetUI.gameObject);
                    _targetUI = null;
                    _targetPanel = null;
                    go[i].GetComponent<UIButtonOffset>().enabled = false;
                    HighLightUI(go[i].gameObject);
                    _phase++;
                    break;
                }

            }

        }
        else if (_phase == 6)
        {
            _targetUI.GetComponent<UIButtonOffset>().enabled = true;
            Vector3 pos = new Vector3(_targetUI.transform.localPosition.x, _targetUI.transform.localPosition.y, _targetUI.transform.localPosition.z);
            pos.x += 120;
            pos.y += 10;
            _arrowSprite.GetComponent<TweenPosition>().from = pos;
            pos.y += 15;
            _arrowSprite.GetComponent<TweenPosition>().to = pos;
            _arrowSprite.GetComponent<UISprite>().enabled = true;

            _phase++;
        }
        else if (_phase == 7)
        {
            GameObject go = GameObject.Find("ConfirmButton(Clone)");
            if (go != null)
            {
                UIEventListener.Get(go).onClick += clickevent;

                Destroy(_targetUI.gameObject);
                _targetUI = null;
                _targetPanel = null;
              
                HighLightUI(go);

                Vector3 pos = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                pos.y += 5;
                pos.x += 50;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;

                _phase++;

            }

        }
        else if (_phase == 8)
        {
            if (clicked)
            {
                clicked = false;
                Destroy(_targetUI.gameObject);
                _arrowSprite.GetComponent<UISprite>().enabled = false;
                _targetPanel = null;
                _targetUI = null;
                _dialog.Hide();
                LimitedSingleton<BasicUI>.Instance.BlockInput(true);
                NGUITools.SetActive(_disablePanel.gameObject, false);
            }

            List<Structure> ls = new List<Structure>();
            // Construction watch on structure type 4.
            ls = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(4);
            for (int i = 0; i < ls.Count; ++i)
            {
                if (ls[i].IsUpgrading == true)
                {
                    _phase++;
                    break;
                }
            }
        }
        else if (_phase == 9)
        {
			List<Structure> ls = new List<Structure>();
            ls = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(4);
            for (int i = 0; i < ls.Count; ++i)
            {
                if (ls[i].IsUpgrading == false)
                {
                    // Input and the dimmer are released as soon as construction ends; phase 10
                    // turns the dimmer back on for the closing dialogue.
                    LimitedSingleton<BasicUI>.Instance.BlockInput(false);
                    NGUITools.SetActive(_disablePanel.gameObject, false);
                    _phase++;
                    break;
                }
            }
        }
        else if (_phase == 10)
        {
			_dialog.SetMaidTexture(true, true);
            _textID = 1202;
            string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");

            if (string.IsNullOrEmpty(text))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep12 2, dataid:" + _textID + ", key column:Subject_ID");
                return;
            }

            _dialog.SetDialog(true, text);
            _dialog.ShowDialog(true);
            _dialog._isActiveText = false;
            _nextClick = false;
            NGUITools.SetActive(_disablePanel.gameObject, true);
            _phase++;
        }
        else if (_phase == 11 && _nextClick)
        {
            _nextClick = false;
			string text = Util.GetTextFromCSV(dialogcsv, 1203, "Subject_ID");

            if (string.IsNullOrEmpty(text))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep12 3, dataid:1203, key column:Subject_ID");
                return;
            }

            string text2 = Util.GetTextFromCSV(dialogcsv, 1204, "Subject_ID");

            if (string.IsNullOrEmpty(text2))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep12 4, dataid:1204, key column:Subject_ID");
                return;
            }


            // The two rows are joined with a comma and a space, so texts "A" and "B" become "A,
            // B".
            string text3 = text + ", " + text2;

            _dialog.SetDialog(true, text3);
            _phase++;
        }
        else if (_phase == 12 && _nextClick)
        {
            _nextClick = false;
            _phase = 0;
            _TutorialStep++;
			_dialog.Hide();
            NGUITools.SetActive(_disablePanel.gameObject, false);

            NetworkModule.OutPacket outPacket2 = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_SaveTutorial);
            // The saved value is 12, MaxTutorialTtep, so Start destroys the object on later loads
            // that report that grade; the Destroy below removes it for the current session.
            outPacket2.Encode1((byte)_TutorialStep);
            MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket2);
            Debug.Log("Step13 end");
            Destroy(gameObject);
        }
    }

    void UpdateStep13()
    {
        CSVData dialogcsv = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");
        if(_phase == 0)
        {
            List<Hero> heroList = ClassSingleton<HeroManager>.Instance.HeroList;
            List<long> deck = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;
            List<ProduceSoldierListData> listData = new List<ProduceSoldierListData>();

            //다른 덱 빼기.
            for (int i = 0; i < deck.Count; ++i)
            {
                Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(deck[i]);
                if (hero == null)
                {
                    continue;
                }
                if(hero.Soldier.LiquidData.CurrentCount != hero.Soldier.LiquidData.MaxCount)
                {
                    ProduceSoldierListData newData = new ProduceSoldierListData();
                    newData.HeroSrl = deck[i];
                    listData.Add(newData);
                }
                heroList.Remove(heroList.Find(obj => obj.FixedData.Srl == deck[i]));
            }

            //미리 보충해 놓은 병사들 빼기
            List<Hero> results = heroList.FindAll(obj => obj.Soldier.LiquidData.CurrentCount == obj.Soldier.LiquidData.MaxCount);

            for (int i = 0; i < results.Count; ++i)
            {
                heroList.Remove(results[i]);
            }
            //나머지 영웅들의 병사 보충.
            heroList.Sort((a, b) => a.FixedData.Srl.CompareTo(b.FixedData.Srl));
            for (int i = 0; i < heroList.Count; ++i)
            {
                ProduceSoldierListData newData = new ProduceSoldierListData();
                newData.HeroSrl = heroList[i].FixedData.Srl;
                listData.Add(newData);
            }

            if (listData.Count > 0)
            {
                for (int i = 0; i < listData.Count; ++i)
                {
                    if (CanRefillSoldier(listData[i]))
                    {
                        _phase++;
                        break;
                    }
                }
                if(_phase == 0)
                {
                    _ActiveTutorial = false;
                }
            }
            else
            {
                _ActiveTutorial = false;
            }
        }
        else if (_phase == 1)
        {
            _nextClick = false;
            _dialog.SetMaidTexture(true, true);
            _textID = 1201;

            string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");

            if (string.IsNullOrEmpty(text))
            {
                Debug.LogError("TerritoryTutorial.UpdateStep13 1, dataid:" + _textID + ", key column:Subject_ID");
                return;
            }

            _dialog.SetDialog(true, text);

            _dialog.ShowDialog(true);
            _dialog._isActiveText = false;
            NGUITools.SetActive(_disablePanel.gameObject, true);
            _phase++;
            Debug.Log("Step : " + _TutorialStep);
            return;
        }
        else if (_phase == 2)
        {
            if (_nextClick)
            {
                _nextClick = false;
                _phase++;
            }
        }
        else if (_phase == 3)
        {
            List<Structure> ls = new List<Structure>();
            ls = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(27);

            if (ls.Count == 0)
                return;

            BuildingObject obj = ClassSingleton<BuildingManger>.Instance.FindBuildingObject(ls[0].FixedData.Srl);
            if (obj == null) return;
            GameObject buildController = GameObject.Find("BuildController");
            obj.Select();
            if (buildController != null)
            {
                Vector3 p = obj.transform.position;
                Vector3 cameraForwardDir = Camera.main.transform.forward;
                p += cameraForwardDir * 33f * -1f;
                buildController.GetComponent<BuildControl>().mainCamera.transform.position = p;

                buildController.GetComponent<BuildControl>().pushObjectBackinFrustom(buildController.GetComponent<BuildControl>().mainCamera.transform, true);
                buildController.GetComponent<BuildControl>().IndicatorObject = obj.gameObject;

                _phase++;
            }
        }
        else if (_phase == 4)
        {
            GameObject go = GameObject.Find("RecruitSoldierButton(Clone)");


            if (go != null)
            {
                HighLightUI(go);
                UIEventListener.Get(go).onClick += clickevent;
                Vector3 pos = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, go.transform.localPosition.z);
                pos.y += 250;
                _arrowSprite.GetComponent<TweenPosition>().from = pos;
                pos.y += 15;
                _arrowSprite.GetComponent<TweenPosition>().to = pos;
                _arrowSprite.GetComponent<UISprite>().enabled = true;
                _phase++;
            }
        }
        else if (_phase == 5)
        {
            if (clicked)
            {
                _dialog.Hide();
                _arrowSprite.GetComponent<UISprite>().enabled = false;
                _phase++;
            }
        }
        else if (_phase == 6)
        {
            GameObject obj = GameObject.Find("TrainingSoldierWindow(Clone)");

            if (obj != null)
            {
                Destroy(_targetUI.gameObject);
                _targetUI = null;
                _targetPanel = null;

                _dialog.SetMaidTexture(true, true);

                _textID = 1202;
                string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");

                if (string.IsNullOrEmpty(text))
                {
                    Debug.LogError("TerritoryTutorial.UpdateStep13 2, dataid:" + _textID + ", key column:Subject_ID");
                    return;
                }

                _dialog.SetDialog(true, text);

                _dialog.ShowDialog(true);
                _dialog._isActiveText = false;
                _nextClick = false;
                
                _phase++;
            }
            return;
        }
        else if (_phase == 7)
        {
            if (_nextClick)
            {
                _nextClick = false;
                _phase++;
            }
        }
        else if (_phase == 8)
        {
            Destroy(gameObject);
            Debug.Log("phase : 7");
        }
    }

    bool CanRefillSoldier(ProduceSoldierListData data)
    {
        Hero hero = ClassSingleton<HeroManager>.Instance.GetHero(data.HeroSrl);
        CSVData dataTable = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
        Constant.RESOURCE_TYPE ResType = (Constant.RESOURCE_TYPE)dataTable.GetIntValue(hero.Soldier.FixedData.ID, "PRICE_TYPE");

        int price = ClassSingleton<RankManager>.Instance.CalculateRankValue(hero.Soldier.Status.HP, hero.Soldier.Status.ATK, hero.Soldier.Status.DEF, hero.Soldier.Status.DEX, hero.Soldier.FixedData.MoveSpeed,
                hero.Soldier.FixedData.AtRange, hero.Soldier.FixedData.ResImpact, hero.Soldier.FixedData.ResHoly, hero.Soldier.FixedData.ResFire, hero.Soldier.FixedData.ResIce, hero.Soldier.FixedData.ResLightning);
        switch (ResType)
        {
            case Constant.RESOURCE_TYPE.RT_FOOD:
                if (price > ClassSingleton<LordManager>.Instance.Food)
                    return false;
                break;

            case Constant.RESOURCE_TYPE.RT_MANASTONE:
                if (price > ClassSingleton<LordManager>.Instance.ManaStone)
                    return false;
                break;
        }

        List<Structure> ls = new List<Structure>();
        ls = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(27);

        for(int i=0;i<ls.Count;++i)
        {
           ClassSingleton<ProduceBuildingWindowManager>.Instance.SetBuildingInfoList(ls[i].FixedData.Srl);
        }

        return true;
    }

    /// <summary>
    /// UIEventListener callback attached by many phases. It ignores which object was clicked, so
    /// every attached control raises the same flag.
    /// </summary>
    public void clickevent(GameObject go)
    {
        clicked = true;
    }

	/// <summary>
	/// Attached to the hero window's ConfirmBtn in step index 5. At that index it completes the
	/// step: it hides the dimmer and the arrow, resets _phase, saves index 6, and deselects and
	/// forgets the building selected by the camera move. The UIManager's current window is closed
	/// in every case.
	/// </summary>
	private void CloseWindow(GameObject go)
	{
        if (_TutorialStep == 5)
        {
			NGUITools.SetActive(_disablePanel.gameObject, false);
            _phase = 0;
            _TutorialStep++;
            _arrowSprite.GetComponent<UISprite>().enabled = false;

            NetworkModule.OutPacket outPacket2 = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_SaveTutorial);
            outPacket2.Encode1((byte)_TutorialStep);
            MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket2);

            GameObject buildController = GameObject.Find("BuildController");
            if(buildController != null && buildController.GetComponent<BuildControl>().IndicatorObject != null)
            {
                buildController.GetComponent<BuildControl>().IndicatorObject.GetComponent<BuildingObject>().Deselect();
                buildController.GetComponent<BuildControl>().IndicatorObject = null;
            }


        }
		LimitedSingleton<UIManager>.Instance.CloseWindow();

        

    }

    /// <summary>
    /// Handles a dialogue tap and always raises _nextClick. Only while the dialog reports
    /// _isActiveText does it move _textID to the next row and write that row's text to the label.
    /// If the next row's Subject_ID reads -1, it returns after the increment, so _textID still
    /// counts the tap although the label does not change.
    /// </summary>
    public void SetNextText()
    {
        _nextClick = true;

        if (_dialog._isActiveText == true)
        {
            _textID++;
            CSVData dialogcsv = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");

            if (dialogcsv.GetLongValue(_textID, "Subject_ID") == -1)
            {
                return;
            }

            string text = Util.GetTextFromCSV(dialogcsv, _textID, "Subject_ID");
            if (string.IsNullOrEmpty(text))
            {
                Debug.Log("TerritoryTutorial.SetNextText 1, dataid:" + _textID + ", key column:Subject_ID");
                return;
            }
            _dialogueText.text = text;
        }
    }
    /// <summary>
    /// Enables or disables this object's UIPanel, which hides or shows what NGUI draws through it;
    /// Update keeps running either way.
    /// </summary>
    public void HideTutorial(bool value)
    {
        GetComponent<UIPanel>().enabled = value;
    }

    /// <summary>
    /// EventDelegate callback used by step index 7. It takes no arguments, so it cannot tell
    /// controls apart.
    /// </summary>
    void ClickEventFunc()
    {
        _clicked = true;
    }
    /// <summary>
    /// Asks for confirmation with a yes/no popup; nothing changes unless the yes button invokes
    /// ConfirmSkip.
    /// </summary>
    public void SkipTutorial()
    {
        MessageYesNoPopupWindowParam param = new MessageYesNoPopupWindowParam();
        param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.TUTORIAL_SKIP_MESSAGE, null);
        param.FuncClickYesBtn = ConfirmSkip;
        LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_YES_NO, param);
    }

    /// <summary>
    /// Ends the tutorial at once. It undoes the current highlight where it can, unblocks input,
    /// saves grade 12 and destroys this object, together with anything still parented under it.
    /// </summary>
    void ConfirmSkip()
    {
        // Focused 되어있던 타겟이 있는지 체크
        if (_targetUI != null)
        {
            // Only these three buttons are returned to their saved parent, using the same
            // (_disablePanel.depth - 1) subtraction as HighLightUI; other lifted controls stay
            // under this object and are destroyed with it.
            if (_targetUI.name == "BuildButton" || _targetUI.name == "DeckEditButton" || _targetUI.name == "BattleButton")
            {
                if (_targetPanel != null)
                {
                    _targetUI.transform.parent = _targetPanel;
                    NGUITools.MarkParentAsChanged(_targetUI.gameObject);

                    if (_targetUI.GetComponent<UIWidget>() != null)
                        _targetUI.GetComponent<UIWidget>().depth -= (_disablePanel.depth - 1);
                    else
                        _targetUI.GetComponent<UIPanel>().depth -= (_disablePanel.depth - 1);

                    _targetPanel = null;
                    _targetUI = null;
                }
            }
            else if (_targetUI.name == "RecruitButton(Clone)")
            {
                // For the recruit button, the building selected by step index 5 is deselected
                // instead, and the button itself is not returned to its parent.
                GameObject buildController = GameObject.Find("BuildController");
                if (buildController != null && buildController.GetComponent<BuildControl>().IndicatorObject != null)
                    buildController.GetComponent<BuildControl>().IndicatorObject.GetComponent<BuildingObject>().Deselect();
            }
        }

        LimitedSingleton<BasicUI>.Instance.BlockInput(false);
        NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_SaveTutorial);
        outPacket.Encode1(MaxTutorialTtep);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket);
        Destroy(gameObject);
    }
}
