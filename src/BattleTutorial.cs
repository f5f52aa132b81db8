/*
 * Runs a step-by-step battle tutorial for players whose saved tutorial grade is below 9. On the
 * first frame that finds a known screen (looked up by object name or component type), Update
 * stores one of four per-screen handlers in a delegate and calls it on every later frame. Each
 * handler is a small state machine on `_phase`. It shows dialogue rows from the
 * "tutorial_dialogue" CSV, lifts one UI element above a blocking panel, and moves a bobbing arrow
 * over it. It waits for `_textID` to pass a threshold, or for `_clicked` to be set, before
 * advancing. `_textID` is advanced from outside through SetNextText, and `_clicked` is set by
 * ClickEvent.
 */
using UnityEngine;
using System.Collections;

public class BattleTutorial : MonoBehaviour {
	/// <summary>
	/// Signature of the per-screen handler chosen in Update's phase 0.
	/// </summary>
	private delegate void Updatetutorial();
	[SerializeField] private UISprite _disablePanel;
	[SerializeField] private UITexture _characterTexure;
	[SerializeField] private UILabel _dialogueText;
	[SerializeField] private UISprite _arrowSprite;
	/// <summary>
	/// Parent of the currently highlighted element before HighLightUI moved it, kept so the next
	/// highlight can put it back.
	/// </summary>
	private Transform _targetPanel;
	private UIRect _targetUI;
	/// <summary>
	/// Starts as the saved tutorial grade; the battle handler pre-increments it and sends the
	/// result to the server.
	/// </summary>
	private int _TutorialStep;

	public bool _ActiveTutorial;
	/// <summary>
	/// 0 means no screen has been detected yet; the chosen handler gives every value from 1 upward
	/// its own meaning.
	/// </summary>
	int _phase;
	
	TutorialDialog _dialog;
	bool _clicked;

	/// <summary>
	/// Row id in the dialogue CSV. Handlers set a start id, SetNextText raises it, and checks such
	/// as `_textID &gt; 1002` wait until the player has read past that row.
	/// </summary>
	int _textID;

	Updatetutorial battleTutorialUpdate;

	BattleStageManager _battleStageManager;

	/// <summary>
	/// Latch used by CheckBattleEnd: set when the stage reports the game started, cleared when it
	/// reports it stopped.
	/// </summary>
	bool _battlestarted;

	void Start(){
		// Grades 9 and above mean the tutorial is finished, so the whole object is removed before
		// any UI is touched.
		if( GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade >=9){
			Destroy(gameObject);
			return;
		}

		_TutorialStep = GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade;
		Debug.Log("Current Step :" + _TutorialStep.ToString());

		_ActiveTutorial = false;
		NGUITools.SetActive(_characterTexure.gameObject, false);
		NGUITools.SetActive(_disablePanel.gameObject, false);
		NGUITools.SetActive(_arrowSprite.gameObject, true);
		// The arrow object stays active but its sprite is hidden until a handler gives it a
		// target.
		_arrowSprite.GetComponent<UISprite>().enabled = false;
		_dialog = GetComponent<TutorialDialog>();
		StartCoroutine(StartDeckTutorial());
	}

	IEnumerator StartDeckTutorial(){
		yield return new WaitForSeconds(2.0f);
		_ActiveTutorial = true;
	}

	void Update(){
		if (_phase == 0)
		{
			// Checks run in this order and the first hit wins, so if several screens exist at
			// once, the battle type window takes priority over the others.
			GameObject dialog = GameObject.Find("BattleTypeChoiceWindow");
			if (dialog != null)
			{
				battleTutorialUpdate = UpdateCheckBattleType;
				++_phase;
				return;
			}
			GameObject dialog2 = GameObject.Find("BattleHeroWindow");
			if(dialog2 != null)
			{
				battleTutorialUpdate = UpdateCheckSeletQuest;
				++_phase;
				return;
			}

			BattleHeroInfoDualWindow dialog3 = GameObject.FindObjectOfType<BattleHeroInfoDualWindow>();
			if(dialog3 != null)
			{
				battleTutorialUpdate = UpdateCheckBattleStart;
				++_phase;
				return;
			}

			BattleUI dialog4 = GameObject.FindObjectOfType<BattleUI>();
			if (dialog4 != null) {
				battleTutorialUpdate = UpdateCheckBattle;
				++_phase;
				return;
			}
		}

		// At phase 0 with nothing found, nothing happens and the search repeats next frame.
		if (_phase > 0 && battleTutorialUpdate != null) {
			battleTutorialUpdate();
		}
	}

