/*
 * Shows one production slot. SetItem fills it from a queue entry with icon, count and make time,
 * or marks it empty with Srl and ID set to -1. Slots with a progress bar track the running item.
 * In Update they count time up each frame, redraw remaining time and progress, and price the boost
 * in gems. Slots without one show the full make time. ElapsedMakeTime turns this state into the
 * seconds left for the whole entry.
 */
using UnityEngine;

/// <summary>
/// 생산 중인 ConsumeItem을 보여주는 UI
/// </summary>
public class ProducingConsumeItem : MonoBehaviour
{
	[SerializeField] private GameObject _emptyBg;
	[SerializeField] private GameObject _itemBg;
	[SerializeField] private UITexture _itemIconTexture;
	[SerializeField] private UILabel _producingCountLabel;
	[SerializeField] private UIProgressBar _timeProgress;
	[SerializeField] private UILabel _timeLabel;
	[SerializeField] private UILabel _gemLabel;
	[SerializeField] private UIButton _makeBoostBtn;

	private int _elapsedMakeTime = 0;	//생산 촉진 버튼을 눌렀을 때 보내야 할 값
	private int _producongCount = 0;

	private TimeClass _elapsedTime = null;	//경과 시간을 표현하기 위한 객체
	private float _maxTime = 0;
	private float _currentTime = 0;

	private long _itemSrl = -1;
	private int _itemID = -1;

	public long ItemSrl	{ get { return _itemSrl; } }
	public int ItemID		{ get { return _itemID; } }

	//재료를 모두 만들기 위해 걸리는 시간이 알고 싶은 경우
	public int ElapsedMakeTime
	{
		get
		{
			if(_timeProgress != null)
			{
				if(_producongCount != 1)
				{
					// Remaining seconds of the running item plus full time for the rest: 30 left,
					// a 60-second item and 3 queued give 30 + 60 × 2 = 150.
					return _elapsedMakeTime + (int)_maxTime * (_producongCount - 1);
				}
				else
				{
					return _elapsedMakeTime;
				}
			}
			else
			{
				if(_itemSrl != -1)
				{
					// A slot without a progress bar has no running timer, so all items count at
					// full time, e.g. 60 × 3 = 180.
					return (int)_maxTime * _producongCount;
				}
				else
				{
					return 0;
				}
			}
		}
	}

	/// <summary>
	/// Creates the TimeClass reused by Update and SetItem for formatting times.
	/// </summary>
	public ProducingConsumeItem()
	{
		_elapsedTime = new TimeClass();
	}

	private void Update()
	{
		if(_timeProgress != null)
		{
			_currentTime += Time.deltaTime;

			_elapsedTime.Reset();
			_elapsedTime.SetTime((int)(_maxTime - _currentTime));

			_timeLabel.text = _elapsedTime.GetTime();
			_timeProgress.value = _currentTime / _maxTime;

			if(_itemBg.activeSelf == true)
			{
				_elapsedMakeTime = (int)(_maxTime - _currentTime);

				//갭을 설정
				int gemAmount = _elapsedMakeTime / 60;
				// One gem per started minute: 125 seconds left is 2 full minutes plus a remainder,
				// so 3 gems, while 120 gives 2.
				if(_elapsedMakeTime % 60 != 0)
				{
					gemAmount += 1;
				}

				_gemLabel.text = Constants.ConvertCommaNnumber(gemAmount);
				// The boost button is enabled only while the gem cost does not exceed the lord's
				// gems.
				_makeBoostBtn.isEnabled = (gemAmount <= ClassSingleton<LordManager>.Instance.Gem) ? true : false;
			}
		}
	}

	public void SetItem(CStructureMakedList makeList)
	{
		// An entry whose count Param[1] is 0 is shown as empty, the same as null.
		if(makeList != null && makeList.Param[1] != 0)
		{
			NGUITools.SetActive(_emptyBg, false);
			NGUITools.SetActive(_itemBg, true);

			CSVData consumeItemCSV = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");

			_itemID = makeList.Param[0];
			_itemSrl = makeList.Srl;

			string iconName = consumeItemCSV.GetStringValue(_itemID, "ICON");
			_itemIconTexture.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", iconName, false);

			_maxTime = consumeItemCSV.GetFloatValue(_itemID, "MAKE_TIME");
			_producongCount = makeList.Param[1];

			//남은 개수 설정
			if(makeList.Param[1] > 1)
			{
				_producingCountLabel.text = string.Format("x{0}", makeList.Param[1]);
			}
			else
			{
				_producingCountLabel.text = string.Empty;
			}

			if(_timeProgress != null)
			{
				//현재 시간 저장
				_currentTime = _maxTime - ((float)(makeList.dtEffectRemainTime - System.DateTime.Now).TotalSeconds + (float)GSingleton<UserManager>.UniqueInstance.nTimeSpan);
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
			_itemID = -1;
			_elapsedMakeTime = 0;
			_maxTime = 0;
		}
	}
}
