/*
 * Fills one siege-defence history row and handles its replay, revenge and visit buttons.
 * ImportData hands the record to the base class and fills the row only when _data is then
 * non-null; the click handlers read _data.nSrl from that record, while the shared result display
 * and the visit request go through HistoryListItemBasic.
 */
using UnityEngine;

public class TerritoryDefenceHistoryListItem : MelmevoListItem<CBattlePVPSiegeHistoryInfo>
{
	#region Refs to Game Obj.
	[SerializeField]
	private HistoryListItemBasic _historyListItemBasic;
	[SerializeField]
	private UIProgressBar _foodProgress;
	[SerializeField]
	private UILabel _foodLabel;
	[SerializeField]
	private UIProgressBar _goldProgress;
	[SerializeField]
	private UILabel _goldLabel;
	[SerializeField]
	private UIProgressBar _manaStoneProgress;
	[SerializeField]
	private UILabel _manaStoneLabel;

	[SerializeField]
	private UIButton _revengeBtn;
	[SerializeField]
	private UILabel _destroyPercentLabel;
	#endregion

	public override void ImportData(int index, CBattlePVPSiegeHistoryInfo data)
	{
		base.ImportData(index, data);

		if (_data != null)
		{
			_historyListItemBasic.SetBattleResult(_data, true);

			// Indexes 1, 2 and 3 of the steal arrays feed the food, gold and mana-stone bars; each
			// bar is stolen over stealable, e.g. 250 of 1000 gives 0.25 while the label shows
			// ConvertCommaNnumber(250).
			_foodProgress.value  = (float)_data.nStealResourceAmount[1]
				/ (float)_data.nTotalStealableResourceAmount[1];
			_foodLabel.text = Constants.ConvertCommaNnumber(
				(int)_data.nStealResourceAmount[1]
			);
			_goldProgress.value = (float)_data.nStealResourceAmount[2]
				/ (float)_data.nTotalStealableResourceAmount[2];
			_goldLabel.text = Constants.ConvertCommaNnumber(
				(int)_data.nStealResourceAmount[2]
			);
			_manaStoneProgress.value = (float)_data.nStealResourceAmount[3]
				/ (float)_data.nTotalStealableResourceAmount[3];
			_manaStoneLabel.text = Constants.ConvertCommaNnumber(
				(int)_data.nStealResourceAmount[3]
			);

			// A nonzero btRevenge disables the revenge button and zero enables it; both branches
			// set the state, so a reused row does not keep the previous record's setting.
			if (_data.btRevenge != 0)
			{
				_revengeBtn.isEnabled = false;
			}
			else
			{
				_revengeBtn.isEnabled = true;
			}

			_destroyPercentLabel.text = string.Format("{0}%", _data.btDestroyPercent);
		}
	}

	public void ClickReplayBtn()
	{
		// A replay is requested only when no ReplayPacketSaveTransfer exists in the scene; the
		// packet is the 8-byte serial, then bytes 1 and 0.
		if (null == FindObjectOfType<ReplayPacketSaveTransfer>())
		{
			NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_GetBattleReplay);
			packet.Encode8(_data.nSrl);
			packet.Encode1(1);
			packet.Encode1(0); // Territory Defence

			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
		}
	}

	public void ClickRevengeBtn()
	{
    // Battle start type and battle type are set before the request goes out; the packet carries a
    // 4-byte 2 followed by the 8-byte record serial.
    ClassSingleton<BattleInfoManager>.Instance.BattleStartType = BattleStartType.REVENGE;
    GSingleton<UserManager>.UniqueInstance.BattleType = Constant.BATTLE_TYPE.BT_SIEGE;
    NetworkModule.OutPacket packet = new NetworkModule.OutPacket(
      (PacketProtocol.ECLIENTINTER) PacketProtocol.ECLIENTINTER.CI_RevengePVP
    );
    packet.Encode4(2);
    packet.Encode8(_data.nSrl);
    if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
    {
      UIManager.Instance.OpenLoadingPopup();
    }
  }

	public void ClickVisitBtn()
	{
		_historyListItemBasic.ClickVisitBtn();
	}
}
