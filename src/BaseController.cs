using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shared part of everything on the battlefield that has hp: units (UnitController) and structures
/// (BuildingController). It keeps the state value, the movement and target fields, the buff
/// effects and the skill casting effects; subclasses play their own rigs through AnimationProcess.
/// </summary>
public class BaseController : MonoBehaviour
{
	public enum UnitState
	{
		Idle,
		Run,
		Attack,
		Damage,
		Die,
		DieDisappear,
		FallBack,
		Knockback,
		SkillDamage,
		SkillIdle,
		SkillStart,
		Stun,
		Victory,
	}

	public delegate void AnimationProcessFunction();

	/// <summary>
	/// Rig callbacks, run after every state change so each rig reads the new state.
	/// </summary>
	protected AnimationProcessFunction AnimationProcess;

	[HideInInspector]
	public BaseManager				_unitControllerManager;

	[HideInInspector]
	public UnitState				_unitState = UnitState.Idle;
	protected UnitState				_preUnitState = UnitState.Idle;

	protected UnitAttribute			_attribute;

	protected bool					_isInit = false;

	// Movement
	protected Vector3				_startVector;
	protected Vector3				_endVector;
	protected Vector3				_direction;
	protected float					_distance;
	protected float					_flowTime;

	protected Vector3				_targetPosition;

	/// <summary>
	/// Unit or structure last attacked; BattleStageManager reads it to mark the target.
	/// </summary>
	[HideInInspector]
	public BaseController			_targetController;

	/// <summary>
	/// Casting effect of the skill being prepared, null when none.
	/// </summary>
	protected BoomEffect			_skillReadyEffect;

	/// <summary>
	/// Weapon particle prefab of skills 1300-1310 (set by UnitSetting), and its instance.
	/// </summary>
	[HideInInspector]
	public GameObject				_skillEffect;
	protected GameObject			_skillEffectInstance;

	/// <summary>
	/// The model's own audio source, used for looping sounds (run) and attack clips.
	/// </summary>
	protected AudioSource			_audioSource;

	// Animation clip names
	protected string				_animationIdle			= "Idle";
	protected string				_animationRun			= "Run";
	protected string				_animationAttack		= "Attack";
	protected string				_animationDamage		= "Damage";
	protected string				_animationDie			= "Die";
	protected string				_animationVictory		= "Victory";
	protected string				_animationSkillDamage	= "SkillDamage";
	protected string				_animationSkillIdle		= "SkillIdle";
	protected string				_animationSkill01		= "Skill01";
	protected string				_animationSkill02		= "Skill02";

	// Buff effects by skill id, on the body and on the weapon bone.
	Dictionary<int, BuffEffect>		_buffEffectList;
	Dictionary<int, BuffEffect>		_buffEffectWeaponList;

	// Skill range marker shown while casting.
	string							_rangeEffectName = string.Empty;
	GameObject						_rangeEffect;

	const string					WEAPON_BONE_PATH = "Biped/Pelvis/Spine/Spine1/R_Clavicle/R_UpperArm/R_Forearm/R_Hand/R_Weapon";

	/// <summary>
	/// UnitAttribute's == and != read both sides, so null checks on it go through (object).
	/// </summary>
	public UnitAttribute attribute
	{
		get { return _attribute; }
	}

	/// <summary>
	/// Common part of every subclass Init: buff tables, the model's audio source and the idle
	/// state. _isInit stays false until the subclass has finished.
	/// </summary>
	protected void Init()
	{
		_isInit = false;

		_buffEffectList = new Dictionary<int, BuffEffect>();
		_buffEffectWeaponList = new Dictionary<int, BuffEffect>();

		_audioSource = GetComponent<AudioSource>();

		_preUnitState = UnitState.Idle;
		_unitState = UnitState.Idle;
		_flowTime = 0;
		_targetController = null;
		_skillReadyEffect = null;
	}

	//------------------------------------------------------------------------------
	// Positions
	//------------------------------------------------------------------------------

	/// <summary>
	/// Where hits land: the "Center_Dum"/"Pelvis" transform, or the middle of the unit without one.
	/// </summary>
	public Vector3 GetHeatingTransformPosition()
	{
		if ((object)_attribute != null && _attribute._heatingTarget != null)
			return _attribute._heatingTarget.position;

		float size = (object)_attribute != null ? _attribute._unitSize : 1f;
		return transform.position + Vector3.up * size * 0.5f;
	}

	/// <summary>
	/// Hit point moved by up to range percent of the unit size on each axis, so several hits do not
	/// land on the same spot.
	/// </summary>
	public Vector3 GetHeatingTransformPositionWithRandom(int range)
	{
		float size = (object)_attribute != null ? _attribute._unitSize : 1f;
		float offset = range * 0.01f * size;

		return GetHeatingTransformPosition() + new Vector3(Random.Range(-offset, offset), Random.Range(-offset, offset), Random.Range(-offset, offset));
	}

