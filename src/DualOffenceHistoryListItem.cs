/*
 * Fills one row of a PVP match history list from a CBattlePVPMatchHistoryInfo. The shared
 * HistoryListItemBasic sets the result background and the opponent's details. This class adds the
 * surviving-unit bars and counts for both sides, the remaining time and the star sprites.
 * ImportData must run before either button handler: the replay request reads _data, and the visit
 * request uses the target that SetBattleResult stored inside the helper.
 */
using System.Collections.Generic;

using UnityEngine;

public class DualOffenceHistoryListItem : MelmevoListItem<CBattlePVPMatchHistoryInfo>
{
    [SerializeField]
    HistoryListItemBasic _historyListItemBasic;
    [SerializeField]
    UILabel _battleTimeLabel;
    [SerializeField]
    UIProgressBar _userArmyProgress;
    [SerializeField]
    UILabel _userArmyLabel;
    [SerializeField]
    UIProgressBar _enemyArmyProgress;
    [SerializeField]
    UILabel _enemyArmyLabel;
    [SerializeField]
    List<GameObject> _starSpriteList = null;

    public override void ImportData(int index, CBattlePVPMatchHistoryInfo data)
    {
        base.ImportData(index, data);

        if (_data != null)
        {
            // Passing false selects the offence layout, so the defender is shown as the opponent
            // and the background follows the attacker's result.
            _historyListItemBasic.SetBattleResult(_data, false);

            // Alive counts are totals minus deaths. With 5 total and 2 dead, the count is 3, the
            // bar value is 3/5 = 0.6 and the label reads "3/5".
            int userArmyAliveHeroCount = _data.btAttackerTotalCount - _data.btAttackerDeadCount;
            int enemyArmyAliveHeroCount = _data.btDefenderTotalCount - _data.btDefenderDeadCount;
            _userArmyProgress.value = (float)userArmyAliveHeroCount / (float)_data.btAttackerTotalCount;
            _enemyArmyProgress.value = (float)enemyArmyAliveHeroCount / (float)_data.btDefenderTotalCount;
            _userArmyLabel.text = string.Format("{0}/{1}", userArmyAliveHeroCount, _data.btAttackerTotalCount);
            _enemyArmyLabel.text = string.Format("{0}/{1}", enemyArmyAliveHeroCount, _data.btDefenderTotalCount);

            // Integer division and remainder split nRemainTime into minutes and seconds, so 125
            // becomes 2 and 5.
            _battleTimeLabel.text = string.Format("{0}:{1}", (int)(_data.nRemainTime / 60), (int)(_data.nRemainTime % 60));

            // All stars are hidden first so a reused row keeps none from earlier data. Only on an
            // attacker win are the first btStarCount stars shown again.
            for (int count = 0; count < _starSpriteList.Count; count++)
            {
                NGUITools.SetActive(_starSpriteList[count], false);
            }
            bool isWin = (_data.btIsAttacketWin == 1) ? true : false;
            if (isWin)
            {
                for (int count = 0; count < _data.btStarCount; count++)
                {
                    NGUITools.SetActive(_starSpriteList[count], true);
                }
            }

        }
    }

    public void ClickReplayBtn()
    {
        // A replay is requested only while no ReplayPacketSaveTransfer exists in the scene.
        if (null == FindObjectOfType<ReplayPacketSaveTransfer>())
        {
            // Packet Send
            NetworkModule.OutPacket bpRankingInfoRequestPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_GetBattleReplay);

            // The request carries the match's nSrl as 8 bytes, followed by two single-byte values.
            bpRankingInfoRequestPacket.Encode8(_data.nSrl);
            bpRankingInfoRequestPacket.Encode1((byte)0);
            bpRankingInfoRequestPacket.Encode1((byte)1);

            MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(bpRankingInfoRequestPacket);
        }
    }

    public void ClickVisitBtn()
    {
        // Visits whichever opponent the helper recorded in ImportData.
        _historyListItemBasic.ClickVisitBtn();
    }
}
