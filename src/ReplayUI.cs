/*
 * Drives the NGUI overlay of a battle replay. Awake caches child widgets by fixed hierarchy paths,
 * and InitUI must then receive the ReplaySceneManager before the clock shows anything, because
 * SetTimeLabel reads its flowTime on every LateUpdate. Outside callers push in health bars, stars
 * and soldier counts. SetGameResult picks a result layout, waits a second, hides the battle
 * widgets and fills the result panel, then auto-confirms ten seconds later. Confirming or giving
 * up clears the PVP flags, loads the territory scene and destroys this object, the replay
 * manager's objects and any ReplayPacketSaveTransfer; Time.timeScale is shared with SpeedControl
 * and reset to 1 on the way out.
 */
using UnityEngine;
using System.Collections;

public class ReplayUI : MonoBehaviour
{
	private UIRoot _uiRoot;
	private ReplaySceneManager _replaySceneManager;
	private UILabel _timeLabel;

	private UISprite _star1Sprite;
	private UISprite _star2Sprite;
	private UISprite _star3Sprite;

	private UIProgressBar _blueProgressBar;
	private UIProgressBar _redProgressBar;

	private BattlePopup _battlePopup;
	private BattlePopup _disconnectPopup;
	private UIButton _giveUpButton;
	private UIButton _autoButton;
	private GameObject _hudObject;
	private UISprite _whiteEffectSprite;
	private TweenAlpha _whiteEffectTween;
	private BattleResult _reusltPanel;

	[SerializeField]
	private GameObject _autoEffectObject;

	[HideInInspector]
	public SelectedPortrait _bigPortrait;

	private GameObject _objectBackground;

	/// <summary>
	/// SetTimeLabel overwrites these from flowTime; VisibleResultPanel turns them into the elapsed
	/// seconds sent to the result panel.
	/// </summary>
	private int _minute = 0;
	private int _second = 0;
	/// <summary>
	/// Last second written to the label, so the text is rebuilt only when the second changes.
	/// </summary>
	private int _preSecond;
	/// <summary>
	/// Flashes still to play; StartAlphaEnd counts it down.
	/// </summary>
	private int _alphaPlayCount = 0;
	private bool _isGameWin;

	/// <summary>
	/// Every lookup below uses a fixed child path, so renaming or moving a child in the prefab
	/// makes Awake fail at that line.
	/// </summary>
	void Awake()
	{
		// Destroy()를 하지 않고 Scene을 재시작하기 위함
		DontDestroyOnLoad(gameObject);

		_uiRoot = GetComponent<UIRoot>();

		_whiteEffectSprite = transform.FindChild("WhiteEffectSprite").GetComponent<UISprite>();
		// Sized to the UIRoot's manual resolution so the flash covers the whole screen.
		_whiteEffectSprite.width = _uiRoot.manualWidth;
		_whiteEffectSprite.height = _uiRoot.manualHeight;
		_whiteEffectTween = _whiteEffectSprite.GetComponent<TweenAlpha>();
		// Each finished fade calls StartAlphaEnd, which chains the next flash.
		_whiteEffectTween.AddOnFinished(StartAlphaEnd);

		_reusltPanel = transform.FindChild("ResultSprite").GetComponent<BattleResult>();

		_timeLabel = transform.FindChild("HUDObject/TimeBackgroundSprite/TimeLabel").GetComponent<UILabel>();

		_star1Sprite = transform.FindChild("HUDObject/TimeBackgroundSprite/Star1Sprite").GetComponent<UISprite>();
		_star2Sprite = transform.FindChild("HUDObject/TimeBackgroundSprite/Star2Sprite").GetComponent<UISprite>();
		_star3Sprite = transform.FindChild("HUDObject/TimeBackgroundSprite/Star3Sprite").GetComponent<UISprite>();

		_redProgressBar = transform.FindChild("HUDObject/RedHealthSprite").GetComponent<UIProgressBar>();
		_blueProgressBar = transform.FindChild("HUDObject/BlueHealthSprite").GetComponent<UIProgressBar>();

		_bigPortrait = transform.FindChild("BigPortrait").GetComponent<SelectedPortrait>();

		_giveUpButton = transform.FindChild("GiveUpButton").GetComponent<UIButton>();

		_battlePopup = transform.FindChild("PopupSprite").GetComponent<BattlePopup>();
		_hudObject = transform.FindChild("HUDObject").gameObject;
		_battlePopup.gameObject.SetActive(false);

		_disconnectPopup = transform.FindChild("DisconnectPopupSprite").GetComponent<BattlePopup>();
		_disconnectPopup.gameObject.SetActive(false);

		_autoButton = transform.FindChild("AutoButton").GetComponent<UIButton>();

		_objectBackground = transform.FindChild("BgPanel").gameObject;
	}

