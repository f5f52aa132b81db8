using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One queue slot. Only a slot with a progress bar counts down; the others show the full batch
/// time.
/// </summary>
public class ProducingSoldier : MonoBehaviour
{
	#region private variable
	[SerializeField]
	private GameObject _emptyBg;
	[SerializeField]
	private GameObject _itemBg;
	[SerializeField]
	private UITexture _itemIconTexture;
	
	[SerializeField]
	private UILabel _producingCountLabel;
	[SerializeField]
	private UIProgressBar _timeProgress;
	[SerializeField]
	private UILabel _timeLabel;
	[SerializeField]
	private UILabel _gemLabel;
	[SerializeField]
	private UIButton _makeBoostBtn;
	//남은 제작 시간
	int _elapsedMakeTime = 0;
	//한꺼번에 제작하는 데이터 개수
	int _producongCount;
	//현재 남은 시간 (자동 적용)
	TimeClass _elapsedTime;
	//슬라이더 최대 값 (남은 시간 확인)
	float _maxTime;
	//슬라이더 현재 값
	float _currentTime;

	//병사 제작 건물 ProduceStructTable에대한 Srl
	long _itemSrl = -1;
	//부대 ArmyAssemble에 대한 Srl
	long _heroSrl = -1;
	#endregion
	
	#region monobehaviour
	public ProducingSoldier()
	{
		_elapsedTime = new TimeClass();
	}

	void Update()
	{
		//생산하는 물건이 있다면
		if(_timeProgress != null)
		{
			//남은 시간 계산
			_currentTime += Time.deltaTime;
			
			_elapsedTime.Reset ();
			_elapsedTime.SetTime((int)(_maxTime - _currentTime));

			_timeLabel.text = _elapsedTime.GetTime ();

			//슬라이더 바 값 설정
			_timeProgress.value = _currentTime / _maxTime;

			//앞(0번)에 있는 슬롯일 경우
			if(_itemBg.activeSelf == true)
			{//산정보석 보여줌
				_elapsedMakeTime = (int)(_maxTime - _currentTime);

				// The gem price is the remaining minutes rounded up: 125 s costs 3 and 120 s costs
				// 2.
				int completeGem = _elapsedMakeTime / 60;
				
				if(_elapsedMakeTime % 60 != 0)
				{
					completeGem ++;
				}
				
				_gemLabel.text = Constants.ConvertCommaNnumber(completeGem);
				
				// Boost is enabled only while the player holds enough gems.
				_makeBoostBtn.isEnabled = completeGem <= ClassSingleton<LordManager>.Instance.Gem;
			}
		}
	}
	#endregion
	
	#region public property
	/// <summary>
	/// 건물 생산 테이블의 시리얼넘버. 아이템 삭제 시 필요
	/// </summary>
	/// <value><c>Srl of produceStructTable</c></value>
	public long ItemSrl
	{
		get
		{
			return _itemSrl;
		}
	}
	
	public long HeroSrl
	{
		get
		{
			return _heroSrl;
		}
	}
	
	/// <summary>
	/// Progress slot: time left on the current soldier plus the full time for each further one.
	/// Example: 30 s left, 60 s each, count 3 gives 150. Other slots: full time times count, or 0
	/// when empty.
	/// </summary>
	public int ElapsedMakeTime
	{
		get
		{
			//현재 잔여시간 가지고있는 슬롯
			if(_timeProgress != null)
			{
				//2개이상 제작중이면
				if(_producongCount != 1)
				{
					return (_elapsedMakeTime + (int)(_maxTime) * (_producongCount - 1) );
				}
				else
				{
					return _elapsedMakeTime;
				}
			}
			//비어있는 슬롯과 대기열에있는건 소요시간 전부 계산
			else
			{
				if(_heroSrl != -1)
				{
					return (int)(_maxTime) * _producongCount;
				}
				
				return 0;
			}
		}
	}
	#endregion
	#region public method
	public void SetItem(CStructureMakedList makeList)
	{
		if(makeList != null && makeList.Param[1] != 0)
		{
			NGUITools.SetActive(_emptyBg, false);
			NGUITools.SetActive(_itemBg, true);

			CSVData soldierRefData = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
			CSVData researchPercentRefData = ClassSingleton<CSVDataManager>.Instance.GetData("commander");
			
			int soldierID = ClassSingleton<HeroManager>.Instance.GetHero(makeList.TargetSrl).Soldier.FixedData.ID;

			_heroSrl = makeList.TargetSrl;

			Soldier soldier = ClassSingleton<HeroManager>.Instance.GetHero(_heroSrl).Soldier;

			_itemSrl = makeList.Srl;

			_itemIconTexture.mainTexture = (Texture2D)MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/SoldierIcon", soldier.FixedData.SoldierIconName);

			List<Structure> certainBuildingList = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(26);

			//훈련 시간 계산
			_maxTime = soldierRefData.GetFloatValue(soldierID, "MAKE_TIME");
			
			if(certainBuildingList.Count != 0)
			{

				float reduceRate = 1.0f - (researchPercentRefData.GetFloatValue(certainBuildingList[0].Level, "TRAINING_TIME_FASTER_PERCENT") * 0.01f);
				
				// The reduced time is truncated to whole seconds.
				_maxTime = (int)(_maxTime * reduceRate);
			}

			//병사 개수 체크
			_producongCount = makeList.Param[1];

			if(makeList.Param[1] > 1)
			{
				_producingCountLabel.text = string.Format("x{0}",makeList.Param[1]);
			}
			else
			{
				_producingCountLabel.text = string.Empty;
			}
			//0번 슬롯 슬라이더 바가 있으면
			if(_timeProgress != null)
			{
				// dtEffectRemainTime is the finish moment, so elapsed is the full time minus
				// seconds left, adjusted by nTimeSpan. Example: 60 s total, 20 s left and span 0
				// gives 40.
				_currentTime = _maxTime - ((float)(makeList.dtEffectRemainTime - System.DateTime.Now).TotalSeconds + (float)GSingleton<UserManager>.UniqueInstance.nTimeSpan);
			}
			else
			{
				_elapsedTime.Reset ();
				_elapsedTime.SetTime((int)(_maxTime));
				
				_timeLabel.text = _elapsedTime.GetTime ();
			}
		}
		else
		{
			NGUITools.SetActive(_emptyBg, true);
			NGUITools.SetActive(_itemBg, false);

			// -1 marks an empty slot and no make time is left; ElapsedMakeTime then returns 0.
			_itemSrl = -1;
			_heroSrl = -1;
			_elapsedMakeTime = 0;
			_maxTime = 0;
		}
	}
	#endregion
}
