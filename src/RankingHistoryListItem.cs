/*
 * Fills one ranking row from a CPVPRanking entry and lets the player ask the server for that
 * user's structure. ImportData sets the alternating background, the row number, the fame and rank
 * text and the counters, and it highlights the local lord's own row. It also stores the entry's
 * nCSN, which ClickVisitBtn later encodes into the request packet.
 */
using NetworkModule;
using UnityEngine;

public class RankingHistoryListItem : MelmevoListItem<CPVPRanking>
{
    [SerializeField]
    private GameObject _oddNumberBg;

    [SerializeField]
    private GameObject _evenNumberBg;

    [SerializeField]
    private UILabel _numberLabel;

    [SerializeField]
    private UITexture _fameMarkTexture;

    [SerializeField]
    private UILabel _levelLabel;

    [SerializeField]
    private UILabel _nameLabel;

    [SerializeField]
    private UILabel _fameLabel;

    [SerializeField]
    private UILabel _offenceWinLabel;

    [SerializeField]
    private UILabel _defenceWinLabel;

    /// <summary>
    /// Holds the nCSN of the entry shown, set in ImportData and sent by ClickVisitBtn.
    /// </summary>
    private int _targetSrl;

    public override void ImportData(int index, CPVPRanking data)
    {
        base.ImportData(index, data);
        // When the base call leaves _data null, the row keeps whatever it showed before.
        if (_data == null)
        {
            return;
        }
        // Parity uses the 1-based number, so index 0 is row 1 with the odd background and index 1
        // is row 2 with the even one.
        if ((index + 1) % 2 != 0)
        {
            NGUITools.SetActive(_oddNumberBg, true);
            NGUITools.SetActive(_evenNumberBg, false);
        }
        else
        {
            NGUITools.SetActive(_oddNumberBg, false);
            NGUITools.SetActive(_evenNumberBg, true);
        }
        _targetSrl = _data.nCSN;
        // The row number comes from the position in the list, not from nRanking.
        _numberLabel.text = $"{index + 1}.";
        _fameMarkTexture.mainTexture = Constants.GetFameTexture(_data.nCurrentFame);
        _levelLabel.text = _data.nLevel.ToString();
        _nameLabel.text = $"{_data.szName}\n{Constants.GetFameName(_data.nCurrentFame)} / {Constants.GetRankName(_data.nCurrentRankPoint)}";
        _fameLabel.text = _data.nFame.ToString();
        _offenceWinLabel.text = _data.nWinCount.ToString();
        _defenceWinLabel.text = _data.nLoseCount.ToString();
        // The lord's own row is found by comparing the entry's nCSN with the lord's CSN, and its
        // name gets a distinct color.
        if (_targetSrl != ClassSingleton<LordManager>.Instance.CSN)
        {
            _nameLabel.color = Color.white;
        }
        else
        {
            _nameLabel.color = new Color(0.7176471f, 0.91764706f, 0.101960786f);
        }
    }

    public void ClickVisitBtn()
    {
        OutPacket outPacket = new OutPacket(PacketProtocol.ECLIENTINTER.CI_GetTargetUserStructure);
        outPacket.Encode4(_targetSrl);
        // The loading popup opens only if SendPacket reports that the packet was sent.
        if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket))
        {
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
        }
    }
}