	public void OnDestroy()
	{
		// SpeedControl may have left the game at double speed, so leaving the replay restores
		// normal time.
		Time.timeScale = 1.0f;
	}

	/// <summary>
	/// Hides the battle widgets only; the result panel and disconnect popup are left for the caller
	/// to show.
	/// </summary>
	public void DisableBattleUI()
	{
		NGUITools.SetActive(_hudObject, false);
		NGUITools.SetActive(_bigPortrait.gameObject, false);
		NGUITools.SetActive(_giveUpButton.gameObject, false);
		NGUITools.SetActive(_battlePopup.gameObject, false);
		NGUITools.SetActive(_whiteEffectSprite.gameObject, false);
		NGUITools.SetActive(_autoButton.gameObject, false);
		NGUITools.SetActive(_objectBackground, false);
		_autoEffectObject.SetActive(false);
	}

	public void DisableLoadingTexture()
	{
		if (_objectBackground != null)
		{
			NGUITools.SetActive(_objectBackground, false);
		}
	}

	public void InitUI(ReplaySceneManager replaySceneManager)
	{
		_replaySceneManager = replaySceneManager;
		// Fetches the UIRoot again if it is not already cached.
		if(_uiRoot == null)
			_uiRoot = GetComponent<UIRoot>();

		// Siege replays label both sides with name, fame and rank; other types label only the blue
		// side and hide the red name.
		if (_replaySceneManager._saveManager._battleType == Constant.BATTLE_TYPE.BT_SIEGE)		// 인원점령모드
		{
			_minute = 3;
			_second = 0;

			UILabel leftPlayerLabel = transform.FindChild("HUDObject/BlueHealthSprite/NameLabel").GetComponent<UILabel>();
			leftPlayerLabel.text = replaySceneManager._saveManager._userName + " " + Constants.GetFameName(replaySceneManager._saveManager._userFame)
								   + " / " + Constants.GetRankName(replaySceneManager._saveManager._userRankPoint);

			UILabel rightPlayerLabel = transform.FindChild("HUDObject/RedHealthSprite/NameLabel").GetComponent<UILabel>();
			rightPlayerLabel.text = replaySceneManager._saveManager._enemyName + " " + Constants.GetFameName(replaySceneManager._saveManager._enemyFame)
									+ " / " + Constants.GetRankName(replaySceneManager._saveManager._enemyRankPoint);
		}
		else				// 쟁영지선점모드
		{
			_minute = 2;
			_second = 30;

			transform.FindChild("HUDObject/RedHealthSprite/NameLabel").gameObject.SetActive(false);
		}

		SetTimeLabel();
		// Set after the refresh above so the next LateUpdate rewrites the label even if the second
		// has not changed.
		_preSecond = -1;

		_whiteEffectSprite.gameObject.SetActive(false);
	}

	/// <summary>
	/// Plays one fade toward a random peak alpha between 0.5 and 0.8; on finish StartAlphaEnd
	/// decrements and calls back here, so StartAlpha(3) gives three flashes and zero or less gives
	/// none.
	/// </summary>
	public void StartAlpha(int playCount)
	{
		_alphaPlayCount = playCount;
		if (_alphaPlayCount > 0)
		{
			_whiteEffectSprite.gameObject.SetActive(true);
			_whiteEffectTween.to = Random.Range(0.5f, 0.8f);
			_whiteEffectTween.ResetToBeginning();
			_whiteEffectTween.PlayForward();
		}
	}

	private void StartAlphaEnd()
	{
		_alphaPlayCount--;
		_whiteEffectSprite.gameObject.SetActive(false);
		StartAlpha(_alphaPlayCount);
	}

