/*
 * Runs the hero pictorial-book window, which switches between a grid of heroes and a single-hero
 * info panel. Open hides the base UI, turns off the main camera if it is enabled, shows the grid,
 * and registers ClickCloseBtn for the back button. Clicking a grid cell hides the grid, opens the
 * hero info studio and panel, and registers ClickHeroInfoBackBtn, which reverses those steps.
 * Close re-enables the stored camera and the base UI.
 */
using UnityEngine;

/// <summary>
/// HeroPictorialBookWindow.
/// </summary>
public class HeroPictorialBookWindow : UIWindowBase
{
	[SerializeField] PictorialBookPanel		_pictorialBookPanel;
	[SerializeField] HeroInfoPanel			_heroInfoPanel;

	[SerializeField] UIPanel				_panelScroll;

	Camera							_mainCamera;


	// ------------------------------------------------------------------
	// UIWindowBase.
	// ------------------------------------------------------------------
	public override void Open( UIParam param )
	{
		// A main camera is stored and disabled only if it is enabled at this point. Close turns
		// the stored camera back on.
		if( Camera.main != null && Camera.main.enabled == true ) {
			_mainCamera				= Camera.main;
			Camera.main.enabled		= false;
		}

		LimitedSingleton<BasicUI>.Instance.VisibleBaseUI( false );

		_pictorialBookPanel.Visible		= true;

		_heroInfoPanel.Close();

		_pictorialBookPanel.Open( new ClickHeroPictorialBookGridItem( ClickPictorialBookGridItem ), _panelScroll );

		// 각 오픈하는 페이지 마다 들어가야할 작업들입니다.
		// 이 작업은 윈도우를 만든 스크립트에서 합니다.
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn( new ProcessingBackBtn( ClickCloseBtn ), base.gameObject.name );
	}

	public override void Close()
	{
		if( _mainCamera != null ) {
			_mainCamera.enabled				= true;
		}

		LimitedSingleton<BasicUI>.Instance.VisibleBaseUI( true );
	}
	// ------------------------------------------------------------------


	void LateUpdate()
	{
		// The info panel is updated here only while the grid is hidden, which is the state
		// ClickPictorialBookGridItem leaves it in.
		if( _pictorialBookPanel.Visible == false )
		{
			_heroInfoPanel.Update();
		}

		if( gameObject.activeInHierarchy == true )
		{
			if( _pictorialBookPanel._bUpdateGrid == true )
			{
				_pictorialBookPanel.DoReposition();
			}
		}
	}


	/// <summary>
	/// Clicks the close button.
	/// 기본 메뉴 윈도우로 돌아가기 위한 BTN.
	/// </summary>
	public void ClickCloseBtn()
	{
		// A fresh delegate over the same method is passed in. C# delegate equality compares target
		// and method, so it matches the one registered in Open.
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn( new ProcessingBackBtn( ClickCloseBtn ) );

		LimitedSingleton<UIManager>.Instance.CloseWindow();
	}


	// 영웅 도감 페이지에서의 관련 함수.
	// ------------------------------------------------------------------
	public void ClickHeroInfoBackBtn()
	{
		// Undoes ClickPictorialBookGridItem: it drops that back-button handler, closes the info
		// panel and studio, and shows the grid again.
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn( new ProcessingBackBtn( ClickHeroInfoBackBtn ) );

		_heroInfoPanel.Close();

		LimitedSingleton<VillageController>.Instance.CloseHeroInfoStudio( true );

		_pictorialBookPanel.Visible		= true;
	}

	
	public void ClickProfileBtn()
	{
		_heroInfoPanel.ClickProfileBtn();
	}


	public void ClickPlayAnimationHeroModel()
	{
		_heroInfoPanel.ClickPlayAnimationHeroModel();
	}


	public void ClickSoldierBtn()
	{
		_heroInfoPanel.OpenSoldierInfoSubWindow();
	}
	// ------------------------------------------------------------------


	// 아이템 도감 페이지에서의 관련 함수.
	// ------------------------------------------------------------------
	public void ClickItemPictorialBookBtn()
	{
		LimitedSingleton<UIManager>.Instance.OpenWindow( UIWindow.ITEM_PICTORIAL_BOOK );
	}
	// ------------------------------------------------------------------


	// ==================================================================
	// Private function.
	// ==================================================================
	void ClickPictorialBookGridItem( int heroID )
	{
		_pictorialBookPanel.Visible		= false;

		LimitedSingleton<VillageController>.Instance.OpenHeroInfoStudio();

		_heroInfoPanel.Open( heroID );


		// 이 인포 페이지로 들어왔을 때 뒤로 버튼 관련 작업.
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn( new ProcessingBackBtn( ClickHeroInfoBackBtn ), base.gameObject.name );
	}
}
