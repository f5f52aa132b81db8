/*
 * Builds the list of heroes that can train soldiers and hands it to the list widget, showing the
 * empty-state object only when nothing qualifies. Heroes whose soldier count is not yet at its
 * maximum are ordered deck heroes first, then the remaining heroes by serial, with those that can
 * currently be created ahead of those that cannot.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
class ProduceSoldierPanel
{
	[SerializeField]
	UILabel _titleLabel = null;

	[SerializeField]
	ProduceSoldierList _produceSoldierList = null;

	[SerializeField]
	GameObject _emptyHero = null;

	public void Init()
	{
		_titleLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.TRAINING_SOLDIER);
		SetProduceSoldierList();
	}

	void SetProduceSoldierList()
	{
		// Deck heroes are taken out of heroList as they are handled below, so a deck hero never
		// appears a second time in the non-deck part of the view.
		List<Hero> heroList = ClassSingleton<HeroManager>.Instance.HeroList;
		List<long> deckList = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;

		List<ProduceSoldierListData> viewList = new List<ProduceSoldierListData>();
		List<ProduceSoldierListData> doinglessList = new List<ProduceSoldierListData>();
		List<ProduceSoldierListData> doinglessSoldierableList = new List<ProduceSoldierListData>();

		//deck
		for( int i=0; i<deckList.Count; ++i )
		{
			Hero targetHero = ClassSingleton<HeroManager>.Instance.GetHero(deckList[i]);
			if( null == targetHero ) continue;
			// A deck hero at full soldier count is left out of the view, but it is still removed
			// from heroList below.
			if( targetHero.Soldier.LiquidData.CurrentCount != targetHero.Soldier.LiquidData.MaxCount )
			{
				ProduceSoldierListData data = new ProduceSoldierListData();
				data.HeroSrl = deckList[i];
				
				viewList.Add(data);
			}

			heroList.Remove(heroList.Find(obj => obj.FixedData.Srl == deckList[i]));
		}


		//hero
		List<Hero> doneList = heroList.FindAll(obj => obj.Soldier.LiquidData.CurrentCount == obj.Soldier.LiquidData.MaxCount);
		for( int i=0; i<doneList.Count; ++i )
		{
			heroList.Remove(doneList[i]);
		}

		heroList.Sort((Hero a, Hero b) => a.FixedData.Srl.CompareTo(b.FixedData.Srl));
		for( int i=0; i<heroList.Count; ++i )
		{
			ProduceSoldierListData data = new ProduceSoldierListData();
			data.HeroSrl = heroList[i].FixedData.Srl;

			// Split into two buckets so that creatable heroes come before non-creatable ones, each
			// keeping the serial order set by the sort.
			if( true == data.IsCreateAble() )
				doinglessSoldierableList.Add(data);
			else
				doinglessList.Add(data);
		}

		for( int i=0; i<doinglessSoldierableList.Count; ++i )
		{
			viewList.Add(doinglessSoldierableList[i]);
		}

		for( int i=0; i<doinglessList.Count; ++i )
		{
			viewList.Add(doinglessList[i]);
		}
		
		_produceSoldierList.SetData(viewList);	
			
		// The empty-hero object is the inverse of the list: shown only when viewList has no
		// entries.
		if( 0 != viewList.Count )
		{
			NGUITools.SetActive(_emptyHero, false);
		}
		else
		{
			NGUITools.SetActive(_emptyHero, true);
		}	
	}

	/// <summary>
	/// True only refreshes the data already in the list widget; false rebuilds the whole list,
	/// including its order and the empty-state object.
	/// </summary>
	public void ReflashSoldierList(bool isUpdate)
	{
		if( true == isUpdate )	_produceSoldierList.ReflashData();
		else					SetProduceSoldierList();
	}
}
