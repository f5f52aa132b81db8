/*
 * Fills one row of a PvP ranking list from a CPVPRanking and, on the visit button, sends a
 * CI_GetTargetUserStructure request for that row's user.
 */
using UnityEngine;

public class RankingDualHistoryListItem : MelmevoListItem<CPVPRanking>
{
	#region Refs to GameObj.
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
	#endregion

	/// <summary>
	/// Set from _data.nCSN in ImportData and sent by ClickVisitBtn, so it stays 0 until a row has
	/// been filled.
	/// </summary>
	private int _targetSrl;

	public override void ImportData(int index, CPVPRanking data)
	{
		base.ImportData(index, data);

		if (_data != null)
		{
			// Rows are numbered from 1, so index 0 becomes number 1 (odd background, label "1.")
			// and index 1 becomes number 2 (even background).
			if (((index + 1) % 2) != 0)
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
			_numberLabel.text = string.Format("{0}.", index + 1);
			_fameMarkTexture.mainTexture = Constants.GetRankTexture(_data.nCurrentRankPoint);
			_levelLabel.text = _data.nLevel.ToString();
			_nameLabel.text = string.Format("{0}\n{1} / {2}",
				_data.szName,
				Constants.GetFameName(_data.nCurrentFame),
				Constants.GetRankName(_data.nCurrentRankPoint)
			);
			_fameLabel.text = _data.nFame.ToString();
			_offenceWinLabel.text = _data.nWinCount.ToString();
			_defenceWinLabel.text = _data.nLoseCount.ToString();

			// The row whose nCSN matches the local lord's CSN gets the green-tinted name; all
			// other rows use white.
			if (_targetSrl != LordManager.Instance.CSN)
			{
				_nameLabel.color = Color.white;
			}
			else
			{
				_nameLabel.color = new Color(0.7176471f, 0.91764706f, 0.101960786f);
			}
		}
	}

	public void ClickVisitBtn()
	{
    NetworkModule.OutPacket packet = new NetworkModule.OutPacket(
      (PacketProtocol.ECLIENTINTER) PacketProtocol.ECLIENTINTER.CI_GetTargetUserStructure
    );
		// The target's nCSN goes out as a 4-byte value; the loading popup opens only if the send
		// succeeds.
		packet.Encode4(_targetSrl);
		if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
		{
			UIManager.Instance.OpenLoadingPopup();
		}
  }
}
