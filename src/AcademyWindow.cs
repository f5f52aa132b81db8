/*
 * Window that shows either the research selection panel or the in-progress research panel. Open
 * picks one by whether the research manager has a current update. Its Update drives the
 * in-progress panel's countdown each frame, and its button handlers forward to the panel that owns
 * each action. Open registers ClickCloseBtn as the back-button handler under the window's name,
 * and ClickCloseBtn removes it again before closing. The prev and next buttons open the
 * neighbouring building's window, taken from the building list that Open loads for this building's
 * serial.
 */
using UnityEngine;

public class AcademyWindow : UIWindowBase
{
	[SerializeField] UILabel _titleLabel = null;

	[SerializeField] DevelopPanel _developPanel = null;
	[SerializeField] DevelopingPanel _developingPanel = null;

	long _buildingSrl = -1;

	void Update()
	{
		// Runs every frame, but DevelopingPanel.Update does nothing while its panel object is
		// inactive.
		_developingPanel.Update();
	}

	public override void Open(UIParam param)
	{
		_titleLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.RESEARCH_STRING, null);

		// Expects a ProduceBuildingWindowParam; with any other type the cast gives null and this
		// line throws.
		_buildingSrl = (param as ProduceBuildingWindowParam).Srl;
		LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(true);

		// Must run before the prev and next buttons are used, since they read PrevBuildingInfo and
		// NextBuildingInfo from this list.
		ClassSingleton<ProduceBuildingWindowManager>.Instance.SetBuildingInfoList(_buildingSrl);

		CResearchManager researchManager = GSingleton<UserManager>.UniqueInstance.ResearchManager;
		if(researchManager.pCurrentUpdate != null)
		{
			OpenDevelopingPanel();
		}
		else
		{
			OpenDevelopPanel();
		}

		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, name);
	}

	public override void Close()
	{
		_developPanel.Close();
		_developingPanel.Close();
		// Undoes the disable panel that Open turned on and clears the refresh target.
		LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(false);
		LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
	}

	public void OpenDevelopPanel()
	{
		_developingPanel.Close();
		_developPanel.Open();
	}

	public void OpenDevelopingPanel()
	{
		_developPanel.Close();
		_developingPanel.Open();
	}

	public void ClickCloseBtn()
	{
		// Unregistered before closing so the back button no longer routes to this window.
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);

		LimitedSingleton<UIManager>.Instance.CloseWindow();
	}

	public void ClickPrevWindowBtn()
	{
		ProduceBuildingWindowParam param = new ProduceBuildingWindowParam();

		ProduceBuildingInfo bd = ClassSingleton<ProduceBuildingWindowManager>.Instance.PrevBuildingInfo;
		param.Srl = bd.Srl;

		LimitedSingleton<UIManager>.Instance.OpenWindow(bd.UIWindowType, param);
	}

	public void ClickNextWindowBtn()
	{
		ProduceBuildingWindowParam param = new ProduceBuildingWindowParam();
		
		ProduceBuildingInfo bd = ClassSingleton<ProduceBuildingWindowManager>.Instance.NextBuildingInfo;
		param.Srl = bd.Srl;
		
		LimitedSingleton<UIManager>.Instance.OpenWindow(bd.UIWindowType, param);
	}

	public void ClickCancelBtn()
	{
		_developingPanel.ClickCancelBtn();
	}

	public void ClickMakeBoostBtn()
	{
		_developingPanel.ClickMakeBoostBtn();
	}

	//병사 정보 창 표시를 위한 클릭한 버튼에 대한 정보 처리 
	public void ClickSoldierInfoBtn(int id)
	{
		_developPanel.ClickSoldierInfoBtn(id);
	}

	//소모 아이템 정보 창 표시를 위한 클릭한 버튼에 대한 정보 처리 
	public void ClickItemInfoBtn(int id)
	{
		_developPanel.ClickItemInfoBtn(id);
	}
}