	void UpdateCheckBattleType()
	{
		CSVData dialouge = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");

		if (_phase == 1)
		{
			_dialog.SetMaidTexture(false, true);
			_textID = 1002;
			// If the row lookup returns empty, the method returns without advancing `_phase`, so
			// the same step is retried, and the error logged, on every frame.
			string key1 = Util.GetTextFromCSV(dialouge, _textID, "Subject_ID");
			if (string.IsNullOrEmpty(key1))
			{
				UnityEngine.Debug.LogError("BattleTutorial.UpdateCheckBattleType 1, dataid:" + _textID + ", key column:Subject_ID");
				return;
			}
	
			_dialog.SetDialog(false, key1);
			_dialog.ShowDialog(true);
			NGUITools.SetActive(_disablePanel.gameObject, true);
			Debug.Log("phase0 end");
			++_phase;
		}
		else if(_phase == 2 && _textID > 1002)
		{
			// Reached once SetNextText has moved `_textID` past the opening row 1002.
			_dialog.ShowDialog(false);
			++_phase;

		}else if(_phase == 3)
		{
			GameObject dialog = GameObject.Find("HeroQuestBtn");
			
			if(dialog != null){
				HighLightUI(dialog);
				// Read after HighLightUI has reparented the button under this component, so the
				// position is relative to this transform. Example: a button at y = -200 gives an
				// arrow tween from y = -60 to y = -50.
				Vector3 pos1 = new Vector3(dialog.transform.localPosition.x, dialog.transform.localPosition.y, dialog.transform.localPosition.z);
				pos1.y += 140.0f;
				_arrowSprite.GetComponent<UISprite>().enabled = true;
				_arrowSprite.GetComponent<TweenPosition>().from = pos1; 
				pos1.y += 10.0f;
				_arrowSprite.GetComponent<TweenPosition>().to = pos1;
				++_phase;
			}
		}
	}

	void UpdateCheckSeletQuest(){
		CSVData dialouge = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");

		if (_phase == 1)
		{
			_dialog.SetMaidTexture(false, true);
			_textID = 1003;
			string key1 = Util.GetTextFromCSV(dialouge, _textID, "Subject_ID");
			if (string.IsNullOrEmpty(key1))
			{
				UnityEngine.Debug.LogError("BattleTutorial.UpdateCheckSeletQuest 1, dataid:" + _textID + ", key column:Subject_ID");
				return;
			}
			
			_dialog.SetDialog(false, key1);
			_dialog.ShowDialog(true);
			NGUITools.SetActive(_disablePanel.gameObject, true);
			Debug.Log("phase0 end");
			++_phase;
		}
		else if(_phase == 2 && _textID > 1003)
		{
			_dialog.ShowDialog(false);
			++_phase;
			
		}else if(_phase == 3)
		{
			// The quest screen's step 3 keeps polling by name until the ready button exists, then
			// highlights it with a smaller 50 to 55 bob.
			GameObject dialog = GameObject.Find("BattleReadyBtn");
			
			if(dialog != null){
				_dialog.SetMaidTexture(true, true);
				HighLightUI(dialog);
				Vector3 pos1 = new Vector3(dialog.transform.localPosition.x, dialog.transform.localPosition.y, dialog.transform.localPosition.z);
				pos1.y += 50.0f;
				_arrowSprite.GetComponent<UISprite>().enabled = true;
				_arrowSprite.GetComponent<TweenPosition>().from = pos1; 
				pos1.y += 5.0f;
				_arrowSprite.GetComponent<TweenPosition>().to = pos1;
				++_phase;
			}
		}
	}

