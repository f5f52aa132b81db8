/*
 * Row data for the rune list: each row holds two RuneData, both created with default values, so a
 * second half that is never filled hides itself.
 */
using UnityEngine;

public class RuneListData 
{
	public RuneListData()
	{
		Data1	= new RuneData();
		Data2	= new RuneData();
	}
	public RuneData Data1
	{
		get;
		set;
	}

	public RuneData Data2
	{
		get;
		set;
	}
}

public class RuneList : MelmevoList<RuneListData>
{

}
