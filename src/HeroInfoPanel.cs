/*
 * Shows one hero's pictorial-book entry. Open activates the panel root, builds a
 * PictorialBookHeroData for the hero ID and hands that same object to the basic-info control and
 * the three sub-panels. Close drops the data, clears the basic control and the left panel, and
 * hides the root. Update must be called each frame so it can forward to the basic control. The
 * click methods pass button presses on to the basic control or the left panel.
 */
using UnityEngine;

[System.Serializable]
class HeroInfoPanel
{
	[SerializeField] GameObject									_heroInfoPanel;

	[SerializeField] HeroPictorialBookHeroInfoBasicInfoControl	_basicInfoControl;
	[SerializeField] HeroPictorialBookHeroInfoHeroInfoLeftPanel	_heroInfoLeftPanel;
	[SerializeField] HeroPictorialBookHeroInfoHeroInfoRightTopPanel		_heroInfoRightTopPanel;
	[SerializeField] HeroPictorialBookHeroInfoHeroInfoRightBottomPanel	_heroInfoRightBottomPanel;

	private PictorialBookHeroData _data;


	// ------------------------------------------------------------------
	// Constructor.
	// ------------------------------------------------------------------
	public HeroInfoPanel ()
	{
	}


	// ------------------------------------------------------------------
	// Public function.
	// ------------------------------------------------------------------
	public void Update()
	{
		if( _basicInfoControl != null ) {
			_basicInfoControl.Update();
		}
	}


	public void Open( int heroID )
	{
		NGUITools.SetActive( _heroInfoPanel, true );

		_data			= new PictorialBookHeroData();
		_data.SetData( heroID );

		// Init has to run before the basic control's Open, because Open parents the hero model
		// under the position object that Init fetches.
		_basicInfoControl.Init();
		_basicInfoControl.Open( _data );
		
		_heroInfoLeftPanel.Open( _data );

		_heroInfoRightTopPanel.Open( _data );
		_heroInfoRightBottomPanel.Open( _data );
	}


	public void Close()
	{
		_data		= null;

		_basicInfoControl.Close();
		_heroInfoLeftPanel.Close();

		NGUITools.SetActive( _heroInfoPanel, false );
	}


	// ------------------------------------------------------------------
	// 기본 우측 하단의 버튼과 연결 되어있는 함수들.
	// ------------------------------------------------------------------
	public void ClickPlayAnimationHeroModel()
	{
		_basicInfoControl.PlayAnimateHeroModel( "Victory", true );
	}


	public void ClickProfileBtn()
	{
		_heroInfoLeftPanel.ClickProfileBtn();
	}


	public void OpenSoldierInfoSubWindow()
	{
		_basicInfoControl.OpenSoldierInfoSubWindow();
	}
}
