/*
 * Shows one building's production queue in a fixed list of ProducingSoldier slots, together with
 * the total remaining time. SetProducingItem must be called whenever the queue changes. It empties
 * every slot, then fills them in ascending Srl order from that building's entries and records
 * whether the slots are full. Update sums each slot's ElapsedMakeTime into the total label.
 * Because this is a plain serializable class, Unity does not call its Update, so whatever holds it
 * must call it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
class ProducingSoldierPanel
{
	[SerializeField]
	private List<ProducingSoldier> _producingSoldierList;

	[SerializeField]
	private UILabel _totalProduceTimeLabel;
	[SerializeField]
	private UILabel _gemLabel;
	[SerializeField]
	private UIButton _makeBoostBtn;

	//슬롯이 꽉찬 상태인가
	bool _isProducingSlotFull = false;

	TimeClass _totalProduceTime;

	#region public method
	public ProducingSoldierPanel()
	{
		_totalProduceTime = new TimeClass();
	}
	
	public bool IsProducingSlotFull
	{
		get
		{
			return _isProducingSlotFull;
		}
	}

	#endregion
	
	#region public method
	public void SetProducingItem(long buildingSrl)
	{
		//초기화 (대기열에서 지워진 부분 지우기 위해)
		for(int i = 0; i < _producingSoldierList.Count; i++)
		{
			// Clears every slot first, so entries that have left the queue do not linger.
			_producingSoldierList[i].SetItem(null);
		}

		//현재 건물이 잡것들(훈련 중, 대기열)
		CStructureManager structureManager = GSingleton<UserManager>.UniqueInstance.StructureManager;
		List<CStructureMakedList> makedList = new List<CStructureMakedList>(structureManager.dictStructureMakedList.Values);
		List<CStructureMakedList> temp = makedList.FindAll( obj => { return obj.StructureSrl == buildingSrl; } );

		if(temp != null)
		{
			//정렬한다
			temp.Sort(
				(CStructureMakedList a, CStructureMakedList b) =>
				{
					// Ascending Srl gives the queue order, and the first entry goes to the first
					// slot.
					return a.Srl.CompareTo(b.Srl);
				}
			);
			if(temp.Count != 0)
			{
				_makeBoostBtn.isEnabled = true;
				
				//슬롯 사이즈와 현재 건설량이 일치할 경우
				_isProducingSlotFull = _producingSoldierList.Count <= temp.Count;
				
				// Entries beyond the slot count are skipped. For example, 5 entries in 4 slots
				// fill all 4, and the full flag set above is true.
				for(int i = 0; i < temp.Count; i++)
				{
					if(i < _producingSoldierList.Count)
					{
						_producingSoldierList[i].SetItem(temp[i]);
					}
				}
				return;
			}
		}
		//건설 중인 게 하나도 없을 경우		
		_makeBoostBtn.isEnabled = false;
		// With no entries, the boost is disabled and the gem cost shows as 0.
		_gemLabel.text = "0";
		_isProducingSlotFull = false;
	}
	//대기열이나 훈련 중인 병사가 있는지 확인
	public bool IsExistProducingSoldier(long heroSrl)
	{
		// Matches on the slot's hero, so only entries that got a slot are found; empty slots hold
		// -1.
		ProducingSoldier findItem = _producingSoldierList.Find(obj => {return obj.HeroSrl == heroSrl;});
		
		return findItem != null;
	}
	
	public void Update()
	{
		//총 제작 시간을 표시해줌
		int totalTime = 0;

		for(int i = 0; i < _producingSoldierList.Count; i++)
		{
			totalTime += _producingSoldierList[i].ElapsedMakeTime;
		}

		_totalProduceTime.Reset();
		_totalProduceTime.SetTime(totalTime);

		_totalProduceTimeLabel.text = _totalProduceTime.GetTime();
	}

    #endregion

}
