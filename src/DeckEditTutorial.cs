/*
 * Runs a step-by-step deck-editing tutorial as a per-frame state machine. Update calls
 * UpdateSetHero, which checks the integer _phase and, when that step's condition is met, advances
 * it by one and returns. Most steps find a named UI object, lift it above a blocking panel with
 * HighLightUI, aim a bobbing arrow at it and add ClickEventFunc to its button; the following step
 * waits for _clicked and removes the listener. Dialogue steps wait for _textID, which only
 * SetNextText increments, to pass a threshold. Start removes the component when the user's
 * tutorial grade or the current deck shows the tutorial is already done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DeckEditTutorial : MonoBehaviour {

	/// <summary>
	/// Blocking panel behind highlighted UI; HighLightUI uses its depth as the base for lifting
	/// targets, and some steps change its alpha.
	/// </summary>
	[SerializeField]
	UISprite _disablePanel;
	[SerializeField]
	UITexture _characterTexure;
	[SerializeField]
	UILabel _dialogueText;
	[SerializeField]
	UISprite _arrowSprite;

	/// <summary>
	/// _targetUI is the object HighLightUI last lifted and _targetPanel its original parent; the
	/// next HighLightUI call moves it back using both, unless a step clears them first.
	/// </summary>
	Transform _targetPanel;
	UIRect _targetUI;
	int _TutorialStep;
    public bool _ActiveTutorial;
    /// <summary>
    /// Current step, 0 through 21; only UpdateSetHero changes it, always by one.
    /// </summary>
    int _phase;
    TutorialDialog _dialog;
    /// <summary>
    /// Set by the click handlers and cleared by the step that was waiting for it.
    /// </summary>
    bool _clicked;
    /// <summary>
    /// Row of the tutorial_dialogue table: set to 902 in phase 0 and otherwise only raised by
    /// SetNextText, so phases 1, 7, 13 and 18 wait on it passing 902, 903, 905 and 907.
    /// </summary>
    int _textID;

	// Use this for initialization
	void Start () {
        // Both save paths in this class send grade 8, so a grade of 8 or more means this tutorial
        // was already finished.
        if (UserManager.UniqueInstance.UserInfo.TutorialGrade >= 8)
		{
			 Destroy(gameObject);
			 return;
		}

		// A deck that already holds two or more heroes also counts as finished; CheckTutorial
		// sends the save packet itself in that case.
		if(CheckTutorial())
        {
            Destroy(gameObject);
            return;
        }

        _TutorialStep = (int)UserManager.UniqueInstance.UserInfo.TutorialGrade;
        Debug.Log("Current Step :" + _TutorialStep);

        _ActiveTutorial = false;
        NGUITools.SetActive(_characterTexure.gameObject, false);
		NGUITools.SetActive(_disablePanel.gameObject, false);
        // The arrow's GameObject is active but its sprite stays disabled until a step points it at
        // something.
        NGUITools.SetActive(_arrowSprite.gameObject, true);
		_arrowSprite.GetComponent<UISprite>().enabled = false;
        _dialog = GetComponent<TutorialDialog>();

        StartCoroutine(StartDeckTutorial());
	}

	/// <summary>
	/// Only sets _ActiveTutorial, two seconds after Start.
	/// </summary>
	IEnumerator StartDeckTutorial()
	{
		yield return new WaitForSeconds(2.0f);
		_ActiveTutorial = true;
	}
	// Update is called once per frame
	void Update () {
        UpdateSetHero();
	}
	/// <summary>
	/// Each branch that advances _phase returns at once, so at most one step happens per frame; a
	/// branch whose condition is not met falls through to checks for other phase values, which
	/// cannot match, and the same step is tried again next frame.
	/// </summary>
	void UpdateSetHero()
	{
        // Phase 4 compares a marker's activeSelf against this constant true.
        bool bIs = true;
        CSVData CSVTutorialDialog = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");
        if (_phase == 0)
        {
            // Phase 0 waits until the deck edit window is the current UI window before showing the
            // first dialogue line.
            UIWindowBase uiWindow = LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow();
            if (uiWindow != null)
            {
                if (uiWindow.GetComponent<DeckEditWindow>() != null)
                {
                    _dialog.SetMaidTexture(false, true);
					_textID = 902;
                    string tempString = Util.GetTextFromCSV(CSVTutorialDialog, _textID, "Subject_ID");
                    // With an empty Subject_ID the step logs and returns with _phase still 0, so
                    // it repeats every frame.
                    if( string.IsNullOrEmpty(tempString) )
                    {
                        Debug.LogError("DeckEditTutorial.UpdateSetHero 1, dataid:"+ _textID + ", key column:Subject_ID");
                        return;
                    }
                    _dialog.SetDialog(false, tempString);
                    _dialog.ShowDialog(true);
                    // The blocker is shown from here on; later steps lift their target above its
                    // depth.
                    NGUITools.SetActive(_disablePanel.gameObject, true);
                    Debug.Log("phase0 end");
                    _phase++;
                    return;
                }
            }
        }
        if (_phase == 1)
        {
			// Waits until the player has advanced past row 902 through SetNextText.
			if (_textID > 902) {
				_dialog.ShowDialog(false);
				_dialog.SetMaidTexture(false, true);
				_phase++;
				return;
			}
        }
        if (_phase == 2)
        {
            List<long> selectHeroList = DeckManager.Instance.CurrentSelectDeck;
            // Counts every non-zero entry, starting at 1 and capped at 5, to get a slot number.
            // For deck [101, 0, 0, 0, 0] the count is 2, index 1 is checked and "HeroSlot 2" is
            // targeted.
            int emptyCount = 1;
            for (int i = 0; i < selectHeroList.Count; ++i)
            {
                if (selectHeroList[i] != 0)
                    ++emptyCount;
                if (emptyCount >= 5)
                    break;
            }
            // If the entry at that index is filled, for example deck [0, 101, 0, 0, 0] gives 2 and
            // index 1 holds 101, the step does not advance.
            if (selectHeroList[emptyCount - 1] == 0)
            {
                string slotName = "HeroSlot " + emptyCount.ToString();
                GameObject heroSlot = GameObject.Find(slotName);
                if( heroSlot != null )
                {
                    HighLightUI(heroSlot);
                    // The arrow starts on the slot and its tween bobs between 200 and 215 units
                    // above it; later pointing steps use the same pattern with other offsets.
                    var endPos = heroSlot.transform.localPosition;
                    _arrowSprite.transform.localPosition = endPos;
                    var from = endPos;
                    from.y += 200f;
                    _arrowSprite.GetComponent<TweenPosition>().from = from;
                    from.y += 15f;
                    _arrowSprite.GetComponent<TweenPosition>().to = from;
                    _arrowSprite.GetComponent<UISprite>().enabled = true;
                }
                if (heroSlot == null)
                    return;
                if (heroSlot.GetComponent<UIButton>() != null)
                {
                    // Removed again in phase 3 through _targetUI, which is still this slot at that
                    // point.
                    EventDelegate.Add(heroSlot.GetComponent<UIButton>().onClick, ClickEventFunc);
                }
                Debug.Log("phase1 end");
                _phase++;
                return;
            }
        }
        if (_phase == 3)
        {
            if (_clicked)
            {
                _clicked = false;
                // After the slot click, picks the first HeroListItem whose hero serial is not
                // already in the deck.
                GameObject heroList = GameObject.Find("HeroList");
                GameObject targetHeroListItem = null;
                HeroListItem[] heroItems = heroList.GetComponentsInChildren<HeroListItem>();
                if (heroItems != null)
                {
                    for (int i = 0; i < heroItems.Length; ++i)
                    {
                        long Srl = heroItems[i].Hero.FixedData.Srl;
                        if (!DeckManager.Instance.CurrentSelectDeck.Contains(Srl))
                        {
                            targetHeroListItem = heroItems[i].gameObject;
                            break;
                        }
                    }
                }
                // With no free hero found, _clicked is already cleared, so the step waits for
                // another click.
                if (targetHeroListItem != null)
                {
                    EventDelegate.Remove(_targetUI.GetComponent<UIButton>().onClick, ClickEventFunc);
                    HighLightUI(targetHeroListItem);
                    // Phase 5 puts this sortingOrder back to 0.
                    heroList.GetComponent<UIPanel>().sortingOrder = -1;
                    _phase++;
                    Debug.Log("phase2 end");
                    return;
                }
            }
        }
        if (_phase == 4)
        {
            // _targetUI is the hero list item lifted in phase 3; this looks for a child whose
            // SelectableCircleSprite is active.
            HeroListItem[] heroItems = _targetUI.GetComponentsInChildren<HeroListItem>();
            for (int i = 0; i < heroItems.Length; ++i)
            {
                Transform t = heroItems[i].transform.FindChild("SelectableCircleSprite");
                if (t != null && (t.gameObject.activeSelf == bIs))
                {
                    // A new object is placed at the item's position in the item's parent space and
                    // then moved under this tutorial, which keeps its world position, so its
                    // localPosition becomes the item's position in this object's space for the
                    // arrow tween.
                    GameObject pin = new GameObject();
                    pin.transform.parent = heroItems[i].transform.parent;
                    pin.transform.localPosition = heroItems[i].transform.localPosition;
                    pin.transform.parent = this.transform;

                    var endPos = pin.transform.localPosition;
                    endPos.y += 60f;
                    _arrowSprite.GetComponent<TweenPosition>().from = endPos;
                    endPos.y += 15f;
                    _arrowSprite.GetComponent<TweenPosition>().to = endPos;

                    Debug.Log("arrow pos: " + t.localPosition);
                    NGUITools.BringForward(heroItems[i].gameObject);
                    _phase++;
                    Debug.Log("phase3 end");
                    return;
                }
            }
            
        }

        if (_phase == 5)
        {
            // Waits until deck index 1 holds a hero.
            if (DeckManager.Instance.CurrentSelectDeck[1] > 0)
            {
                _arrowSprite.GetComponent<UISprite>().enabled = false;
                GameObject heroList = GameObject.Find("HeroList");
                heroList.GetComponent<UIPanel>().sortingOrder = 0;
                HeroList[] heroLists = heroList.GetComponentsInChildren<HeroList>();
                if (heroLists != null && heroLists.Length > 0)
                {
                    // The lifted item is handed to the first HeroList at panel depth 8, and the
                    // references are cleared so a later HighLightUI does not move it back to its
                    // old parent.
                    _targetUI.GetComponent<UIPanel>().depth = 8;
                    _targetUI.transform.parent = heroLists[0].transform;
                    _targetUI = null;
                    _targetPanel = null;
                }
                _clicked = false;
                _phase++;
                Debug.Log("phase4 end");
                return;
            }
        }
        else if (_phase == 6)
        {
			_dialog.SetMaidTexture(false, true);
			// Uses whatever row SetNextText has reached, which is past 902 by now.
			_dialog.SetDialog(false, CSVTutorialDialog.GetStringValue(_textID, "Subject"));
			_dialog.ShowDialog(true);
			GetComponent<UIPanel>().depth = 12;
			_phase++;
			return;
        }
		else if (_phase == 7)
		{
			if (_textID > 903) {
				_dialog.ShowDialog(false);
				_phase++;
				return;
			}
		}
		// target hero card click
		if (_phase == 8)
		{
			// Points at the first deck slot and makes the blocker almost fully transparent; phase
			// 10 sets its alpha back to 1.
			GameObject deckSlot = GameObject.Find ("HeroSlot 1");
			if (deckSlot != null) {
				_disablePanel.color = new Color (1f, 1f, 1f, 3.921569e-3f);
				HighLightUI (deckSlot);
				EventDelegate.Add(deckSlot.GetComponent<UIButton>().onClick, ClickEventFunc);
				var endPos = deckSlot.transform.localPosition;
				_arrowSprite.transform.localPosition = endPos;
				var from = endPos;
				from.y += 200f;
				_arrowSprite.GetComponent<TweenPosition> ().from = from;
				from.y += 15f;
				_arrowSprite.GetComponent<TweenPosition> ().to = from;
				_arrowSprite.GetComponent<UISprite> ().enabled = true;
				_phase++;
				return;
			}
		}
		if (_phase == 9 && _clicked)
		{
			// _targetUI is "HeroSlot 1" here, so this removes the listener that phase 8 added.
			EventDelegate.Remove(_targetUI.GetComponent<UIButton>().onClick, ClickEventFunc);
			_arrowSprite.GetComponent<UISprite> ().enabled = false;
			_clicked = false;
			_phase++;
			return;
		}
		if (_phase == 10)
		{
			GameObject heroInfoBtn = GameObject.Find ("HeroInfoBtn");
			if (heroInfoBtn != null) {
				// HighLightUI below moves the slot back to its parent and subtracts blocker depth
				// plus 2 from only its own widget or panel, not from its children, so the child
				// panel is lowered by the blocker depth here before the slot is pushed back.
				UIPanel targetPanel = _targetUI.GetComponentInChildren<UIPanel> ();
				targetPanel.depth -= _disablePanel.depth;

				NGUITools.PushBack (_targetUI.gameObject);

				_disablePanel.color = new Color (1f, 1f, 1f, 1f);
				HighLightUI (heroInfoBtn.gameObject);
				EventDelegate.Add (heroInfoBtn.gameObject.GetComponent<UIButton> ().onClick, ClickEventFunc);
				var endPos = heroInfoBtn.transform.localPosition;
				_arrowSprite.transform.localPosition = endPos;
				var from = endPos;
				from.y += 50f;
				_arrowSprite.GetComponent<TweenPosition> ().from = from;
				from.y += 15f;
				_arrowSprite.GetComponent<TweenPosition> ().to = from;
				_arrowSprite.GetComponent<UISprite> ().enabled = true;
				_phase++;
				return;
			}
		}
		if (_phase == 11 && _clicked)
		{
			_clicked = false;
			EventDelegate.Remove(_targetUI.GetComponent<UIButton>().onClick, ClickEventFunc);
			_phase++;
			_arrowSprite.GetComponent<UISprite>().enabled = false;
			Debug.Log("phase 8 end");
			return;
		}
		if (_phase == 12)
		{
            _dialog.SetMaidTexture(true, true);
			// Unlike phases 6 and 17, this passes true to both SetMaidTexture and SetDialog.
			_dialog.SetDialog(true, CSVTutorialDialog.GetStringValue(_textID, "Subject"));
			_dialog.ShowDialog(true);
			_phase++;
			return;
		}
		else if (_phase == 13)
		{
			if (_textID > 905) {
				_dialog.ShowDialog(false);
				_phase++;
				return;
			}
		}
		if (_phase == 14)
		{
			// Points at "ItemSlotBtn 2" with the arrow 50 to 65 units above it.
			GameObject itemEquipBtn = GameObject.Find ("ItemSlotBtn 2");
			if (itemEquipBtn != null) {
				HighLightUI (itemEquipBtn);
				EventDelegate.Add (itemEquipBtn.GetComponent<UIButton> ().onClick, ClickEventFunc);
				var endPos = itemEquipBtn.transform.localPosition;
				_arrowSprite.transform.localPosition = endPos;
				var from = endPos;
				from.y += 50f;
				_arrowSprite.GetComponent<TweenPosition> ().from = from;
				from.y += 15f;
				_arrowSprite.GetComponent<TweenPosition> ().to = from;
				_arrowSprite.GetComponent<UISprite> ().enabled = true;
				_phase++;
				Debug.Log ("phase 9 end");
				return;
			}
		}
		if (_phase == 15 && _clicked)
		{
			_clicked = false;
			_arrowSprite.GetComponent<UISprite> ().enabled = false;
			EventDelegate.Remove(_targetUI.GetComponent<UIButton>().onClick, ClickEventFunc);
			_phase++;
			return;
		}
		if (_phase == 16)
		{
			// Equip slot is lifted and also brought forward, with the arrow 120 to 135 units above
			// it.
			GameObject equipSlot = GameObject.Find("EquipItemSlot 1");
			if (equipSlot != null)
			{
				HighLightUI(equipSlot);
				NGUITools.BringForward(equipSlot);

				EventDelegate.Add(equipSlot.GetComponent<UIButton>().onClick, ClickEventFunc);
				var endPos = equipSlot.transform.localPosition;
				_arrowSprite.transform.localPosition = endPos;
				var from = endPos;
				from.y += 120f;
				_arrowSprite.GetComponent<TweenPosition>().from = from;
				from.y += 15f;
				_arrowSprite.GetComponent<TweenPosition>().to = from;
				_arrowSprite.GetComponent<UISprite>().enabled = true;
				_phase++;
				return;
			}
		}
		if (_phase == 17 && _clicked)
		{
			_clicked = false;
			EventDelegate.Remove(_targetUI.GetComponent<UIButton>().onClick, ClickEventFunc);
			// The clicked equip slot is destroyed instead of being moved back, and the references
			// are cleared so the next HighLightUI does not touch it.
			Destroy(_targetUI.gameObject);
			_targetUI = null;
			_targetPanel = null;
			Debug.Log("phase 13 end");
            _dialog.SetMaidTexture(false, true);
			_dialog.SetDialog(false, CSVTutorialDialog.GetStringValue(_textID, "Subject"));
			_dialog.ShowDialog(true);
			_arrowSprite.GetComponent<UISprite>().enabled = false;
			_phase ++;
			return;
		}
		else if (_phase == 18)
		{
			// Once the player passes row 907, the arrow is rotated -90 degrees about z, placed 120
			// units right of and 30 below the back button, and bobs 15 units along x.
			if (_textID > 907) {
				GameObject backBtn = GameObject.Find ("BackBtn");
				if (backBtn != null) {
					var backPos = backBtn.transform.localPosition;
					var from = new Vector3(backPos.x, backBtn.transform.localPosition.y, backBtn.transform.localPosition.z);
					from.x += 120f;
					from.y -= 30f;
					_arrowSprite.GetComponent<TweenPosition> ().from = from;
					from.x += 15f;
					_arrowSprite.GetComponent<TweenPosition> ().to = from;
					_arrowSprite.transform.localPosition = from;
					_arrowSprite.transform.localRotation = Quaternion.Euler (new Vector3 (0f, 0f, -90f));
					_arrowSprite.GetComponent<UISprite> ().enabled = true;
					_dialog.Hide ();
					EventDelegate.Add (backBtn.GetComponent<UIButton> ().onClick, ClickEventFunc);
					HighLightUI (backBtn);
					backBtn.GetComponent<UISprite>().depth++;
				}

				// The grade-8 save packet is sent as soon as row 907 is passed, whether or not the
				// back button was found.
				NetworkModule.OutPacket SaveTutorial = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_SaveTutorial);

                SaveTutorial.Encode1((byte)8);
				DRAMERIXNetworkManager.UniqueInstance.SendPacket(SaveTutorial);

                Debug.Log("Step7 end");
                _phase++;
                return;
            }
        }
        // Destroys the object phase 18 stored through HighLightUI and hides the arrow; the
        // references are cleared only in phase 20.
        if (_phase == 19 && _clicked)
        {
            _clicked = false;
            _arrowSprite.GetComponent<UISprite>().enabled = false;
            Destroy(_targetUI.gameObject);
            _phase++;
            return;
        }
        if (_phase == 20)
        {
            GameObject backBtn = GameObject.Find("BackBtn");
            if (backBtn != null)
            {
				// Cleared before HighLightUI so it does not try to reparent the object destroyed
				// in phase 19.
				_targetUI = null;
				_targetPanel = null;
				EventDelegate.Add(backBtn.GetComponent<UIButton>().onClick, ClickEventFunc);


				HighLightUI(backBtn);
				backBtn.GetComponent<UISprite>().depth++;
				_arrowSprite.GetComponent<UISprite>().enabled = true;
				_phase++;
				return;
            }
        }
    }

    /// <summary>
    /// ClickEventFunc, ClickEvent and ClickHero only set _clicked; the step waiting for the click
    /// clears it.
    /// </summary>
    void ClickEventFunc()
    {
        _clicked = true;
    }

	// target card click
    void ClickEvent(GameObject go)
    {
        _clicked = true;
    }
	
	// hero card click
    void ClickHero(GameObject go)
    {
        _clicked = true;
    }
	//UI control
	void HighLightUI(GameObject target)
	{
		if (_targetUI != null && _targetPanel != null)
		{
			/// 기존에 하이라이트 되있던 UI가 있다면 원상복구 ///
			_targetUI.transform.parent = _targetPanel;
			NGUITools.MarkParentAsChanged (_targetUI.gameObject);
			if (_targetUI.GetComponent<UIWidget>() != null)
			{
				_targetUI.GetComponent<UIWidget>().depth -= (_disablePanel.depth + 2);
			}
			else {
				_targetUI.GetComponent<UIPanel>().depth -= (_disablePanel.depth + 2);
			}
			_targetPanel = null;
			_targetUI = null;
		}
		// 현재 팝업의 depth 생성
		int popupDepth = _disablePanel.depth+2;

		_targetPanel = target.transform.parent;
		target.gameObject.transform.parent = transform;
		_targetUI = target.GetComponent<UIRect>();

		UIPanel[] panels = target.GetComponentsInChildren<UIPanel>();
		for (int i = 0; i < panels.Length; ++i)
		{
			panels [i].depth += popupDepth;
		}
		UIWidget[] widgets = target.GetComponentsInChildren<UIWidget> ();
		for (int i = 0; i < widgets.Length; ++i) {
			widgets [i].depth += popupDepth;
		}

		NGUITools.MarkParentAsChanged(target);
	}
	/// <summary>
	/// Counts non-zero deck entries; with two or more it sends the grade-8 save packet and returns
	/// true, otherwise it sends nothing. Deck [101, 0, 205, 0, 0] gives 2 and returns true.
	/// </summary>
	bool CheckTutorial()
    {
        List<long> heros = DeckManager.Instance.CurrentSelectDeck;

        int herosCount = 0;
        for(int i =0;i <heros.Count;++i)
        {
            if (heros[i] != 0)
            {
                herosCount++;
            }
        }

        if (herosCount >= 2)
        {
            NetworkModule.OutPacket tutorialClear = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_SaveTutorial);
            tutorialClear.Encode1((byte)8);
            DRAMERIXNetworkManager.UniqueInstance.SendPacket(tutorialClear);
            Debug.Log("Tutorial End");
            Debug.Log("Hero count" + herosCount);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Does nothing while the dialog reports no active text; otherwise moves to the next dialogue
    /// row and sets the label's stringId from that row's Subject_ID, which is what lets the waiting
    /// phases move on.
    /// </summary>
    public void SetNextText()
    {
        if (!_dialog._isActiveText)
            return;
        _textID++;
        CSVData CSVTutorialDialog = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");
	    _dialogueText.stringId = CSVTutorialDialog.GetIntValue(_textID, "Subject_ID");
    }
}
