/*
 * Runs the soldier-training window for one building: it pairs a panel of soldiers in production
 * with a panel of heroes that can start training, and turns button clicks into create, cancel and
 * boost packets. Open must come first because it stores the building serial that later packets and
 * the producing panel use. When food or mana runs short, a buy-resource popup opens; its OK
 * callback replays the create request as a success, using the hero and cost kept in the callback
 * fields.
 */
using UnityEngine;

public class TrainingSoldierWindow : UIWindowBase
{
	[SerializeField]
	ProducingSoldierPanel _producingSoldierPanel = null;

	[SerializeField]
	ProduceSoldierPanel _produceSoldierPanel = null;
	
	/// <summary>
	/// Hero serial and cost saved while the buy-resource popup is open, for ProduceSoldierCallback
	/// to reuse.
	/// </summary>
	long	_callbackHeroSrl;
	int		_callbackCost;

	long	_buildingSrl = -1;

	/// <summary>
	/// Non-null while a buy-resource popup is open; it stops a second popup from stacking on top of
	/// it.
	/// </summary>
	PopupUIWindowBase _currentWindow = null;	

	void Update()
	{
    	_producingSoldierPanel.Update();
	}

	public override void Open(UIParam param)
	{
		// The param must be a ProduceBuildingWindowParam; any other type makes the cast yield null
		// and the Srl access throw.
		_buildingSrl = (param as ProduceBuildingWindowParam).Srl;

		LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(true);
		
		ClassSingleton<ProduceBuildingWindowManager>.Instance.SetBuildingInfoList(_buildingSrl);
		// Passing false rebuilds the hero list from scratch instead of only refreshing existing
		// entries.
		SetProducingItem(false);
		_produceSoldierPanel.Init();
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, this.gameObject.name);
	}

	public override void Close()
	{
		LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(false);
		// Clears the refresh hook that ClickProduceSoldier may have set, so resource updates stop
		// calling into this closed window.
		LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
	}
	
	public void ClickCloseBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);
		LimitedSingleton<UIManager>.Instance.CloseWindow();
	}

	public void SetProducingItem(bool isUpdate)
	{
		_producingSoldierPanel.SetProducingItem(_buildingSrl);
		_produceSoldierPanel.ReflashSoldierList(isUpdate);
	}
	
	public void RefreshProducingItem()
	{
		_produceSoldierPanel.ReflashSoldierList(true);
	}
	
	public void ClickPrevWindowBtn()
	{
		ProduceBuildingWindowParam param = new ProduceBuildingWindowParam();
		
		// The building manager, filled in Open, supplies the neighbouring building; its window
		// type decides which window opens next.
		ProduceBuildingInfo info	= ClassSingleton<ProduceBuildingWindowManager>.Instance.PrevBuildingInfo;
		
		param.Srl = info.Srl;
		
		LimitedSingleton<UIManager>.Instance.OpenWindow(info.UIWindowType, param);
	}
	
	public void ClickNextWindowBtn()
	{
		ProduceBuildingWindowParam param = new ProduceBuildingWindowParam();
		
		ProduceBuildingInfo info	= ClassSingleton<ProduceBuildingWindowManager>.Instance.NextBuildingInfo;
		
		param.Srl = info.Srl;
		
		LimitedSingleton<UIManager>.Instance.OpenWindow(info.UIWindowType, param);
	}

	public void ProduceSoldierCallback()
	{
		// Called once resources have been bought, so the request is replayed with SUCCESS and goes
		// directly to the send branch.
		ClickProduceSoldier(_callbackHeroSrl, Constant.ErrorCode.SUCCESS, _callbackCost);
	}

	public void ClickProduceSoldier(long heroSrl, Constant.ErrorCode errorCode, int cost)
	{
		// When every production slot is taken, a request is still allowed if this hero is already
		// in production.
		if( true == _producingSoldierPanel.IsProducingSlotFull && false == _producingSoldierPanel.IsExistProducingSoldier(heroSrl) )
		{
			Constants.PopupErrorLineMSG(ServiceText.GetSerivceText(ServiceText.eTextID.LINE_IS_FULL));
			return;
		}
		
		if( Constant.ErrorCode.SUCCESS != errorCode )
		{
			// Only food and mana shortages offer a purchase; every other error just shows its
			// message.
			if( errorCode == Constant.ErrorCode.NOT_ENOUGH_FOOD || errorCode == Constant.ErrorCode.NOT_ENOUGH_MANA )
			{
				if( null != _currentWindow )	return;
				
				BuyResourceRaram param = new BuyResourceRaram();
				param.Amount = cost;

				switch( errorCode )
				{
				// Food and mana map to different ResourceType codes for the purchase popup.
				case Constant.ErrorCode.NOT_ENOUGH_FOOD:	param.ResourceType = 1;	break;
				case Constant.ErrorCode.NOT_ENOUGH_MANA:	param.ResourceType = 3; 	break;
				}

				_callbackHeroSrl = heroSrl;
				_callbackCost = cost;
				param._delOK = ProduceSoldierCallback;
				_currentWindow = LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, param);
				(_currentWindow as BuyResourcePopupWindow)._doCloseAction = ()
					=> 
					{
						// Clearing the field on close allows the next shortage to open a new
						// popup.
						_currentWindow = null;
					};

				LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
				// Set to null first and then assigned, so this window's refresh is the only
				// handler left.
				LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = RefreshProducingItem;			
			}
			else
			{
				Constants.PopupErrorLineMSG(errorCode);
				return;
			}			
		}
		else
		{
			//make send packet
			NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_CreateSoldier);
			// The building serial goes before the hero serial, each written as an 8-byte value.
			packet.Encode8(_buildingSrl);
			packet.Encode8(heroSrl);
			// The loading popup opens only when the send reports success, so a failed send leaves
			// the UI as it was.
			if( true == MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet) )
			{
				LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
			}
		}	
	}
	
	public void ClickProducingSoldier(long itemSrl)
	{
		// -1 marks a slot with no item, and no cancel request is sent for it.
		if( -1 != itemSrl )
		{
			NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_CancelStructureMakedList);
			packet.Encode8(itemSrl);
			if( true == MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet) )
			{
				LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
			}
		}
	}
	
	public void ClickMakeBoostBtn(long itemSrl)
	{
		NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_BoostStructureMakedList);
		packet.Encode8(itemSrl);
		if( true == MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet) )
		{
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
		}
	}
}
