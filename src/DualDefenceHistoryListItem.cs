/*
 * Fills one row of a defence history list, always mapping the defender's survivors to the user bar
 * and the attacker's to the enemy bar, and showing the remaining time as minutes:seconds. Its
 * buttons request a replay by serial, start a revenge battle, or pass the visit to
 * HistoryListItemBasic. Each button reads _data, so ImportData must have run first.
 */
using UnityEngine;

public class DualDefenceHistoryListItem : MelmevoListItem<CBattlePVPMatchHistoryInfo>
{
    #region SERIALIZE
    [SerializeField]    HistoryListItemBasic _historyListItemBasic;

    [SerializeField]    UILabel _battleTimeLabel;

    [SerializeField]    UIProgressBar _userArmyProgress;
    [SerializeField]    UILabel _userArmyLabel;

    [SerializeField]    UIProgressBar _enemyArmyProgress;
    [SerializeField]    UILabel _enemyArmyLabel;
    #endregion SERIALIZE

    public override void ImportData(int index, CBattlePVPMatchHistoryInfo data)
    {
        base.ImportData(index, data);

        if (_data != null)
        {
            _historyListItemBasic.SetBattleResult(_data, true);

            // Survivors are total minus dead: 30 defenders with 12 dead show "18/30" and a bar
            // value of 0.6.
            int leftDefence = _data.btDefenderTotalCount - _data.btDefenderDeadCount;
            int leftAttack = _data.btAttackerTotalCount - _data.btAttackerDeadCount;

            _userArmyProgress.value = (float)leftDefence / (float)_data.btDefenderTotalCount;
            _enemyArmyProgress.value = (float)leftAttack / (float)_data.btAttackerTotalCount;
            _userArmyLabel.text = string.Format("{0}/{1}", leftDefence, _data.btDefenderTotalCount);
            _enemyArmyLabel.text = string.Format("{0}/{1}", leftAttack, _data.btAttackerTotalCount);

            _battleTimeLabel.text = string.Format("{0}:{1:D2}", _data.nRemainTime / 60, _data.nRemainTime % 60);
        }
    }

    public void ClickReplayBtn()
    {
        // A replay is requested only when no ReplayPacketSaveTransfer is present. The two bytes
        // after the serial are fixed at 0.
        if (null == GameObject.FindObjectOfType<ReplayPacketSaveTransfer>())
        {
            NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_GetBattleReplay);
            outPacket.Encode8(_data.nSrl);
            outPacket.Encode1(0);   // 방어 '0'
            outPacket.Encode1(0);   // 리플레이_0 리벤지_1
            MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket);
        }
    }

    public void ClickRevengeBtn()
    {
        // Both battle modes are set before the packet goes out, whether or not the send then
        // succeeds.
        ClassSingleton<BattleInfoManager>.Instance.BattleStartType = BattleStartType.REVENGE;
        GSingleton<UserManager>.UniqueInstance.BattleType = Constant.BATTLE_TYPE.BT_MATCH;

        NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_RevengePVP);
        outPacket.Encode4(1);
        outPacket.Encode8(_data.nSrl);
        // The loading popup opens only if SendPacket reports success.
        if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket))
        {
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
        }
    }

    public void ClickVisitBtn()
    {
        _historyListItemBasic.ClickVisitBtn();
    }
}
