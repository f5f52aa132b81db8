/*
 * Groups hero soul entries two per list row, and each list item passes Data1 and Data2 to its two
 * HeroSoul slots. A Data2 left at its default ID of -1 keeps the second slot hidden.
 */
using UnityEngine;

public class HeroSoulListData
{
	public HeroSoulListData()
	{
		Data1 = new HeroSoulData();
		Data2 = new HeroSoulData();
	}
	
	public HeroSoulData Data1 { set; get; }
	public HeroSoulData Data2 { set; get; }
}

public class HeroSoulList : MelmevoList<HeroSoulListData> { }

public class HeroSoulListItem : MelmevoListItem<HeroSoulListData>
{
	[SerializeField] private HeroSoul _heroSoul1;
	[SerializeField] private HeroSoul _heroSoul2;
	
	public override void ImportData(int index, HeroSoulListData data)
	{
		base.ImportData(index, data);
		if (_data != null)
		{
			_heroSoul1.SetData(_data.Data1);
			_heroSoul2.SetData(_data.Data2);
		}
	}
}
