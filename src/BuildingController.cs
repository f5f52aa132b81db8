using UnityEngine;
using System.Collections;

/// <summary>
/// One structure on a siege field. UnitSetting.MakeBuilding adds it with the structure id and
/// footprint, SetBuilding gives it its attribute. Structures never move or turn: they attack,
/// cast skills, take hits and are replaced by a ruin when they fall.
/// </summary>
public class BuildingController : BaseController
{
	[HideInInspector]
	public int						_structureID;

	/// <summary>
	/// Footprint in grid cells: structure_type HSIZE and VSIZE.
	/// </summary>
	[HideInInspector]
	public int						width;
	[HideInInspector]
	public int						height;

	[HideInInspector]
	public Vector3					_startPosition;

	/// <summary>
	/// Neighbouring outer wall pieces (lower and higher z), set by SetOutWall.
	/// </summary>
	[HideInInspector]
	public BuildingController		_nextLeftWallBuilding;
	[HideInInspector]
	public BuildingController		_nextRightWallBuilding;

	private Animation				_animation;

	public void Init(UnitAttribute attribute, Animation animation)
	{
		Init();

		// Cleared first so calling Init again does not register the rig twice.
		AnimationProcess = null;

		_attribute = attribute;
		_animation = animation;

		if (_animation != null)
		{
			AnimationProcess += BuildingAnimation;
		}

		_isInit = true;
	}

	void Update()
	{
		if (_isInit == false || _animation == null)
			return;

		// The Attack clip is the timer of both the attack and the skill: the structure stands
		// again when it ends.
		if ((_unitState == UnitState.Attack || _unitState == UnitState.SkillStart) &&
			_animation.IsPlaying(_animationAttack) == false)
		{
			SetUnitState(UnitState.Idle);
		}
	}

	void BuildingAnimation()
	{
		if (_animation == null)
			return;

		switch (_unitState)
		{
		case UnitState.Idle:
			if (_animation.GetClip(_animationIdle) != null)
				_animation.CrossFade(_animationIdle);
			break;
		case UnitState.Attack:
		case UnitState.SkillStart:
			if (_animation.GetClip(_animationAttack) != null)
			{
				// Stop first so every attack restarts the clip from its beginning.
				_animation.Stop();
				_animation.Play(_animationAttack);
			}
			break;
		}
	}

	//------------------------------------------------------------------------------
	// Attack
	//------------------------------------------------------------------------------

	/// <summary>
	/// Unlike a unit, a structure keeps its facing: only the target is taken.
	/// </summary>
	public override void SetAttack(Vector3 myPosition, Vector3 targetPosition, int eAttackType, BaseController targetController, int srl, Constant.UNIT_COMBAT_MESSAGE attackType)
	{
		_targetPosition = targetPosition;
		_targetController = targetController;

		SetUnitState(UnitState.Attack);

		StartCoroutine(AttackProcess(attackType));
	}

	/// <summary>
	/// Effects start _attackFrame seconds into the attack: the start effect at the fire point,
	/// then the missile to the target, or "Miss" on a miss without a missile.
	/// </summary>
	IEnumerator AttackProcess(Constant.UNIT_COMBAT_MESSAGE attackType)
	{
		yield return new WaitForSeconds(_attribute._attackFrame);

		SkillEffectManager skillEffectManager = _unitControllerManager._skillEffectManager;

		Vector3 targetPosition = _targetController != null ? _targetController.GetHeatingTransformPosition() : _targetPosition + Vector3.up;

		if (_attribute._normalAttackStartEffect != string.Empty)
		{
			skillEffectManager.PlayEffect(_attribute._normalAttackStartEffect, GetAttackTransformPosition(), Vector3.zero, 1.5f);
		}

		if (_attribute._normalAttackPrefabs != string.Empty)
		{
			skillEffectManager.PlayEffect(GetAttackTransformPosition(), targetPosition, _attribute._normalAttackPrefabs, _attribute._attackPath, _attribute._attackSpeed, Vector3.zero, _attribute._attackCameraEffect, attackType);
		}
		else if (attackType == Constant.UNIT_COMBAT_MESSAGE.UCM_EVADE || attackType == Constant.UNIT_COMBAT_MESSAGE.UCM_MISS)
		{
			skillEffectManager.PlayEffect("Miss", targetPosition, Vector3.zero, 2f);
		}
	}

	//------------------------------------------------------------------------------
	// Damage / Heal
	//------------------------------------------------------------------------------

