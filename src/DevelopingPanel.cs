/*
 * In-progress research panel. Open reads the current research entry and looks up its name, total
 * time and type in the research table. It works out how many seconds have already passed and picks
 * an icon from the soldier or consume_item table. Update then adds frame time to that elapsed
 * value and redraws the remaining-time label, the progress bar, the gem cost and the boost button
 * state. Cancel and boost each send a packet carrying the research id; both need Open to have set
 * _currentUpdate, because Close clears it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NetworkModule;

[System.Serializable]
public class DevelopingPanel 
{
	[SerializeField] private GameObject _developingPanel = null;

	[SerializeField] private UILabel _developLevelLabel = null;
	[SerializeField] private UIProgressBar _developingProgress = null;
	[SerializeField] private UITexture _iconTexture = null;
	[SerializeField] private UILabel _timeLabel = null;
	[SerializeField] private UILabel _gemLabel = null;

	[SerializeField] private UIButton _makeBoostBtn = null;

	ResearchInfo _currentUpdate;

	TimeClass _elapsedTime;

	float _maxTime;
	/// <summary>
	/// Seconds of research already elapsed, counted up from the value Open computes; remaining time
	/// is _maxTime minus this.
	/// </summary>
	float _currentTime;

	public void Open()
	{
		if(_elapsedTime == null)
		{
			_elapsedTime = new TimeClass();
		}

		NGUITools.SetActive(_developingPanel, true);

		_currentUpdate = GSingleton<UserManager>.UniqueInstance.ResearchManager.pCurrentUpdate;

		CSVData csvData = ClassSingleton<CSVDataManager>.Instance.GetData("research");
		CSVData soldierCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
		CSVData itemCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");

		_developLevelLabel.stringId = csvData.GetIntValue(_currentUpdate.nID, "NAME_ID");
		_maxTime = csvData.GetFloatValue(_currentUpdate.nID, "MAKE_TIME");
		// Elapsed equals total minus remaining, where remaining is the seconds until dtMakedTime
		// plus the user's nTimeSpan. Example: MAKE_TIME 600 with the end 200 s away and nTimeSpan
		// 0 gives 400 elapsed.
		_currentTime = _maxTime - ((float)(_currentUpdate.dtMakedTime - System.DateTime.Now).TotalSeconds + GSingleton<UserManager>.UniqueInstance.nTimeSpan);

		_elapsedTime.Reset();
		_elapsedTime.SetTime((int)_maxTime);

		DevelopType type = (DevelopType)csvData.GetIntValue(_currentUpdate.nID, "TYPE");
		switch(type)
		{
		case DevelopType.SOLDIER:

			int soldierType = csvData.GetIntValue(_currentUpdate.nID, "ITEM_TYPE");
			int[] soldierDevelopConditionIDs = soldierCSVData.GetColumnInSameValueID("TYPE", soldierType.ToString());
			List<int> soldierIDs = new List<int>(soldierDevelopConditionIDs);
			// Sorts this soldier type's ids by ascending RANK, so the loop below ends on the
			// highest-ranked soldier that qualifies.
			soldierIDs.Sort((int a, int b) => {
				int aRank = soldierCSVData.GetIntValue(a, "RANK");
				int bRank = soldierCSVData.GetIntValue(b, "RANK");
				return aRank.CompareTo(bRank);
			});
			string icon = string.Empty;

			for(int i=0; i!=soldierIDs.Count; ++i)
			{
				// Keeps the icon of the last soldier whose required research id is at or below the
				// current research id; if none qualify, the icon name stays empty.
				if(soldierCSVData.GetIntValue(soldierIDs[i], "RESEARCH_REQUIRED_ID") <= _currentUpdate.nID)
				{
					icon = soldierCSVData.GetStringValue(soldierIDs[i], "ICON");
				}
			}

			_iconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/SoldierIcon", icon, false);
			break;
		case DevelopType.CONSUME_ITEM:
			// The research row's ITEM_TYPE is used directly as the row id into the consume_item
			// table.
			int itemType = csvData.GetIntValue(_currentUpdate.nID, "ITEM_TYPE");
			string itemIcon = itemCSVData.GetStringValue(itemType, "ICON");

			_iconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", itemIcon, false);
			break;
		}
	}

	public void Close()
	{
		_currentUpdate = null;
		NGUITools.SetActive(_developingPanel, false);
	}

	public void Update()
	{
		if(_developingPanel.activeSelf)
		{
			// Time.deltaTime advances the elapsed seconds only while the panel is active.
			_currentTime += Time.deltaTime;

			_elapsedTime.Reset();
			_elapsedTime.SetTime((int)(_maxTime - _currentTime));
			
			_timeLabel.text = _elapsedTime.GetTime();
			
			_developingProgress.value = _currentTime / _maxTime;

			int time = (int)(_maxTime - _currentTime);
			// Charges one gem per started minute of remaining time. For 125 s: 125 / 60 = 2 with
			// remainder 5, rounded up to 3. Exactly 120 s gives 2.
			int gemCost = time / 60;
			if(time % 60 != 0)
			{
				gemCost++;
			}
			_gemLabel.text = Constants.ConvertCommaNnumber( gemCost);

			// Boost is clickable only when the lord's gem count covers the cost.
			_makeBoostBtn.isEnabled = gemCost <= ClassSingleton<LordManager>.Instance.Gem;
		}
	}

	public void ClickCancelBtn()
	{
		OutPacket wp = new OutPacket(PacketProtocol.ECLIENTINTER.CI_CancelResearch);
		wp.Encode4(_currentUpdate.nID);

		// The loading popup opens only when SendPacket returns true.
		if(MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(wp))
		{
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
		}
	}

	public void ClickMakeBoostBtn()
	{
		OutPacket wp = new OutPacket(PacketProtocol.ECLIENTINTER.CI_ResearchBoost);
		wp.Encode4(_currentUpdate.nID);

		if(MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(wp))
		{
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
		}
	}
}