	/// <summary>
	/// Where missiles start: the "Fire_Dum" transform, or the hit point without one.
	/// </summary>
	public Vector3 GetAttackTransformPosition()
	{
		if ((object)_attribute != null && _attribute._attackTarget != null)
			return _attribute._attackTarget.position;

		return GetHeatingTransformPosition();
	}

	//------------------------------------------------------------------------------
	// Server messages
	//------------------------------------------------------------------------------

	public virtual void SetDamage(float damage, float hp, Vector3 damagePosition, bool damageMotion, int attackType, int skillID)
	{
		if (hp < 0)
			hp = 0;
		_attribute._hp = hp;

		if (damageMotion)
			SetDamageStart();
	}

	public virtual void SetHeal(float heal, float hp, int skillID)
	{
		_attribute._hp = hp;
	}

	public virtual void SetAttack(Vector3 myPosition, Vector3 targetPosition, int eAttackType, BaseController targetController, int srl, Constant.UNIT_COMBAT_MESSAGE attackType)
	{
		Vector3 direction = targetPosition - myPosition;
		direction.y = 0;
		if (direction != Vector3.zero)
		{
			_direction = direction.normalized;
			transform.forward = _direction;
		}

		_targetPosition = targetPosition;
		_targetController = targetController;

		SetUnitState(UnitState.Attack);
	}

	public virtual void SetDie(int skillID, Vector3 attackPosition)
	{
		_attribute._hp = 0;

		SetUnitState(UnitState.Die);

		RemoveBuffs();
		RemoveHealthBar();

		StartCoroutine(UnitDestroyed());
	}

	/// <summary>
	/// A hit plays the damage motion only on a unit standing or already flinching, so it does not
	/// cut a move, an attack or a skill short.
	/// </summary>
	protected void SetDamageStart()
	{
		if (_unitState == UnitState.Idle || _unitState == UnitState.Damage)
		{
			SetUnitState(UnitState.Damage);
		}
	}

	/// <summary>
	/// The skill being prepared was cancelled (dispelled): its casting and range effects go and
	/// the caster stands again.
	/// </summary>
	public void SetSkillCancel()
	{
		if (_skillReadyEffect != null)
		{
			_skillReadyEffect.Despawn();
			_skillReadyEffect = null;
		}

		PlayRangeEffect(false);

		if (_unitState == UnitState.SkillIdle)
		{
			SetUnitState(UnitState.Idle);
		}
	}

	/// <summary>
	/// Feedback when the player taps this as a target: the target circle under it.
	/// </summary>
	public void SetClickedAnimation()
	{
		if (_unitControllerManager == null || _unitControllerManager._skillEffectManager == null)
			return;

		if (_attribute._isHero)
			_unitControllerManager._skillEffectManager.PlaySelectedEffect("TargetHeroSelected", transform, true, _attribute._unitSize);
		else
			_unitControllerManager._skillEffectManager.PlaySelectedEffect("TargetSoldierSelected", transform, true, _attribute._unitSize);
	}

	//------------------------------------------------------------------------------
	// Skill
	//------------------------------------------------------------------------------

	/// <summary>
	/// Shows (true) or removes (false) the skill's range marker at _targetPosition: the
	/// skill_client RANGE_USER effect for the player's units, RANGE_ENEMY for the others.
	/// </summary>
	protected void PlayRangeEffect(bool isShow)
	{
		if (_rangeEffect != null)
		{
			_unitControllerManager._skillEffectManager.StopEffect(_rangeEffectName, _rangeEffect);
			_rangeEffect = null;
		}

		if (isShow == false || _attribute._skillInfo == null)
			return;

		CSVData skillClientData = ClassSingleton<CSVDataManager>.Instance.GetData("skill_client");
		_rangeEffectName = skillClientData.GetStringValue(_attribute._skillInfo._id, _attribute._isPlayer ? "RANGE_USER" : "RANGE_ENEMY");

		if (string.IsNullOrEmpty(_rangeEffectName))
			return;

		dfPoolManager.ObjectPool effect = dfPoolManager.Pool[_rangeEffectName];
		if (effect != null)
		{
			_rangeEffect = effect.Spawn(_targetPosition, Quaternion.identity);
		}
	}

