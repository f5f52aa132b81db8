/*
 * Serializable helper embedded in history list items. It fills the shared result widgets from
 * siege or match history records: success or fail background, opponent name with fame and rank
 * names, fame, fame gained, level and clear time. Each Set method also records the opponent's CSN
 * in _targetSrl, which ClickVisitBtn later sends to request that opponent's structure. A Set
 * method must therefore run first, or the int default of 0 is sent. The two SetBattleResult
 * overloads apply the same mapping to different record types, while SetControlBattleResult picks
 * the side by comparing the attacker with the logged-in user.
 */
using UnityEngine;

[System.Serializable]
public class HistoryListItemBasic
{
    [SerializeField]
    GameObject _successBg;
    [SerializeField]
    GameObject _failBg;
    [SerializeField]
    UILabel _nameLabel;
    [SerializeField]
    UILabel _levelLabel;
    [SerializeField]
    UILabel _fameLabel;
    [SerializeField]
    UILabel _getFameLabel;
    [SerializeField]
    UILabel _timeLabel;

    /// <summary>
    /// Opponent CSN written by the most recent Set call and read only by ClickVisitBtn.
    /// </summary>
    int _targetSrl;

    #region CBattlePVPSiegeHistoryInfo
    /// <summary>
    /// Caller states the side through defenceSide; nothing in the record is checked to confirm it.
    /// </summary>
    public void SetBattleResult(CBattlePVPSiegeHistoryInfo info, bool defenceSide)
    {
        // Only a value of 1 counts as an attacker win; any other value is treated as an attacker
        // loss.
        bool isWin = (info.btIsAttacketWin == 1) ? true : false;

        // Defence side: the backgrounds are inverted because an attacker win is a defender loss.
        // The attacker is the opponent, and the fame gained shown is the defender's
        // nDefenderAddFame.
        if (defenceSide) // Defence Side
        {
            NGUITools.SetActive(_successBg, !isWin);
            NGUITools.SetActive(_failBg, isWin);

            _targetSrl = info.nAttackerCSN;
            _nameLabel.text = string.Format("{0} {1} / {2}", info.szAttackerName, Constants.GetFameName(info.nAttackerFame), Constants.GetRankName(info.nAttackerFame));
            _fameLabel.text = string.Format("{0}", info.nAttackerFame);
            _getFameLabel.text = string.Format("{0}", info.nDefenderAddFame);
            _levelLabel.text = string.Format("{0}", info.nAttackerLevel);
        }
        else // Offence Side
        {
            // Offence side: the background follows the attacker's result, the defender is the
            // opponent, and the attacker's fame gain is shown.
            NGUITools.SetActive(_successBg, isWin);
            NGUITools.SetActive(_failBg, !isWin);

            _targetSrl = info.nDefenderCSN;
            _nameLabel.text = string.Format("{0} {1} / {2}", info.szDefenderName, Constants.GetFameName(info.nDefenderFame), Constants.GetRankName(info.nDefenderFame));
            _fameLabel.text = string.Format("{0}", info.nDefenderFame);
            _getFameLabel.text = string.Format("{0}", info.nAttackerAddFame);
            _levelLabel.text = string.Format("{0}", info.nDefenderLevel);
        }

        // The clear time is shown with its default ToString format, with no custom pattern.
        _timeLabel.text = info.dtClearTime.ToString();
    }
    #endregion