	/// <summary>
	/// A structure does not flinch: a hit only updates the hp and plays the hit effect, looked up
	/// as UnitController does (attackType table for normal attacks, skill_client for skills, the
	/// attacker's buff effect while its attack is changed by a buff).
	/// </summary>
	public void SetDamage(UnitController unit, float damage, float hp, Vector3 damagePosition, bool damageMotion, int attackType, int skillID)
	{
		if (hp < 0)
			hp = 0;
		_attribute._hp = hp;

		Vector3 direction = transform.position - damagePosition;
		direction.y = 0;
		float nEffectDuration = 0;

		bool isBuffAttack = unit != null
			&& unit._attackAnimForSkill.strArrAttack != null
			&& unit._attackAnimForSkill.nSkillID > 0;

		if (skillID <= 0)
		{
			if (isBuffAttack)
			{
				CSVData skillClientData = ClassSingleton<CSVDataManager>.Instance.GetData("skill_client");
				nEffectDuration = skillClientData.GetIntValue(unit._attackAnimForSkill.nSkillID, "BUFF_EFFECT_ATTACK_TARGETUNIT_TIME") / 1000f;
			}
			else
			{
				CSVData attackTypeData = ClassSingleton<CSVDataManager>.Instance.GetData("attackType");
				nEffectDuration = attackTypeData.GetIntValue(attackType, "Effect_targetUnit_Time") / 1000f;
				attackType = attackTypeData.GetIntValue(attackType, "TYPE");
			}
		}
		else
		{
			CSVData skillClientData = ClassSingleton<CSVDataManager>.Instance.GetData("skill_client");
			nEffectDuration = skillClientData.GetIntValue(skillID, "Effect_targetUnit_Time") / 1000f;
		}

		if (isBuffAttack)
		{
			_unitControllerManager._skillEffectManager.PlayTargetEffectForBuff(unit._attackAnimForSkill.nSkillID, GetHeatingTransformPositionWithRandom(20), Vector3.zero, _attribute._unitSize, nEffectDuration);
		}
		else
		{
			_unitControllerManager._skillEffectManager.PlayTargetEffect(skillID <= 0 ? attackType : skillID, GetHeatingTransformPositionWithRandom(20), direction.normalized, _attribute._unitSize, nEffectDuration);
		}
	}

	/// <summary>
	/// Same effect lookup as UnitController.SetHeal: id 0 means 8, ids below 1000 are attackType
	/// rows.
	/// </summary>
	public override void SetHeal(float heal, float hp, int skillID)
	{
		_attribute._hp = hp;

		if (skillID == 0)
			skillID = 8;
		float nEffectDuration = 0;
		if (skillID < 1000)
		{
			CSVData attackTypeData = ClassSingleton<CSVDataManager>.Instance.GetData("attackType");
			nEffectDuration = attackTypeData.GetIntValue(skillID, "Effect_targetUnit_Time") / 1000f;
			skillID = attackTypeData.GetIntValue(skillID, "TYPE");
		}
		else
		{
			CSVData skillClientData = ClassSingleton<CSVDataManager>.Instance.GetData("skill_client");
			nEffectDuration = skillClientData.GetIntValue(skillID, "Effect_targetUnit_Time") / 1000f;
		}
		_unitControllerManager._skillEffectManager.PlayTargetEffect(skillID, GetHeatingTransformPosition(), Vector3.zero, _attribute._unitSize, nEffectDuration);
	}

	//------------------------------------------------------------------------------
	// Skill
	//------------------------------------------------------------------------------

	/// <summary>
	/// The structure starts preparing its skill: range marker and casting effect. A zero position
	/// aims at the structure itself.
	/// </summary>
	public void SetSkillStart(int nsrl, float nCastingMilliSec, float coolTime, Vector3 position)
	{
		if (position == Vector3.zero)
			_targetPosition = transform.position;
		else
			_targetPosition = position;

		PlayRangeEffect(true);

		_skillReadyEffect = _unitControllerManager._skillEffectManager.SkillReadyEffect(nCastingMilliSec * .001f, transform.position);

		SetUnitState(UnitState.SkillIdle);
	}

	/// <summary>
	/// The skill fires: the casting effect is left to run out, the Attack clip plays and the
	/// skill's effects follow after the collision frame.
	/// </summary>
	public void SetSkill(int nsrl, float coolTime, Vector3 position, Constant.UNIT_COMBAT_MESSAGE attackMessage)
	{
		if (position == Vector3.zero)
			_targetPosition = transform.position;
		else
			_targetPosition = position;

		_skillReadyEffect = null;

		SetUnitState(UnitState.SkillStart);

		if (_attribute._skillInfo != null && _attribute._skillInfo._effect != string.Empty)
		{
			_unitControllerManager._skillEffectManager.PlayEffect(_attribute._skillInfo._effect, GetHeatingTransformPosition(), Vector3.zero, 3f);
		}

		StartCoroutine(SkillProcess(attackMessage));
	}

	//------------------------------------------------------------------------------
	// Die
	//------------------------------------------------------------------------------

	/// <summary>
	/// The manager has already put the ruin and the wreck effect in place, so the structure goes
	/// on the next frame.
	/// </summary>
	protected override IEnumerator UnitDestroyed()
	{
		yield return null;

		Destroy(gameObject);
	}
}
