/*
 * Drives the production window for one building. Open takes the building Srl from its parameter
 * and registers the building list with ProduceBuildingWindowManager. It then fills the producing
 * panel and the producible list, and registers the back button. Update forwards each frame to the
 * producing panel so its timers advance. A click on a producible item is first checked against the
 * production line. It then either sends a create packet or, on a food, gold or mana shortage,
 * opens a buy-resource popup whose callback replays the click as a success. Cancel and boost
 * clicks each send one packet.
 */
using UnityEngine;
using Constant;
using NetworkModule;

/// <summary>
/// Consume Item를 생산하는 UI를 담당한다
/// </summary>
public class ConsumeItemProduceWindow : UIWindowBase
{
	[SerializeField] private ProducingConsumeItemPanel _producingConsumeItemPanel;	//생산 중인 목록 판넬
	[SerializeField] private ProduceConsumeItemPanel _produceConsumeItemPanel;		//만들 수 있는 아티펙트 목록 판넬

	private int _callbackItemID;	//재화를 구매한 후 사용할 ItemID
	private int _callbackCost;		//재화를 구매한 후 콜백을 처리할 때 사용할 Cost

	/// <summary>
	/// Stays -1 until Open runs, and every create packet sends this value as the building.
	/// </summary>
	private long _buildingSrl = -1;	//클릭한 건물의 SRL

	private void Update()
	{
		_producingConsumeItemPanel.Update();
	}

	public override void Open(UIParam param)
	{
		// Open expects a ProduceBuildingWindowParam; with any other parameter type the as-cast
		// yields null and reading Srl throws.
		_buildingSrl = (param as ProduceBuildingWindowParam).Srl;
		LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(true);	//패널을 기본 상태로 전환
		ClassSingleton<ProduceBuildingWindowManager>.Instance.SetBuildingInfoList(_buildingSrl);

		//생산 중인 아티펙트 설정
		SetProducingItem(false);

		//만들 수 있는  아티팩트 목록 설정
		_produceConsumeItemPanel.Init();

		//백버튼 처리 설정하기.
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, gameObject.name);
	}

	public override void Close()
	{
		LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(false);	//복원 시킨다
		// Clears the refresh target set in ClickProduceConsumeItem, so BasicUI no longer calls
		// back into this window.
		LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
	}

	public void ClickCloseBtn()
	{
		//백버튼 처리에서 제거한다.
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn);

		LimitedSingleton<UIManager>.Instance.CloseWindow();
	}

	public void SetProducingItem(bool isUpdate)
	{
		//생산 중인 아티펙트 판넬 설정
		_producingConsumeItemPanel.SetProducingItem(_buildingSrl);

		//아티팩트 생산 목록 설정
		_produceConsumeItemPanel.ReflashConsumeItemList(isUpdate);
	}

	public void RefreshProducintItem()
	{
		//아티팩트 생산 목록 설정
		_produceConsumeItemPanel.ReflashConsumeItemList(true);
	}

	public void ClickPrevWindowBtn()
	{
		ProduceBuildingWindowParam param = new ProduceBuildingWindowParam();
		ProduceBuildingInfo info = ClassSingleton<ProduceBuildingWindowManager>.Instance.PrevBuildingInfo;

		param.Srl = info.Srl;
		LimitedSingleton<UIManager>.Instance.OpenWindow(info.UIWindowType, param);
	}

	public void ClickNextWindowBtn()
	{
		ProduceBuildingWindowParam param = new ProduceBuildingWindowParam();
		ProduceBuildingInfo info = ClassSingleton<ProduceBuildingWindowManager>.Instance.NextBuildingInfo;

		param.Srl = info.Srl;
		LimitedSingleton<UIManager>.Instance.OpenWindow(info.UIWindowType, param);
	}

	public void BuyResourceCallback()
	{
		// Replays the stored click with SUCCESS, which skips the error branch and sends the create
		// packet for the stored item.
		ClickProduceConsumeItem(_callbackItemID, ErrorCode.SUCCESS, _callbackCost);
	}

	//생산할 아이템을 클릭했을 때
	public void ClickProduceConsumeItem(int itemID, ErrorCode errorCode, int cost)
	{
		// A full line blocks the click only for items not already in production; an item already
		// on the line passes this check.
		if(_producingConsumeItemPanel.IsProducingSlotFull == true && _producingConsumeItemPanel.IsExistProducingItem(itemID) == false)
		{
			Constants.PopupErrorLineMSG(ServiceText.GetSerivceText(ServiceText.eTextID.LINE_IS_FULL));

			return;
		}
		
		if(errorCode != ErrorCode.SUCCESS)
		{
			if(errorCode == ErrorCode.NOT_ENOUGH_FOOD ||
				errorCode == ErrorCode.NOT_ENOUGH_GOLD ||
				errorCode == ErrorCode.NOT_ENOUGH_MANA)
			{
				BuyResourceRaram param = new BuyResourceRaram();
				param.Amount = cost;

				// Each shortage code picks its own ResourceType value; the three cases match the
				// three codes let in above.
				switch(errorCode)
				{
					case ErrorCode.NOT_ENOUGH_FOOD: param.ResourceType = 1; break;
					case ErrorCode.NOT_ENOUGH_GOLD: param.ResourceType = 2; break;
					case ErrorCode.NOT_ENOUGH_MANA: param.ResourceType = 3; break;
				}

				_callbackItemID = itemID;
				_callbackCost = cost;
				param._delOK = BuyResourceCallback;

				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, param);

				LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
				// Assigning RefreshProducintItem replaces any earlier target, so BasicUI's refresh
				// now recomputes this window's producible list.
				LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = RefreshProducintItem;
			}
			else
			{
				Constants.PopupErrorLineMSG(errorCode);
			}
		}
		else
		{
			OutPacket packet = new OutPacket(PacketProtocol.ECLIENTINTER.CI_CreateItem);

			packet.Encode8(_buildingSrl);
			packet.Encode4(itemID);

			// The loading popup opens only when SendPacket reports true; on false the click has no
			// visible effect.
			if(MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet) == true)
			{
				LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
			}
		}
	}

	//생산 중인 아이템을 클릭했을 때
	public void ClickProducingItem(long itemSrl)
	{
		// -1 marks no item, the value ProducingConsumeItem reports for an empty slot, so no cancel
		// packet is sent for it.
		if(itemSrl != -1)
		{
			OutPacket packet = new OutPacket(PacketProtocol.ECLIENTINTER.CI_CancelStructureMakedList);

			packet.Encode8(itemSrl);

			if(MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet) == true)
			{
				LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
			}
		}
	}

	//생산 촉진 버튼을 클릭했을 때
	public void ClickMakeBoostBtn(long itemSrl)
	{
		OutPacket packet = new OutPacket(PacketProtocol.ECLIENTINTER.CI_BoostStructureMakedList);

		packet.Encode8(itemSrl);

		if(MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet) == true)
		{
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
		}
	}
}