    #region CBattlePVPMatchHistoryInfo
    /// <summary>
    /// Same field mapping as the siege overload above, applied to a match history record.
    /// </summary>
    public void SetBattleResult(CBattlePVPMatchHistoryInfo info, bool defenceSide)
    {
        bool isWin = (info.btIsAttacketWin == 1) ? true : false;

        if (defenceSide) // Defence Side
        {
            NGUITools.SetActive(_successBg, !isWin);
            NGUITools.SetActive(_failBg, isWin);

            _targetSrl = info.nAttackerCSN;
            _nameLabel.text = string.Format("{0} {1} / {2}", info.szAttackerName, Constants.GetFameName(info.nAttackerFame), Constants.GetRankName(info.nAttackerFame));
            _fameLabel.text = string.Format("{0}", info.nAttackerFame);
            _getFameLabel.text = string.Format("{0}", info.nDefenderAddFame);
            _levelLabel.text = string.Format("{0}", info.nAttackerLevel);
        }
        else // Offence Side
        {
            NGUITools.SetActive(_successBg, isWin);
            NGUITools.SetActive(_failBg, !isWin);

            _targetSrl = info.nDefenderCSN;
            _nameLabel.text = string.Format("{0} {1} / {2}", info.szDefenderName, Constants.GetFameName(info.nDefenderFame), Constants.GetRankName(info.nDefenderFame));
            _fameLabel.text = string.Format("{0}", info.nDefenderFame);
            _getFameLabel.text = string.Format("{0}", info.nAttackerAddFame);
            _levelLabel.text = string.Format("{0}", info.nDefenderLevel);
        }

        _timeLabel.text = info.dtClearTime.ToString();
    }
    #endregion

    #region CBattlePVPMatchHistoryInfo
    /// <summary>
    /// Picks the viewpoint from who attacked. If the current user's CSN equals nAttackerCSN, the
    /// user is treated as the attacker; otherwise as the defender.
    /// </summary>
    public void SetControlBattleResult(CBattlePVPMatchHistoryInfo info)
    {
        bool isWin = (info.btIsAttacketWin == 1) ? true : false;
        bool isUser =
            (info.nAttackerCSN == GSingleton<UserManager>.UniqueInstance.UserInfo.CSN) ? true : false;

        bool applySuccessBg = false;
        // Success is shown when the user attacked and won, or did not attack and the attack
        // failed. Example: the user defended and btIsAttacketWin is 0, so isUser and isWin are
        // both false and success shows.
        if ((isUser && isWin) || (!isUser && !isWin))
        {
            applySuccessBg = true;
        }

        NGUITools.SetActive(_successBg, applySuccessBg);
        NGUITools.SetActive(_failBg, !applySuccessBg);

        // The opponent is always the side the user is not on, using the same fields as the offence
        // and defence branches of SetBattleResult.
        if (isUser)
        {
            _targetSrl = info.nDefenderCSN;
            _nameLabel.text = string.Format("{0} {1} / {2}",
                info.szDefenderName, Constants.GetFameName(info.nDefenderFame), Constants.GetRankName(info.nDefenderFame));

            _fameLabel.text = string.Format("{0}", info.nDefenderFame);
            _getFameLabel.text = string.Format("{0}", info.nAttackerAddFame);
            _levelLabel.text = string.Format("{0}", info.nDefenderLevel);
        }
        else
        {
            _targetSrl = info.nAttackerCSN;
            _nameLabel.text = string.Format("{0} {1} / {2}",
                info.szAttackerName, Constants.GetFameName(info.nAttackerFame), Constants.GetRankName(info.nAttackerFame));

            _fameLabel.text = string.Format("{0}", info.nAttackerFame);
            _getFameLabel.text = string.Format("{0}", info.nDefenderAddFame);
            _levelLabel.text = string.Format("{0}", info.nAttackerLevel);
        }

        _timeLabel.text = info.dtClearTime.ToString();
    }
    #endregion

    public void ClickVisitBtn()
    {
        // Packet Send
        NetworkModule.OutPacket bpRankingInfoRequestPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_GetTargetUserStructure);
        // The target CSN is written as a 4-byte value.
        bpRankingInfoRequestPacket.Encode4(_targetSrl);
        // The loading popup opens only when SendPacket returns true. A failed send changes no UI.
        if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(bpRankingInfoRequestPacket) == true)
        {
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
        }        
    }
}