	/// <summary>
	/// Runs the skill's visuals after the skill collision frame: the missile towards _targetPosition
	/// or the zone effect on it, and the screen flash of camera effect bit 2, as the item skills of
	/// UnitControllerManager.SetUseSkill do.
	/// </summary>
	protected IEnumerator SkillProcess(Constant.UNIT_COMBAT_MESSAGE attackMessage)
	{
		SkillInfo skillInfo = _attribute._skillInfo;

		yield return new WaitForSeconds(_attribute._skillFrame);

		PlayRangeEffect(false);

		if (skillInfo == null)
			yield break;

		SkillEffectManager skillEffectManager = _unitControllerManager._skillEffectManager;

		if (skillInfo._missile != string.Empty)
		{
			if (skillInfo._moveMethod == 3)
			{
				skillEffectManager.PlayEffect(GetAttackTransformPosition(), _targetPosition + Vector3.up, skillInfo._missile, skillInfo._moveMethod, skillInfo._id % 100 + 3, skillInfo._moveSpeed, Vector3.zero, skillInfo._cameraEffect, attackMessage);
			}
			else
			{
				skillEffectManager.PlayEffect(GetAttackTransformPosition(), _targetPosition + Vector3.up, skillInfo._missile, skillInfo._moveMethod, skillInfo._moveSpeed, Vector3.zero, skillInfo._cameraEffect, attackMessage);
			}
		}
		else if (skillInfo._zoneEffect != string.Empty)
		{
			skillEffectManager.PlayEffect(skillInfo._zoneEffect, _targetPosition, Vector3.zero, 3f);
		}

		if ((skillInfo._cameraEffect & 2) == 2 && (skillInfo._moveMethod == 0 || skillInfo._moveMethod == 5))
		{
			_unitControllerManager.StartAlpha(2);
		}
	}

	//------------------------------------------------------------------------------
	// Buff
	//------------------------------------------------------------------------------

	/// <summary>
	/// Shows the buff's body effect and, for units with a weapon bone, its weapon effect. Adding a
	/// buff that is already shown changes nothing.
	/// </summary>
	public virtual void AddBuff(int skillID)
	{
		if (_unitControllerManager == null || _unitControllerManager._skillEffectManager == null)
			return;

		if (_buffEffectList == null)
			_buffEffectList = new Dictionary<int, BuffEffect>();
		if (_buffEffectWeaponList == null)
			_buffEffectWeaponList = new Dictionary<int, BuffEffect>();

		if (_buffEffectList.ContainsKey(skillID) == false)
		{
			BuffEffect buffEffect = _unitControllerManager._skillEffectManager.PlayEffect(transform, skillID, _attribute._unitSize);
			if (buffEffect != null)
				_buffEffectList.Add(skillID, buffEffect);
		}

		if (_buffEffectWeaponList.ContainsKey(skillID) == false)
		{
			Transform weapon = transform.FindChild(WEAPON_BONE_PATH);
			if (weapon != null)
			{
				BuffEffect buffEffect = _unitControllerManager._skillEffectManager.PlayEffectWeapon(weapon, skillID, 1f);
				if (buffEffect != null)
					_buffEffectWeaponList.Add(skillID, buffEffect);
			}
		}
	}

	public virtual void RemoveBuff(int skillID)
	{
		BuffEffect buffEffect;

		if (_buffEffectList != null && _buffEffectList.TryGetValue(skillID, out buffEffect))
		{
			_buffEffectList.Remove(skillID);
			if (buffEffect != null)
				buffEffect.Despawn();
		}

		if (_buffEffectWeaponList != null && _buffEffectWeaponList.TryGetValue(skillID, out buffEffect))
		{
			_buffEffectWeaponList.Remove(skillID);
			if (buffEffect != null)
				buffEffect.Despawn();
		}
	}

	/// <summary>
	/// Takes every buff effect off, so none stays parented to a dying unit.
	/// </summary>
	protected void RemoveBuffs()
	{
		if (_buffEffectList != null)
		{
			foreach (BuffEffect buffEffect in _buffEffectList.Values)
			{
				if (buffEffect != null)
					buffEffect.Despawn();
			}
			_buffEffectList.Clear();
		}

		if (_buffEffectWeaponList != null)
		{
			foreach (BuffEffect buffEffect in _buffEffectWeaponList.Values)
			{
				if (buffEffect != null)
					buffEffect.Despawn();
			}
			_buffEffectWeaponList.Clear();
		}
	}

	protected void RemoveHealthBar()
	{
		UnitHealthBar healthBar = GameObject.FindObjectOfType<UnitHealthBar>();
		if (healthBar != null)
		{
			healthBar.RemoveHPBar(this);
		}
	}

	//------------------------------------------------------------------------------
	// State
	//------------------------------------------------------------------------------

	/// <summary>
	/// Die, SkillDamage and Victory are final. Attack restarts even when already attacking; any
	/// other unchanged state is ignored.
	/// </summary>
	protected virtual void SetUnitState(UnitState unitState)
	{
		if (unitState == UnitState.Attack || _unitState != unitState)
		{
			if (_unitState != UnitState.Die &&
				_unitState != UnitState.SkillDamage &&
				_unitState != UnitState.Victory)
			{
				_preUnitState = _unitState;
				_unitState = unitState;

				if (AnimationProcess != null)
					AnimationProcess();
			}
		}
	}

	protected virtual IEnumerator UnitDestroyed()
	{
		yield return new WaitForSeconds(3f);

		Destroy(gameObject);
	}

	protected virtual IEnumerator UnitHeroDestroyed()
	{
		yield return new WaitForSeconds(3f);

		Destroy(gameObject);
	}
}
