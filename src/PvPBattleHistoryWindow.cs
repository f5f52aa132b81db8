/*
 * Drives a four-tab window: mail, siege (territory) history, match (dual) history and
 * control-match history. Each top tab method shows its own container, hides the others, highlights
 * tab index 0–3 through ClickSetTabButtton and greys the other labels, then hands off to a loader
 * for that tab. The mail loader only sends a list request; the mail controller is initialised
 * separately through SetMailData or SetMailDataWithCurrentPage. The history loaders read the
 * matching history manager on UserManager, show a no-record text when it is empty, and pass the
 * records newest first to a list component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PvPBattleHistoryWindow : UIWindowBase
{
	public enum PAGE_NUM { FIRST = 1 }	// 메일 페이지는 1부터

	#region Refs to GameObj.
	[SerializeField]
	private UILabel _mailTabLabel;
	[SerializeField]
	private UILabel _territoryTabLabel;
	[SerializeField]
	private UILabel _dualTabLabel;
	[SerializeField]
	private UILabel _rtsDualTabLabel;
	[SerializeField]
	private UIToggle _territoryDefenceToggleBtn;
	[SerializeField]
	private UIToggle _dualDefenceToggleBtn;
	[SerializeField]
	private GameObject _mailObject;
	[SerializeField]
	private MailController _mailController;
	[SerializeField]
	private GameObject _territoryHistory;
	[SerializeField]
	private GameObject _territoryDefenceHistoryListBg;
	[SerializeField]
	private GameObject _territoryOffenceHistoryListBg;
	[SerializeField]
	private GameObject _dualHistory;
	[SerializeField]
	private GameObject _dualDefenceHistoryListBg;
	[SerializeField]
	private GameObject _dualOffenceHistoryListBg;
	[SerializeField]
	private TerritoryDefenceHistoryList _territoryDefenceHistoryList;
	[SerializeField]
	private TerritoryOffenceHistoryList _territoryOffenceHistoryList;
	[SerializeField]
	private DualDefenceHistoryList _dualDefenceHistoryList;
	[SerializeField]
	private DualOffenceHistoryList _dualOffenceHistoryList;
	[SerializeField]
	private GameObject _controlDualHistory;
	[SerializeField]
	private DualOffenceHistoryList _controlDualHistoryList;
	[SerializeField]
	private GameObject _noDefenceRecordText;
	[SerializeField]
	private GameObject _noAttackRecordText;
	[SerializeField]
	private GameObject _noControlPvPRecordText;

	/// <summary>
	/// ClickSetTabButtton indexes both arrays from 0 to 3, so each needs at least four entries in
	/// tab order: mail, territory, dual, control.
	/// </summary>
	public UIPanel[] _panelTabButton; // 0 1 2 3
	public UISprite[] _spriteTabButton; // 0 1 2 3
	#endregion

	/// <summary>
	/// Opening always starts on the mail tab, which also sends the mail list request, and registers
	/// ClickCloseBtn as the back-button handler keyed by this object's name.
	/// </summary>
	public override void Open(UIParam param)
	{
		ClickMailTabBtn();
		OptionManager.Instance.ImportFuncProcessingBackBtn(new ProcessingBackBtn(ClickCloseBtn), gameObject.name);
	}

	public override void Close()
	{
	}

	public void ClickCloseBtn()
	{
		// A new delegate is built here; under C# delegate equality it equals the one registered in
		// Open, since both wrap the same method on the same target.
		OptionManager.Instance.RemoveFuncProcessingBackBtn(new ProcessingBackBtn(ClickCloseBtn));
		UIManager.Instance.CloseWindow();
	}

	public void ClickSetTabButtton(int nButtonNum)
	{
		// Only the selected tab's sprite stays active; every panel gets depth 12 either way.
		for (int ii = 0; ii < 4; ++ii)
		{
			if (ii == nButtonNum)
			{
				_panelTabButton[ii].depth = 12;
				NGUITools.SetActive(_spriteTabButton[ii].gameObject, true);
			}
			else
			{
				_panelTabButton[ii].depth = 12;
				NGUITools.SetActive(_spriteTabButton[ii].gameObject, false);
			}
		}
	}

	public void ClickMailTabBtn()
	{
		NGUITools.SetActive(_mailObject, true);
		NGUITools.SetActive(_territoryHistory, false);
		NGUITools.SetActive(_dualHistory, false);
		NGUITools.SetActive(_controlDualHistory, false);
		// The mail tab hides all three no-record texts since none of them applies to mail.
		NGUITools.SetActive(_noDefenceRecordText, false);
		NGUITools.SetActive(_noAttackRecordText, false);
		NGUITools.SetActive(_noControlPvPRecordText, false);
		ClickSetTabButtton(0);
		_mailTabLabel.color = Color.white;
		_territoryTabLabel.color = Constants.DISABLE_COLOR;
		_dualTabLabel.color = Constants.DISABLE_COLOR;
		_rtsDualTabLabel.color = Constants.DISABLE_COLOR;
		ClickAndSettingMailTabBtn();
	}

	public void ClickTerritoryTabBtn()
	{
		NGUITools.SetActive(_mailObject, false);
		NGUITools.SetActive(_territoryHistory, true);
		NGUITools.SetActive(_dualHistory, false);
		NGUITools.SetActive(_controlDualHistory, false);
		ClickSetTabButtton(1);
		_mailTabLabel.color = Constants.DISABLE_COLOR;
		_territoryTabLabel.color = Color.white;
		_dualTabLabel.color = Constants.DISABLE_COLOR;
		_rtsDualTabLabel.color = Constants.DISABLE_COLOR;
		// Setting the defence toggle on and then calling the defence loader makes defence the
		// subtab shown each time the territory tab is entered.
		_territoryDefenceToggleBtn.value = true;
		ClickTerritoryDefenceTabBtn();
	}

	public void ClickDualTabBtn()
	{
		NGUITools.SetActive(_mailObject, false);
		NGUITools.SetActive(_territoryHistory, false);
		NGUITools.SetActive(_dualHistory, true);
		NGUITools.SetActive(_controlDualHistory, false);
		ClickSetTabButtton(2);
		_mailTabLabel.color = Constants.DISABLE_COLOR;
		_dualTabLabel.color = Color.white;
		_territoryTabLabel.color = Constants.DISABLE_COLOR;
		_rtsDualTabLabel.color = Constants.DISABLE_COLOR;
		// As with the territory tab, the dual tab always reopens on its defence subtab.
		_dualDefenceToggleBtn.value = true;
		ClickDualDefenceTabBtn();
	}

	public void ClickRtsDualTabBtn()
	{
		NGUITools.SetActive(_mailObject, false);
		NGUITools.SetActive(_territoryHistory, false);
		NGUITools.SetActive(_dualHistory, false);
		NGUITools.SetActive(_controlDualHistory, true);
		// Only the defence and attack texts are hidden here; ClickControlDualTabBtn then sets the
		// control-match text itself.
		NGUITools.SetActive(_noDefenceRecordText, false);
		NGUITools.SetActive(_noAttackRecordText, false);
		ClickSetTabButtton(3);
		_mailTabLabel.color = Constants.DISABLE_COLOR;
		_dualTabLabel.color = Constants.DISABLE_COLOR;
		_territoryTabLabel.color = Constants.DISABLE_COLOR;
		_rtsDualTabLabel.color = Color.white;
		ClickControlDualTabBtn();
	}

  public void ClickAndSettingMailTabBtn()
  {
    // Only the request is sent; nothing here waits for the reply or fills the mail list.
    NetworkModule.OutPacket packet = new NetworkModule.OutPacket(
      (PacketProtocol.ECLIENTINTER) PacketProtocol.ECLIENTINTER.CI_MailListRequest
    );
    MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
  }

	public void SetMailData(int nPage)
	{
		_mailController.Init(nPage);
	}

  public void SetMailDataWithCurrentPage()
  {
    // Re-initialises the mail controller on the page it already shows, rather than resetting to a
    // fixed page.
    _mailController.Init(_mailController.nCurrentPage);
  }

  public void OpenAlarm(string strWhat, string strName)
  {
    _mailController.OpenGiftAlarm(strWhat, strName);
  }

	public void ClickTerritoryDefenceTabBtn()
	{
		NGUITools.SetActive(_territoryDefenceHistoryListBg, true);
		NGUITools.SetActive(_territoryOffenceHistoryListBg, false);
		NGUITools.SetActive(_dualDefenceHistoryListBg, false);
		NGUITools.SetActive(_dualOffenceHistoryListBg, false);

		// The dictionary values are copied into a new list so sorting does not reorder the
		// manager's own collection.
		List<CBattlePVPSiegeHistoryInfo> pvpSiegeHistory
			= new List<CBattlePVPSiegeHistoryInfo>(GSingleton<UserManager>.UniqueInstance.BattlePVPSiegeDefenseHistoryManager.dictHistory.Values);
		NGUITools.SetActive(_noControlPvPRecordText, false);
		NGUITools.SetActive(_noAttackRecordText, false);
		// The empty check runs before the sort and SetData, so the no-defence text is shown while
		// SetData still receives the empty list.
		NGUITools.SetActive(_noDefenceRecordText, (pvpSiegeHistory.Count == 0));
		// Comparing b to a sorts by dtClearTime descending: records cleared at 12:00 and 10:00 end
		// up as 12:00 then 10:00, newest first.
		pvpSiegeHistory.Sort(
			delegate(CBattlePVPSiegeHistoryInfo a, CBattlePVPSiegeHistoryInfo b)
			{
				return b.dtClearTime.CompareTo(a.dtClearTime);
			}
		);
		_territoryDefenceHistoryList.SetData(pvpSiegeHistory, -1);
	}

	public void ClickTerritoryOffenceTabBtn()
	{
		NGUITools.SetActive(_territoryDefenceHistoryListBg, false);
		NGUITools.SetActive(_territoryOffenceHistoryListBg, true);
		NGUITools.SetActive(_dualDefenceHistoryListBg, false);
		NGUITools.SetActive(_dualOffenceHistoryListBg, false);

		// The attack variant reads BattlePVPSiegeAttackHistoryManager and drives the no-attack
		// text; the other steps mirror the defence subtab.
		List<CBattlePVPSiegeHistoryInfo> pvpSiegeHistory
			= new List<CBattlePVPSiegeHistoryInfo>(GSingleton<UserManager>.UniqueInstance.BattlePVPSiegeAttackHistoryManager.dictHistory.Values);
		NGUITools.SetActive(_noControlPvPRecordText, false);
		NGUITools.SetActive(_noDefenceRecordText, false);
		NGUITools.SetActive(_noAttackRecordText, (pvpSiegeHistory.Count == 0));
		pvpSiegeHistory.Sort(
			delegate(CBattlePVPSiegeHistoryInfo a, CBattlePVPSiegeHistoryInfo b)
			{
				return b.dtClearTime.CompareTo(a.dtClearTime);
			}
		);
		_territoryOffenceHistoryList.SetData(pvpSiegeHistory, -1);
	}

	public void ClickDualDefenceTabBtn()
	{
		// Match-history subtabs reuse the same four background toggles as the siege subtabs, so
		// only the dual defence background stays active.
		NGUITools.SetActive(_territoryDefenceHistoryListBg, false);
		NGUITools.SetActive(_territoryOffenceHistoryListBg, false);
		NGUITools.SetActive(_dualDefenceHistoryListBg, true);
		NGUITools.SetActive(_dualOffenceHistoryListBg, false);

		List<CBattlePVPMatchHistoryInfo> pvpMatchHistory
			= new List<CBattlePVPMatchHistoryInfo>(GSingleton<UserManager>.UniqueInstance.BattlePVPMatchDefenseHistoryManager.dictHistory.Values);
		NGUITools.SetActive(_noControlPvPRecordText, false);
		NGUITools.SetActive(_noAttackRecordText, false);
		NGUITools.SetActive(_noDefenceRecordText, (pvpMatchHistory.Count == 0));
		pvpMatchHistory.Sort(
			delegate(CBattlePVPMatchHistoryInfo a, CBattlePVPMatchHistoryInfo b)
			{
				return b.dtClearTime.CompareTo(a.dtClearTime);
			}
		);
		_dualDefenceHistoryList.SetData(pvpMatchHistory, -1);
	}

	public void ClickDualOffenceTabBtn()
	{
		NGUITools.SetActive(_territoryDefenceHistoryListBg, false);
		NGUITools.SetActive(_territoryOffenceHistoryListBg, false);
		NGUITools.SetActive(_dualDefenceHistoryListBg, false);
		NGUITools.SetActive(_dualOffenceHistoryListBg, true);

		List<CBattlePVPMatchHistoryInfo> pvpMatchHistory
			= new List<CBattlePVPMatchHistoryInfo>(GSingleton<UserManager>.UniqueInstance.BattlePVPMatchAttackHistoryManager.dictHistory.Values);
		NGUITools.SetActive(_noControlPvPRecordText, false);
		NGUITools.SetActive(_noDefenceRecordText, false);
		NGUITools.SetActive(_noAttackRecordText, (pvpMatchHistory.Count == 0));
		pvpMatchHistory.Sort(
			delegate(CBattlePVPMatchHistoryInfo a, CBattlePVPMatchHistoryInfo b)
			{
				return b.dtClearTime.CompareTo(a.dtClearTime);
			}
		);
		_dualOffenceHistoryList.SetData(pvpMatchHistory, -1);
	}

	public void ClickControlDualTabBtn()
	{
		// Unlike the other loaders, this one toggles no list backgrounds; only the control-match
		// text and list change.
		List<CBattlePVPMatchHistoryInfo> ControlPvPMatchHistory
			= new List<CBattlePVPMatchHistoryInfo>(GSingleton<UserManager>.UniqueInstance.BattlePVPControlMatchHistoryManager.dictHistory.Values);
		NGUITools.SetActive(_noControlPvPRecordText, (ControlPvPMatchHistory.Count == 0));
		ControlPvPMatchHistory.Sort(
			delegate(CBattlePVPMatchHistoryInfo a, CBattlePVPMatchHistoryInfo b)
			{
				return b.dtClearTime.CompareTo(a.dtClearTime);
			}
		);
		_controlDualHistoryList.SetData(ControlPvPMatchHistory, -1);
	}
}