	public void SetBlueEnergy(float number, float total)
	{
		// Fill is the ratio, e.g. 30 of 120 gives 0.25.
		_blueProgressBar.value = number / total;
	}
	
	public void SetRedEnergy(float number, float total)
	{
		_redProgressBar.value = number / total;
	}
	
	private void SetTimeLabel()
	{
		if (_replaySceneManager != null)
		{
			// Example: flowTime 135.7 gives second 15 and minute 2, shown as "2 : 15".
			_second = (int)(_replaySceneManager.flowTime % 60f);
			if (_preSecond != _second)
			{
				_minute = (int)(_replaySceneManager.flowTime / 60f);
				_timeLabel.text = _minute + " : " + _second.ToString("00");
				_preSecond = _second;
			}
		}
	}
	
	public void SetStealResource(Constant.RESOURCE_TYPE type, int amount)
	{		
	}
	
	public void SetSoldierProgressBar(int group, int count)
	{
		_bigPortrait.SetSoldierCount(count);
	}

	/// <summary>
	/// The first num stars get "img_star1" and the rest "img_star2"; a value outside 0 to 3 leaves
	/// all three sprites unchanged.
	/// </summary>
	public void ShowStarCount(int num) 
	{
		if (num == 0)
        {
			_star1Sprite.spriteName = "img_star2";
			_star2Sprite.spriteName = "img_star2";
			_star3Sprite.spriteName = "img_star2";
		}
		else if (num == 1)
        {
			_star1Sprite.spriteName = "img_star1";
			_star2Sprite.spriteName = "img_star2";
			_star3Sprite.spriteName = "img_star2";
		}
		else if (num == 2)
        {
			_star1Sprite.spriteName = "img_star1";
			_star2Sprite.spriteName = "img_star1";
			_star3Sprite.spriteName = "img_star2";
		}
		else if (num == 3)
        {
			_star1Sprite.spriteName = "img_star1";
			_star2Sprite.spriteName = "img_star1";
			_star3Sprite.spriteName = "img_star1";
		}
	}

