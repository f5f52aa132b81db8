/*
 * Singleton holding the lord's profile and resource counters as plain settable values, plus an
 * optional callback that redraws the resource UI.
 */
using UnityEngine;

public class LordManager : ClassSingleton<LordManager>
{
	public LordManager ()
	{
		this.CSN = 0;
		this.Name = string.Empty;
		this.Level = 0;
		this.Exp = 0;
		this.Fame = 0;
		this.Rank = 0;
		this.Food = 0;
		this.MaxFood = 0;
		this.Gold = 0;
		this.MaxGold = 0;
		this.ManaStone = 0;
		this.MaxManaStone = 0;
		this.Gem = 0;
		this.FightMoney = 0;
		this.CurrentHeroQuestIndex = 0;
	}

	public uint CSN
	{
		get;
		set;
	}

	public string Name
	{
		get;
		set;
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

	public long Fame
	{
		get;
		set;
	}

	public long Rank
	{
		get;
		set;
	}

	public long Food
	{
		get;
		set;
	}

	public long MaxFood
	{
		get;
		set;
	}

	public long Gold
	{
		get;
		set;
	}

	public long MaxGold
	{
		get;
		set;
	}

	public long ManaStone
	{
		get;
		set;
	}

	public long MaxManaStone
	{
		get;
		set;
	}

	public long Gem
	{
		get;
		set;
	}

	public long FightMoney
	{
		get;
		set;
	}

	/// <summary>
	/// CastleLevel and the two BeforeBattle values are not set in the constructor and start at 0.
	/// </summary>
	public int CastleLevel
	{
		get;
		set;
	}

	public int CurrentHeroQuestIndex
	{
		get;
		set;
	}

	public long BeforeBattleFame
	{
		get;
		set;
	}

	public long BeforeBattleRank
	{
		get;
		set;
	}

	private ReflashGameResourceUI _funcReflashResourceUI;

	/// <summary>
	/// Write-only. Assigning replaces any earlier callback, and assigning null turns the refresh
	/// off.
	/// </summary>
	public ReflashGameResourceUI FuncReflashResourceUI
	{
		set
		{
			this._funcReflashResourceUI = value;
		}
	}

	public void ReflashResourceUI()
	{
		// The callback runs only when the scene loader's target is TerritoryManage01 and a
		// callback is set; otherwise the call does nothing.
		if (ClassSingleton<SceneLoader>.Instance.TargetSceneName == "TerritoryManage01" && this._funcReflashResourceUI != null)
		{
			this._funcReflashResourceUI();
		}
	}
}
