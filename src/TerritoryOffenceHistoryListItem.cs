/*
 * Fills one siege-attack history row and handles its replay and visit buttons; it mirrors the
 * defence row but passes false to SetBattleResult and shows earned stars instead of a revenge
 * button.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerritoryOffenceHistoryListItem : MelmevoListItem<CBattlePVPSiegeHistoryInfo>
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
	private List<GameObject> _starSpriteList;
	[SerializeField]
	private UILabel _destroyPercentLabel;
	#endregion

	public override void ImportData(int index, CBattlePVPSiegeHistoryInfo data)
	{
		base.ImportData(index, data);

		if (_data != null)
		{
			_historyListItemBasic.SetBattleResult(_data, false);

			// Food, gold and mana-stone use steal-array indexes 1, 2 and 3, each bar being stolen
			// divided by stealable.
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

			// Every star is hidden first so a reused row drops the previous record's stars.
			for (int ii = 0; ii < _starSpriteList.Count; ++ii)
			{
				NGUITools.SetActive(_starSpriteList[ii], false);
			}

			// Stars are shown only for a win (btIsAttacketWin equal to 1), and then the first
			// btStarCount of them: a count of 2 lights stars 0 and 1.
			bool bIsVictory = (_data.btIsAttacketWin == 1);
			if (true == bIsVictory)
			{
				for (int ii = 0; ii < _data.btStarCount; ++ii)
				{
					NGUITools.SetActive(_starSpriteList[ii], true);
				}
			}

			_destroyPercentLabel.text = string.Format("{0}%", _data.btDestroyPercent);
		}
	}

	public void ClickReplayBtn()
	{
		if (null == FindObjectOfType<ReplayPacketSaveTransfer>())
		{
			NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_GetBattleReplay);
			packet.Encode8(_data.nSrl);
			packet.Encode1(1);
			// The last byte is 1 here versus 0 in the defence row's replay request.
			packet.Encode1(1); // Territory Offence

			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
		}
	}

	public void ClickVisitBtn()
	{
		_historyListItemBasic.ClickVisitBtn();
	}
}
