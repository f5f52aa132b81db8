/*
 * Shows one slot of the production queue, filled by SetItem from a make-list entry where Param[0]
 * is the item id and a nonzero Param[1] marks the slot as occupied. With a progress bar, Update
 * counts elapsed seconds each frame, shows the remaining time and progress, and prices a boost in
 * gems. Without a progress bar the slot shows the full make time and does not count down.
 * ElapsedMakeTime, despite its name, reports remaining seconds.
 */
using UnityEngine;
using System;

public class ProducingEquipItem : MonoBehaviour
{
	[SerializeField]
	private GameObject _emptyBg;
	[SerializeField]
	private GameObject _itemBg;
	[SerializeField]
	private UITexture _itemIconTexture;
	[SerializeField]
	private UIProgressBar _timeProgress;
	[SerializeField]
	private UILabel _timeLabel;
	[SerializeField]
	private UILabel _gemLabel;
	[SerializeField]
	private UIButton _makeBoostBtn;
	/// <summary>
	/// Remaining whole seconds, last computed by Update while an item is shown.
	/// </summary>
	private int _elapsedMakeTime = 0;
	private TimeClass _elapsedTime = new TimeClass();
	private float _maxTime;
	private float _currentTime;
	private long _itemSrl = -1;

	void Update()
	{
		if (null != _timeProgress)
		{
			_currentTime += Time.deltaTime;
			_elapsedTime.Reset();
			_elapsedTime.SetTime((int)(_maxTime - _currentTime));
			_timeLabel.text = _elapsedTime.GetTime();
			_timeProgress.value = _currentTime / _maxTime;
			if (true == _itemBg.activeSelf)
			{
				_elapsedMakeTime = (int)(_maxTime - _currentTime);
				// One gem per started minute left: 120 seconds cost 2 gems and 125 seconds cost 3.
				var gem = (_elapsedMakeTime / 60);
				if (0 != _elapsedMakeTime % 60)
				{
					gem += 1;
				}
				_gemLabel.text = Constants.ConvertCommaNnumber(gem);
				_makeBoostBtn.isEnabled = gem <= ClassSingleton<LordManager>.Instance.Gem;
			}
		}
	}

	public long ItemSrl
	{
		get { return _itemSrl; }
	}

	/// <summary>
	/// Returns the live remaining seconds when a progress bar exists, the full make time for an
	/// occupied slot without one, and 0 for an empty slot.
	/// </summary>
	public int ElapsedMakeTime
	{
		get
		{
			if (null != _timeProgress)
			{
				return _elapsedMakeTime;
			}
			if (-1 != _itemSrl)
			{
				return (int)_maxTime;
			}
			return 0;
		}
	}

	public void SetItem(CStructureMakedList makeList)
	{
		if (null != makeList && 0 != makeList.Param[1])
		{
			NGUITools.SetActive(_emptyBg, false);
			NGUITools.SetActive(_itemBg, true);
			var itemData = ClassSingleton<CSVDataManager>.Instance.GetData("item");
			var id = makeList.Param[0];
			_itemSrl = makeList.Srl;
			var iconName = itemData.GetStringValue(id, "ICON");
			_itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", iconName);
			_maxTime = itemData.GetFloatValue(id, "MAKE_TIME");
			if (null != _timeProgress)
			{
				var completeTime = makeList.dtEffectRemainTime;
				var nowTime = DateTime.Now;
				// Elapsed time is the make time minus the seconds left until completion plus
				// nTimeSpan; with a make time of 600, completion 200 seconds away and nTimeSpan 0,
				// it starts at 400.
				_currentTime = _maxTime - ((float)(completeTime - nowTime).TotalSeconds + (float)GSingleton<UserManager>.UniqueInstance.nTimeSpan);
			}
			else
			{
				_elapsedTime.Reset();
				_elapsedTime.SetTime((int)_maxTime);
				_timeLabel.text = _elapsedTime.GetTime();
			}
		}
		else
		{
			NGUITools.SetActive(_emptyBg, true);
			NGUITools.SetActive(_itemBg, false);
			_itemSrl = -1;
			_elapsedMakeTime = 0;
		}
	}

}
