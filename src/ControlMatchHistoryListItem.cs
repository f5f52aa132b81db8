/*
 * Fills one row of a control-battle history list from a CBattlePVPMatchHistoryInfo record.
 * ImportData lets the base class store the record in _data, then uses the attacker serial to
 * decide whether the local user attacked. It maps attacker and defender survivor counts onto the
 * user and enemy bars, formats the remaining time, and lights stars only for a user win.
 * ClickReplayBtn reads _data.nSrl, so it relies on ImportData having run.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControlMatchHistoryListItem : MelmevoListItem<CBattlePVPMatchHistoryInfo>
{
    #region SERIAL_FIELD

    [SerializeField] private HistoryListItemBasic _historyListItemBasic;

    [SerializeField] private UILabel _battleTimeLabel;

    [SerializeField] private UIProgressBar _userArmyProgress;
    [SerializeField] private UILabel _userArmyLabel;

    [SerializeField] private UIProgressBar _enemyArmyProgress;
    [SerializeField] private UILabel _enemyArmyLabel;

    [SerializeField] private List<GameObject> _starSpriteList;

    #endregion SERIAL_FIELD

    public override void ImportData(int index, CBattlePVPMatchHistoryInfo data)
    {
        base.ImportData(index, data);

        if (_data != null)
        {
            _historyListItemBasic.SetControlBattleResult(_data);

            // A btIsAttacketWin of 1 means the attacker won. Any other value counts as a defender
            // win.
            bool isWin = data.btIsAttacketWin == 1 ? true : false;
            bool userAttack = data.nAttackerCSN == GSingleton<UserManager>.UniqueInstance.UserInfo.CSN ? true : false;
            bool isUserWin = false;

            // The user won if they attacked and the attacker won, or if they defended and the
            // attacker lost. For example, userAttack false and isWin false gives true.
            if ((userAttack && isWin) || (!userAttack && !isWin))
            {
                isUserWin = true;
            }

            // Survivors are total minus dead: 20 total with 5 dead shows "15/20" and a bar value
            // of 0.75. The user side takes the attacker's counts here and the defender's counts in
            // the else branch.
            if (userAttack)
            {
                int leftAttack = _data.btAttackerTotalCount - _data.btAttackerDeadCount;
                int leftDefence = _data.btDefenderTotalCount - _data.btDefenderDeadCount;
                
                _userArmyProgress.value = (float)leftAttack / (float)_data.btAttackerTotalCount;
                _enemyArmyProgress.value = (float)leftDefence / (float)_data.btDefenderTotalCount;
                _userArmyLabel.text = string.Format("{0}/{1}", leftAttack, _data.btAttackerTotalCount);
                _enemyArmyLabel.text = string.Format("{0}/{1}", leftDefence, _data.btDefenderTotalCount);
            }
            else
            {
                int leftDefence = _data.btDefenderTotalCount - _data.btDefenderDeadCount;
                int leftAttack = _data.btAttackerTotalCount - _data.btAttackerDeadCount;

                _userArmyProgress.value = (float)leftDefence / (float)_data.btDefenderTotalCount;
                _enemyArmyProgress.value = (float)leftAttack / (float)_data.btAttackerTotalCount;
                _userArmyLabel.text = string.Format("{0}/{1}", leftDefence, _data.btDefenderTotalCount);
                _enemyArmyLabel.text = string.Format("{0}/{1}", leftAttack, _data.btAttackerTotalCount);
            }

            // nRemainTime is split into minutes and two-digit seconds, so 125 gives "2:05".
            _battleTimeLabel.text = string.Format("{0}:{1:D2}", _data.nRemainTime / 60, _data.nRemainTime % 60);

            // Every star is hidden first so none from an earlier call remains. The first
            // btStarCount stars are then shown, but only for a user win.
            for (int i = 0; i < _starSpriteList.Count; i++)
            {
                NGUITools.SetActive(_starSpriteList[i], false);
            }

            if (isUserWin)
            {
                for (int i = 0; i < _data.btStarCount; i++)
                {
                    NGUITools.SetActive(_starSpriteList[i], true);
                }
            }
        }
    }

    public void ClickReplayBtn()
    {
        // The request is sent only while no ReplayPacketSaveTransfer exists in the scene.
        if (null == GameObject.FindObjectOfType<ReplayPacketSaveTransfer>())
        {
            NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_GetControlBattleReplay);
            outPacket.Encode8(_data.nSrl);
            MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket);
        }
    }

    public void ClickVisitBtn()
    {
        _historyListItemBasic.ClickVisitBtn();
    }
}
