/*
 * Fills one rune list row: after base ImportData stores the row, Data1 and Data2 go to the two
 * Rune cells. A null row leaves both cells unchanged.
 */
using UnityEngine;

public class RuneListItem : MelmevoListItem<RuneListData>
{
	[SerializeField]
	private Rune _rune1;
	[SerializeField]
	private Rune _rune2;

	public override void ImportData(int index, RuneListData data)
	{
		base.ImportData(index, data);

		if(_data != null)
		{
			_rune1.SetData(_data.Data1);
			_rune2.SetData(_data.Data2);
		}
	}
}
