/*
 * Mutable per-soldier state: server level, exp and counts, plus the develop level and rank score
 * written by Soldier.ApplyDevelop. All of them start at 0.
 */
using UnityEngine;

public class SoldierLiquidData : UnitLiquidData
{
	public SoldierLiquidData ()
	{
		this.Level = 0;
		this.Exp = 0;
		this.CurrentCount = 0;
		this.MaxCount = 0;
		this.DevelopLevel = 0;
		this.RankValue = 0;
	}
	
	public int Level
	{
		get;
		set;
	}
	
	public long Exp
	{
		get;
		set;
	}
	
	public int CurrentCount
	{
		get;
		set;
	}
	
	public int MaxCount
	{
		get;
		set;
	}
	
	public int DevelopLevel
	{
		get;
		set;
	}
	
	public int RankValue
	{
		get;
		set;
	}
}
