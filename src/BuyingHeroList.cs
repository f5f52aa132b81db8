/*
 * Groups inn-shop entries two per list row, and each list item passes Data1 and Data2 to its two
 * BuyingHero slots. A Data2 left at its default ID of -1 keeps the second slot hidden.
 */
using UnityEngine;

public class BuyingHeroListData
{
	public BuyingHeroListData()
	{
		Data1 = new BuyingHeroData();
		Data2 = new BuyingHeroData();
	}

	public BuyingHeroData Data1 { set; get; }
	public BuyingHeroData Data2 { set; get; }
}

public class BuyingHeroList : MelmevoList<BuyingHeroListData> { }

public class BuyingHeroListItem : MelmevoListItem<BuyingHeroListData>
{
	[SerializeField] private BuyingHero _buyinghero1;
	[SerializeField] private BuyingHero _buyinghero2;

	public override void ImportData(int index, BuyingHeroListData data)
	{
		base.ImportData(index, data);
		if (_data != null)
		{
			_buyinghero1.SetData(_data.Data1);
			_buyinghero2.SetData(_data.Data2);
		}
	}
}