	void UpdateCheckBattleStart(){
		CSVData dialouge = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");

		if (_phase == 1)
		{
			_dialog.SetMaidTexture(true, true);
			_textID = 1004;
			string key1 = Util.GetTextFromCSV(dialouge, _textID, "Subject_ID");
			if (string.IsNullOrEmpty(key1))
			{
				UnityEngine.Debug.LogError("BattleTutorial.UpdateCheckBattleStart 1, dataid:" + _textID + ", key column:Subject_ID");
				return;
			}
			
			_dialog.SetDialog(true, key1);
			_dialog.ShowDialog(true);
			NGUITools.SetActive(_disablePanel.gameObject, true);
			Debug.Log("phase0 end");
			++_phase;
		}
		else if(_phase == 2 && _textID > 1004)
		{
			_dialog.ShowDialog(false);
			++_phase;
			
		}else if(_phase == 3)
		{
			// The label is found by name, but its parent is what gets highlighted, hooked for
			// clicks and used for the arrow position.
			GameObject dialog = GameObject.Find("BtnTitleLabel");
			
			if(dialog != null){
				_dialog.SetMaidTexture(true, true);
				GameObject parent = dialog.transform.parent.gameObject;
				HighLightUI(parent);
				if(parent.GetComponent<UIButton>() != null)
				{
					// Only hooked when the parent has a UIButton. Without it, `_clicked` is never
					// set here and phase 4 cannot advance.
					UIEventListener.Get(parent).onClick += ClickEvent;
				}

				Vector3 pos1 = new Vector3(parent.transform.localPosition.x, parent.transform.localPosition.y, parent.transform.localPosition.z);
				pos1.y += 50.0f;
				_arrowSprite.GetComponent<UISprite>().enabled = true;
				_arrowSprite.GetComponent<TweenPosition>().from = pos1; 
				pos1.y += 10.0f;
				_arrowSprite.GetComponent<TweenPosition>().to = pos1;
				++_phase;
			}
		}else if(_phase == 4 && _clicked)
		{
			_clicked = false;
			// Shows whatever row `_textID` now holds; it is not advanced on this click.
			string key1 = Util.GetTextFromCSV(dialouge, _textID, "Subject_ID");
			if (string.IsNullOrEmpty(key1))
			{
				UnityEngine.Debug.LogError("BattleTutorial.UpdateCheckBattleStart 2, dataid:" + _textID + ", key column:Subject_ID");
				return;
			}

			_dialog.SetDialog(true, key1);
			++_phase;
		}
	}