	public void SetGameResult(bool isWin, int star, int gold, int food, int mana, int honor, int fightMoney, int remainSoldier, int totalSoldier)
	{
		// Restores normal speed before the scaled one-second wait and ten-second auto-confirm
		// start, so a 2x replay does not halve them.
		Time.timeScale = 1f;

		_isGameWin = isWin;

		BattleResult.ResultType resultType = BattleResult.ResultType.NetworkTerritory;

		// A start type not listed here, or REVENGE with a battle type other than match or siege,
		// keeps the NetworkTerritory default.
		switch (ClassSingleton<BattleInfoManager>.Instance.BattleStartType)
		{
		case BattleStartType.REVENGE:
			if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_MATCH)
			{
				resultType = BattleResult.ResultType.NetworkOther;
			}
			else if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE)
			{
				resultType = BattleResult.ResultType.NetworkTerritory;
			}
			break;
		case BattleStartType.TERRITORY:
			resultType = BattleResult.ResultType.NetworkTerritory;
			break;
		case BattleStartType.HEROWAR:
			resultType = BattleResult.ResultType.SoloOther;
			break;
		case BattleStartType.DUAL:
			resultType = BattleResult.ResultType.NetworkOther;
			break;
		case BattleStartType.SUPPRESSION:
			if (GSingleton<UserManager>.UniqueInstance.BattleType == Constant.BATTLE_TYPE.BT_SIEGE)
			{
				resultType = BattleResult.ResultType.SoloTerritory;
			}
			else
			{
				resultType = BattleResult.ResultType.SoloOther;
			}
			break;
		}
		
		StartCoroutine(VisibleResultPanel(isWin, star, gold, food, mana, honor, fightMoney, remainSoldier, totalSoldier, resultType));
	}

	private IEnumerator VisibleResultPanel(bool isWin, int star, int gold, int food, int mana, int honor, int fightMoney, int remainSoldier, int totalSoldier, BattleResult.ResultType battleResultTpye)
	{
		yield return new WaitForSeconds(1.0f);
		
		DisableBattleUI();
		NGUITools.SetActive(_reusltPanel.gameObject, true);
		if (isWin)
		{
			// Elapsed time in seconds, e.g. 2 minutes 15 seconds gives 135.
			_reusltPanel.SetResult(battleResultTpye, isWin, star, _minute * 60 + _second, gold, food, mana, honor, fightMoney, remainSoldier, totalSoldier);
		}
		else
		{
			_reusltPanel.SetResult(battleResultTpye, isWin, star, _minute * 60 + _second, gold, food, mana, honor, fightMoney, remainSoldier, totalSoldier);
		}

		// Leaves the screen by itself after ten seconds of scaled time unless the player confirms
		// first.
		Invoke ("ClickResultConfirm", 10.0f);
	}

	public void SetBonusResource(int gold, int food, int mana, int honor)
	{
		StartCoroutine(SetBonusResourceCoroutine(gold, food, mana, honor));
	}
	
	private IEnumerator SetBonusResourceCoroutine(int gold, int food, int mana, int honor)
	{
		// Waits 0.3 seconds longer than VisibleResultPanel, so a call made in the same frame as
		// SetGameResult lands after the result panel is filled.
		yield return new WaitForSeconds(1.3f);

		if (_reusltPanel != null)
		{
			// Bonus appears only when gold, food or mana is positive; honor alone shows nothing.
			if (gold > 0 || food > 0 || mana > 0)
			{
				_reusltPanel.SetBonusResult(honor, ClassSingleton<LordManager>.Instance.Rank, gold, food, mana);
			}
		}
	}

	/// <summary>
	/// Shared by the result confirm, the timed Invoke and the give-up popup; it requests the scene
	/// load first, then restores time scale and tears down the replay objects.
	/// </summary>
	public void ClickResultConfirm()
	{
		GSingleton<UserManager>.UniqueInstance.nPVPControlAttackerCSN = 0;
		GSingleton<UserManager>.UniqueInstance.bIsPVPControl = false;

		ClassSingleton<SceneLoader>.Instance.LoadScene("TerritoryManage01");

		Time.timeScale = 1.0f;

		_replaySceneManager._replayStart = false;
		_replaySceneManager.DestroyGameObject();
		Destroy(gameObject);

		ReplayPacketSaveTransfer saveReplay = FindObjectOfType<ReplayPacketSaveTransfer>();
		if (saveReplay != null)
		{
			Destroy(saveReplay.gameObject);
		}

    }

	public void ClickGiveUp()
	{
		// Confirming ends the replay through ClickResultConfirm; cancelling calls GiveUpCancel,
		// which does nothing.
		_battlePopup.OpenPopup(ServiceText.GetSerivceText(ServiceText.eTextID.CONFIRM_STOP_VIEW, null), ClickResultConfirm, GiveUpCancel);
	}

	public void GiveUpCancel()
	{
	}

	/// <summary>
	/// Toggles between 1x and 2x, using 1.5 as the dividing line; the button sprite and effect
	/// change only when the effect object is assigned.
	/// </summary>
	public void SpeedControl()
	{

		if(Time.timeScale > 1.5f)
		{
			Time.timeScale = 1.0f;

			if(_autoEffectObject != null)
			{
				_autoButton.normalSprite = "btn_menu";
				_autoEffectObject.SetActive(false);
			}
		}
		else
		{
			Time.timeScale = 2.0f; 
			if(_autoEffectObject != null)
			{
				_autoButton.normalSprite = "Btn_AUTO_on";
				_autoEffectObject.SetActive(true);
			}
		}
	}

	private void LateUpdate()
	{
		// Runs every frame after Update, so the clock follows flowTime as advanced during that
		// frame.
		SetTimeLabel();
	}
	
	public void OpenDisconnectPopup(BattlePopup.ConfirmFunction confirmButton)
	{
		// Clears the result panel and battle widgets, then shows string 1004 with the caller's
		// confirm action and no cancel action.
		NGUITools.SetActive(_reusltPanel.gameObject, false);
		DisableBattleUI();
		_disconnectPopup.OpenPopup(GSingleton<StringTable>.UniqueInstance.GetString(1004, false), confirmButton, null);
	}
}
