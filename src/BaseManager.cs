/*
 * Base component that holds the battle references its subclasses share. It exposes delegate fields
 * that send damage, attack, death and heal events to whatever handlers are assigned. It also
 * forwards skill-camera, effect and skill-cooldown requests to the battle stage manager's UI and
 * effect manager. Each forwarding method does nothing while no stage manager is set.
 */
using UnityEngine;
using System.Collections.Generic;


public class BaseManager : MonoBehaviour
{
	protected BattleStageManager _battleStageManager;

	protected UnitSetting _unitSetting;

	protected UnitHealthBar _unitHpBar;

	protected SkillInfo[] _itemSkill;

	protected GameObject _ruin2x2;
	protected GameObject _ruin3x3;
	protected GameObject _ruin4x4;
	protected GameObject _ruin5x5;
	protected GameObject _ruin;
	protected GameObject _ruin_cross;

	/// <summary>
	/// 히어로별 데미지 액션.
	/// </summary>
	public delegate void SetUnitDamageFuncction( int unitID, bool ally, float hp, Vector3 position, bool damageMotion, int attackType, int skillID, int nAttackerSrl );
	/// <summary>
	/// Invoking a delegate field with no handler assigned throws a NullReferenceException, so a
	/// handler must be attached before the event is raised.
	/// </summary>
	public SetUnitDamageFuncction SetUnitDamage;

	public delegate void SetUnitAttackFunction( int unitID, bool ally, Vector3 attackPosition, int eAttackType, int targetID, bool targetAlly, Vector3 damagePosition, Constant.UNIT_COMBAT_MESSAGE attackType );
	public SetUnitAttackFunction SetUnitAttack;

	public delegate void SetDieFunction( int unitID, bool ally, int nSkillID, Vector3 attackPosition );
	public SetDieFunction SetDie;

	public delegate void SetHealFunction( int unitID, bool ally, float heal, float hp, int skillID );
	public SetHealFunction SetHeal;

	[HideInInspector]
	public SkillEffectManager _skillEffectManager;

	/// <summary>
	/// Both array slots start out null, so PoolInit must run before any pool list is used.
	/// </summary>
	protected List<UnitPool>[] _poolList = new List<UnitPool>[ 2 ];

	public BattleStageManager battleStageManager
	{
		get { return _battleStageManager; }
	}
	public void PoolInit()
	{
		// Puts a new empty list in each of the two slots and drops any pools held before.
		for ( int i = 0; i < 2; i++ )
		{
			_poolList[ i ] = new List<UnitPool>();
		}
	}

	public virtual void OnSkillCamera( Transform trans, float time )
	{
		if ( battleStageManager != null )
		{
			battleStageManager._battleUI.OnSkillCamera( trans, time );
		}
	}

	public virtual void PlayEffectRandom( string name, Vector3 position, float time, int timing )
	{
		if ( battleStageManager != null )
		{
			battleStageManager._effectManager.PlayEffectRandom( name, position, time, timing );
		}
	}

	public virtual void StartAlpha( int playCount )
	{
		if ( battleStageManager != null )
		{
			battleStageManager._battleUI.StartAlpha( playCount );
		}
	}

	public virtual void SetSkillCoolTime( int group, float time )
	{
		if ( battleStageManager != null )
		{
			battleStageManager._battleUI.SetSkillCoolTime( group, time );
		}
	}

	/// <summary>
	/// Forwards to the UI's SetSkillButton and passes the flag through unchanged.
	/// </summary>
	public virtual void SetSkillCollide( int group, bool bFlag )
	{
		if ( battleStageManager != null )
		{
			battleStageManager._battleUI.SetSkillButton( group, bFlag );
		}
	}

	public virtual void AddSkillCoolTime( int group, float time )
	{
		if ( battleStageManager != null )
		{
			battleStageManager._battleUI.AddSkillCoolTime( group, time );
		}
	}

	/// <summary>
	/// A pool entry holds combat units keyed by an int, plus a portrait number.
	/// </summary>
	public class UnitPool
	{
		public Dictionary<int, CCombatUnit> items;
		public int portraitNumber;
	}

	/// <summary>
	/// Ticks the skill effect manager every frame while one is assigned.
	/// </summary>
	void Update()
	{
		if ( _skillEffectManager != null )
			_skillEffectManager.Update();
	}
}