	void UpdateCheckBattle(){
		CSVData dialouge = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");

		if( _phase == 1 )
		{
			_dialog.SetMaidTexture(true, true);
			_textID = 1005;
			string key1 = Util.GetTextFromCSV(dialouge, _textID, "Subject_ID");
			if (string.IsNullOrEmpty(key1))
			{
				UnityEngine.Debug.LogError("BattleTutorial.UpdateCheckBattle 1, dataid:" + _textID + ", key column:Subject_ID");
				return;
			}
			
			_dialog.SetDialog(true, key1);
			_dialog.ShowDialog(true);
			NGUITools.SetActive(_disablePanel.gameObject, true);

			NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_SaveTutorial);
			// Pre-increment both updates the field and sends the new value as one byte. For
			// example, grade 4 is stored as 5 and 5 is sent.
			packet.Encode1((byte)(++_TutorialStep));
			DRAMERIXNetworkManager.UniqueInstance.SendPacket(packet);

			Debug.Log("phase0 end");
			// Started by name so that phase 3 can stop it with StopCoroutine("StartBattle").
			StartCoroutine("StartBattle");
			++_phase;
		}
		else{
			// Every phase other than 1 polls for the battle ending first. A finished battle can
			// therefore jump straight to phase 8 from any later step.
			CheckBattleEnd();
		}
		
		
		// Runs in the same frame as the code above, so a phase set by CheckBattleEnd is handled
		// here without waiting a frame.
		if(_phase == 2 && _textID > 1005)
		{
			_dialog._isActiveText =false;
			GameObject dialog = GameObject.Find("SkillPanel");
			
			if(dialog != null){
				HighLightUI(dialog);
				++_phase;
			}
			
		}else if(_phase == 3){
			BattleStageManager stageManager = GameObject.FindObjectOfType<BattleStageManager>();
			_battleStageManager = stageManager;
			
			// No stage manager at phase 3 means the battle scene is gone, so the closing row 1009
			// is shown and the handler jumps to phase 8.
			if(stageManager == null){
				_dialog.SetMaidTexture(true, true);
				_textID = 1009;
				string key1 = Util.GetTextFromCSV(dialouge, _textID, "Subject_ID");
				if (string.IsNullOrEmpty(key1))
				{
					UnityEngine.Debug.LogError("BattleTutorial.UpdateCheckBattle 2, dataid:" + _textID + ", key column:Subject_ID");
					return;
				}
				
				_dialog.SetDialog(true, key1);
				_dialog.ShowDialog(true);
				SetDisableAlpha(1.0f);
				_phase = 8;
				return;
			}
			
			// 다 움직였는지 체크
			int movedCnt =0;
			// Only controller slot 0's hero list is examined; a hero counts while its state is
			// Idle.
			for( int i=0; i<stageManager._unitControllerManager._controllerData[0]._heroList.Length; ++i)
			{
				if(stageManager._unitControllerManager._controllerData[0]._heroList[i]._unitState == BaseController.UnitState.Idle)
					movedCnt++;
			}
			
			// The phase advances only once no hero is still Idle.
			if(movedCnt == 0){
				_dialog.Hide();
				SetDisableAlpha(1.0f);
				++_phase;
				StopCoroutine("StartBattle");
			}
		}else if(_phase == 4){
			
			// Looks for the first skill button whose unit has moved, is enabled and is off
			// cooldown; the button index doubles as the unit index.
			BattleUI bui = GameObject.FindObjectOfType<BattleUI>();		
			if(bui != null){
				for( int i=0; i<bui._skillButton.Length; ++i){
					if(_battleStageManager._unitControllerManager.GetMovedUnit(i) == false)
						continue;
					
					if(bui._skillButton[i].IsEnable() == false)
						continue;
					
					if(bui._skillButton[i].IsSkillCoolTime() == true)
						continue;
					
					for( int j=0; j<bui._skillButton.Length; ++j){
						// Once a usable button is found, every skill button gets ClickEvent, so
						// clicking any of them advances phase 5.
						UIEventListener.Get(bui._skillButton[j]._uiSkillButton.gameObject).onClick += ClickEvent;
					}

					_dialog.SetMaidTexture(true, true);
					++_textID;
					string key1 = Util.GetTextFromCSV(dialouge, _textID, "Subject_ID");
					if (string.IsNullOrEmpty(key1))
					{
						UnityEngine.Debug.LogError("BattleTutorial.UpdateCheckBattle 3, dataid:" + _textID + ", key column:Subject_ID");
						return;
					}
					
					_dialog.SetDialog(true, key1);
					_dialog.ShowDialog(true);
					_dialog._isActiveText =false;
					
					// The arrow target is the skill button's position plus its inner button's
					// offset. For example, (100, -300) plus (0, 20) gives a tween from (75, -220)
					// to (75, -210).
					Vector3 pos1 = bui._skillButton[i].transform.localPosition;
					Vector3 pos2 = pos1 + bui._skillButton[i]._uiSkillButton.transform.localPosition;
					Vector3 pos3 = pos2;
					_arrowSprite.GetComponent<UISprite>().enabled = true;
					pos3.x -= 25.0f;
					pos3.y += 60.0f;
					// Raised by 10 each time this branch runs, which happens once per pass through
					// phase 4.
					_arrowSprite.GetComponent<UISprite>().depth += 10;
					_arrowSprite.GetComponent<TweenPosition>().from = pos3; 
					pos3.y += 10.0f;
					_arrowSprite.GetComponent<TweenPosition>().to = pos3;
					++_phase;
					break;
				}
			}
		}else if(_phase == 5 && _clicked){
			// Consumes the click, then shows the next row and re-enables text advancing for phase
			// 6.
			_clicked = false;
			++_textID;
			
			string key1 = Util.GetTextFromCSV(dialouge, _textID, "Subject_ID");
			if (string.IsNullOrEmpty(key1))
			{
				UnityEngine.Debug.LogError("BattleTutorial.UpdateCheckBattle 4, dataid:" + _textID + ", key column:Subject_ID");
				return;
			}
			
			_dialog.SetDialog(true, key1);
			_dialog._isActiveText = true;
			++_phase;
			
		}else if(_phase == 6 && _textID > 1008){
			// Row 1008 must have been read past before the arrow is hidden and the handler waits
			// for the battle to end.
			_dialog.Hide();
			_arrowSprite.GetComponent<UISprite>().enabled = false;
			
			++_phase;
		}else if(_phase == 7 && _battleStageManager != null && _battleStageManager.battleStageGameStart == false){
			
			_dialog.SetMaidTexture(true, true);
			// The Subject_ID key is fetched only to check that it exists; the dialog text here
			// comes from the row's "Subject" column.
			string key1 = Util.GetTextFromCSV(dialouge, _textID, "Subject_ID");
			if (string.IsNullOrEmpty(key1))
			{
				UnityEngine.Debug.LogError("BattleTutorial.UpdateCheckBattle 1, dataid:" + _textID + ", key column:Subject_ID");
				return;
			}
			
			string s1 = dialouge.GetStringValue(_textID, "Subject");
			_dialog.SetDialog(true, s1);
			_dialog.ShowDialog(true);
			SetDisableAlpha(1.0f);
			
			++_phase;
			
		}else if(_phase == 8 && _textID > 1009){
			// After the closing row 1009 is read past, the blocking panel is removed and `_phase`
			// becomes 9, which no branch handles.
			_dialog.Hide();
			NGUITools.SetActive(_disablePanel.gameObject, false);
			Debug.Log("Tutorial End");
			++_phase;
		}
	}

	/// <summary>
	/// Jumps the battle handler to its closing step: shows row 1009, hides the arrow and sets phase
	/// 8 so that reading past it ends the tutorial.
	/// </summary>
	void SetBattleEnd(){
		CSVData dialouge = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");

		_dialog.SetMaidTexture(true, true);
		_textID = 1009;
		string key1 = Util.GetTextFromCSV(dialouge, _textID, "Subject_ID");
		if (string.IsNullOrEmpty(key1))
		{
			UnityEngine.Debug.LogError("BattleTutorial.SetBattleEnd 1, dataid:" + _textID + ", key column:Subject_ID");
			return;
		}
		
		_dialog.SetDialog(true, key1);
		_dialog.ShowDialog(true);
		_arrowSprite.GetComponent<UISprite>().enabled = false;
		SetDisableAlpha(1.0f);
		_phase = 8;
	}

	/// <summary>
	/// Needs two observations across frames. Game start must be seen true (latching
	/// `_battlestarted`) and then false, so a stage that never started cannot end the tutorial.
	/// SetBattleEnd runs once per start/stop pair because the latch is cleared.
	/// </summary>
	void CheckBattleEnd()
	{
		if (_battleStageManager == null)
		{
			BattleStageManager stageManager = GameObject.FindObjectOfType<BattleStageManager>();
			_battleStageManager = stageManager;
		}
		if (_battlestarted == false)
		{
			if (_battleStageManager == null)
				return;
			if (_battleStageManager.battleStageGameStart == true)
				_battlestarted = true;
		}

		if (_battlestarted == true)
		{
			if (_battleStageManager == null)
				return;
			// 전투 완료되면
			// 전투 단계로 확인
			if (_battleStageManager.battleStageGameStart == false)
			{
				_battlestarted = false;
				SetBattleEnd();
			}
		}
	}

	/// <summary>
	/// Shared click sink for every hooked button; handlers read `_clicked` and reset it.
	/// </summary>
	void ClickEvent(GameObject go){
		_clicked = true;
	}

	/// <summary>
	/// Ignored while the dialog's `_isActiveText` is false, which is how handlers freeze the text
	/// during highlight steps.
	/// </summary>
	public void SetNextText()
	{
		if (_dialog._isActiveText == false)
			return;
		++_textID;
		
		CSVData dialouge = ClassSingleton<CSVDataManager>.Instance.GetData("tutorial_dialogue");
		_dialogueText.text = Util.GetTextFromCSV(dialouge, _textID, "Subject_ID");
	}

	void HighLightUI(GameObject target){
		// The previous target is first returned to its saved parent and its own root depth is
		// lowered before the new target is taken.
		if(_targetUI != null && _targetPanel != null){
			_targetUI.transform.parent = _targetPanel;
			NGUITools.MarkParentAsChanged(_targetUI.gameObject);
			
			if(_targetUI.GetComponent<UIWidget>() != null){
				_targetUI.GetComponent<UIWidget>().depth -= _disablePanel.depth - 1;
			}else{
				_targetUI.GetComponent<UIPanel>().depth -= _disablePanel.depth - 1;
			}
			_targetPanel = null;
			_targetUI = null;
		}
		
		// Example: with the blocking panel at depth 20, diff is 21, so a widget at depth 3 inside
		// the target becomes 24 and draws above the panel.
		int diff = _disablePanel.depth + 1;
		
		_targetPanel = target.transform.parent;
		target.gameObject.transform.parent = this.transform;
		_targetUI = target.GetComponent<UIRect>();
		
		// Passing `true` includes inactive children, so elements that appear later also sit above
		// the panel.
		UIPanel[] panels = target.GetComponentsInChildren<UIPanel>(true);
		for(int i=0;i<panels.Length;++i){
			panels[i].depth += diff;
		}
		
		UIWidget[] widgets = target.GetComponentsInChildren<UIWidget>(true);
		for(int i=0;i<widgets.Length;++i){
			widgets[i].depth += diff;
		}
		NGUITools.MarkParentAsChanged(target);
	}

	IEnumerator StartBattle(){
		// After a 10 second grace period, waits frame by frame for the stage manager and then the
		// battle UI before acting for the player.
		yield return new WaitForSeconds(10.0f);
		BattleStageManager manager = null;
		BattleUI battleui = null;
		// 오브젝트가 나올때까지 대기
		while(true){
			yield return null;
			manager = GameObject.FindObjectOfType<BattleStageManager>();
			if(manager != null){
				_battleStageManager = manager;
				break;
			}
		}
		// Battle Start UI를 볼 때까지 대기
		while(true){
			yield return null;
			battleui = GameObject.FindObjectOfType<BattleUI>();	
			
			if(battleui != null){
				break;
			}
		}
		
		// 배틀 도중에 게시판 보고 나가거나 할 수도 있는데?
		if(_targetUI == null){
			_dialog._isActiveText =false;
			GameObject dialog = GameObject.Find("SkillPanel");
			if(dialog != null){
				HighLightUI(dialog);
			}
			_textID = 1006;
		}
		
		UnitControllerManager _unitControllerManager = GameObject.FindObjectOfType<UnitControllerManager>();
		
		BattlePacketManager _battlePacketManager = GameObject.FindObjectOfType<BattlePacketManager>();
		// Sends a move-start for each hero in slot 0 that has not moved yet, then forces the
		// handler to phase 4, skipping phases 2 and 3 if it was still there.
		for( int i=0; i<manager._unitControllerManager._controllerData[0]._heroList.Length; ++i)
		{
			if(manager._unitControllerManager.GetMovedUnit(i) == false){
				
				_battlePacketManager.SeneUnitMoveStart(_unitControllerManager._controllerData[0]._heroList[i].attribute._srl);
			}
		}
		
		_dialog.Hide();
		SetDisableAlpha(1.0f);
		_phase = 4;
	}

	void SetDisableAlpha(float value){
		// The value is divided by 255, so 1.0 gives an alpha of about 0.004 and leaves the
		// blocking panel nearly invisible. The button colours are set too so hover or press states
		// do not change it.
		_disablePanel.GetComponent<UISprite>().color = new Color(1, 1, 1, value/255.0f);
		_disablePanel.GetComponent<UIButton>().hover = new Color(1, 1, 1, value/255.0f);
		_disablePanel.GetComponent<UIButton>().pressed = new Color(1, 1, 1, value/255.0f);
		_disablePanel.GetComponent<UIButton>().defaultColor = new Color(1, 1, 1, value/255.0f);
	}
}
