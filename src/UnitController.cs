/*
 * Drives one battle unit's animation, sound and movement from commands issued by other code: each
 * public Set* method records positions, targets or skill data and then calls SetUnitState.
 * SetUnitState plays the sounds for the new state and then invokes AnimationProcess, a delegate
 * that chains the face, body and horse handlers registered in Init. Update runs per-state routines
 * only after Init sets _isInit; these move the unit and return it to Idle when the body clip for
 * its state stops. Coroutines time attack effects, stun expiry and object destruction. Buffs read
 * from the skill_client table can swap the attack clips and missile prefab, and removing the buff
 * reverts them.
 */
using UnityEngine;
using System.Collections;

public class UnitController : BaseController
{
	/// <summary>
	/// Up to three Animation components are driven in step; each is optional, and a null one never
	/// gets a handler in AnimationProcess.
	/// </summary>
	private Animation				_faceAnimation;
	private Animation				_bodyAnimation;
	private Animation				_horseAnimation;
	/// <summary>
	/// Default attack clip, set from _animationAttack in Init; NormalAttackUpdate also polls it to
	/// detect the end of an attack.
	/// </summary>
	private string 					_attackAnimationName = string.Empty;
	/// <summary>
	/// Empty until the first Attack entry while a buff attack override is active; after that it
	/// alternates between Attack01 and Attack02 on each Attack entry.
	/// </summary>
	private string					_attackRandomAnimationName = string.Empty;

	private CCombatUnit				_serverData;

	//Sound
	AudioSource						_mySoundSource;
	/// <summary>
	/// The hit, attack, skill and dead clips are null-checked before use, so leaving one unset just
	/// skips that sound.
	/// </summary>
	[HideInInspector]
	public AudioClip				_walkSoundClip;
	[HideInInspector]
	public AudioClip				_hitSoundClip;
	[HideInInspector]
	public AudioClip				_attackSoundClip;
	[HideInInspector]
	public AudioClip				_skillSoundClip;
	[HideInInspector]
	public AudioClip				_deadSoundClip;

	//TargetPosition
	Vector3 _randomTemp;
	/// <summary>
	/// Each read rotates the components left and returns the result, so reading has a side effect:
	/// (0.2, -0.5, 0.9) becomes (-0.5, 0.9, 0.2), and the fourth read repeats the first.
	/// </summary>
	Vector3 _randomValue
	{
		get
		{
			float temp = _randomTemp.x;
			_randomTemp.x = _randomTemp.y;
			_randomTemp.y = _randomTemp.z;
			_randomTemp.z = temp;

			return _randomTemp;
		}
	}

	/// <summary>
	/// Set to NormalAttackUpdate in Init; UpdateProcess calls it every frame while the unit is in
	/// Attack.
	/// </summary>
	AttackUpdateFun AttackUpdate;

	/// <summary>
	/// Filled by AddBuff; nSkillID &gt; 0 marks an active attack-clip override, checked here and by
	/// attacking units in SetDamage to choose the buff hit effect.
	/// </summary>
	public AttackAnimationForSkill _attackAnimForSkill = new AttackAnimationForSkill();
	public class AttackAnimationForSkill
	{
		public int					nSkillID = 0;
		public string[]				strArrAttack = null;

		/// <summary>
		/// Random.Range with int bounds excludes the maximum, so index runs from 0 to Length - 1;
		/// an empty list falls back to "Attack".
		/// </summary>
		public string GetRandomAttakAnim()
		{
			if (strArrAttack.Length == 0)
				return "Attack";

			int index = Random.Range(0, strArrAttack.Length);
			Debug.Log("attack:" + strArrAttack [index]);
			return strArrAttack[index];
		}
	};

	/// <summary>
	/// Sets the playback speed of one clip name on every present part; only the face part logs and
	/// skips a clip name it lacks.
	/// </summary>
	public void SetAnimSpeed(string strAnimName, float fAnimTime)
	{
		if (_faceAnimation != null) {
			if (_faceAnimation [strAnimName] == null) {
				Debug.Log(strAnimName + " is not exist");
			} else {
				_faceAnimation[strAnimName].speed = fAnimTime;
			}
		}
		if (_bodyAnimation != null) {
			_bodyAnimation[strAnimName].speed = fAnimTime;
		}
		if (_horseAnimation != null) {
			_horseAnimation[strAnimName].speed = fAnimTime;
		}
	}

	/// <summary>
	/// Playback speed multiplier for the attack clips, not a duration; written by Init and
	/// SetAttackAnimSpeed.
	/// </summary>
	private float fAttackAnimTime = 0f;
	public void Init(UnitAttribute attribute, Animation faceAnimation, Animation bodyAnimation, Animation horseAnimation, CCombatUnit serverData, int nAttackTime)
	{
		// Runs the parameterless Init overload before any of this method's own setup.
		Init();
		_serverData = serverData;

		// Cleared before the SetXAnimation calls append handlers, so a repeated Init does not run
		// each handler twice.
		AnimationProcess = null;

		// Both fields start at Idle, so SetUnitState's change check starts from a known state.
		_preUnitState = UnitState.Idle;
		_unitState = UnitState.Idle;
		_flowTime = 0;
		_attribute = attribute;
		if(faceAnimation != null)
			SetFaceAnimation(faceAnimation);
		if(bodyAnimation != null)
			SetBodyAnimation(bodyAnimation);
		if(horseAnimation != null)
			SetHorseAnimation(horseAnimation);

		_attackAnimationName = _animationAttack;
		AttackUpdate = NormalAttackUpdate;

		_randomTemp = new Vector3(Random.Range(-1f,1f),Random.Range(-1f,1f),Random.Range(-1f,1f));

		{
			// Converts the server attack time from milliseconds to seconds.
			float fAnimationTime = (float)nAttackTime / 1000; // server message attack time

			// Simplifies to 1 / (0.3 + nrgStat[3] / 100) seconds; for example, a stat of 20 gives
			// 1 / 0.5 = 2 s.
			float fAttackSpeedToTime = 1000f / (0.3f + serverData.nrgStat [3] / 100f) / 1000f;

			float fCalcAnimTime = 0f;
			
			// Both tests together mean less than or equal, so a server time no longer than the
			// stat time keeps normal speed. Otherwise speed = 2 - ratio, which lies between 1 and
			// 2: a 2 s server time against a 1 s stat time gives 1 + (1 - 0.5) = 1.5.
			if (fAnimationTime == fAttackSpeedToTime ||
				fAnimationTime < fAttackSpeedToTime) {
				fCalcAnimTime = 1.0f; // 1.0 = speed
			} else {
				fCalcAnimTime = 1.0f + (1.0f - fAttackSpeedToTime / fAnimationTime);
			}

			fAttackAnimTime = fCalcAnimTime;
		}

		// Walks the body clips; the attack clip gets the computed speed, other clips get a random
		// 0.85 to 1.15, and SetAnimSpeed applies that one value to the same clip name on face and
		// horse.
		if (_bodyAnimation != null) {
			
			foreach(AnimationState state in _bodyAnimation)
			{
					// 스킬 애니메이션은 건들지 않는다.
					if(state.name.Equals(_animationSkill01) ||
						state.name.Equals(_animationSkill02))
						continue;

				float fAnimSpeed = 0;
					
				if(state.name.Equals(_animationAttack) == false)
					fAnimSpeed = UnityEngine.Random.Range(0.85f,1.15f);
				else
					fAnimSpeed = (fAttackAnimTime);

				SetAnimSpeed( state.name, fAnimSpeed);
			}					
		}

		// Only mounted units load the horse_run walk clip that the Run state loops.
		if (_horseAnimation != null) {
			_walkSoundClip = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("Sound/BattleSound", "horse_run" ,false);
		}

		// With effect sound on, a half-volume source is added if none is held yet. With it off,
		// any existing AudioSource on the object is muted.
		if (Singleton<OptionManager>.Instance.IsEffectSound) {
			if (_mySoundSource == null) {
				_mySoundSource = gameObject.AddComponent<AudioSource> ();
				_mySoundSource.volume = 0.5f;
			}
		} else {
			_mySoundSource = gameObject.GetComponent<AudioSource>();
			if (_mySoundSource != null) {
				_mySoundSource.volume = 0;
			}
		}

		// Set last, so Update starts the per-state routines only after every field above is in
		// place.
		_isInit = true;
	}

	/// <summary>
	/// Starts the part on the idle clip and appends its handler; SetHorseAnimation and
	/// SetBodyAnimation follow the same pattern.
	/// </summary>
	private void SetFaceAnimation(Animation faceAnimation)
	{
		_faceAnimation = faceAnimation;
		_faceAnimation.CrossFade(_animationIdle);
		AnimationProcess += FaceAnimation;
	}


	private void SetHorseAnimation(Animation horseAnimation)
	{
		_horseAnimation = horseAnimation;
		_horseAnimation.CrossFade(_animationIdle);
		AnimationProcess += HorseAnimation;
	}

	private void SetBodyAnimation(Animation bodyAnimation)
	{
		_bodyAnimation = bodyAnimation;
		_bodyAnimation.CrossFade(_animationIdle);
		AnimationProcess += BodyAnimation;
	}

	/// <summary>
	/// RunUpdate multiplies run speed by this value; at 0 the unit never leaves its start point and
	/// never reaches Idle.
	/// </summary>
	public void SetAddSpeed(float addSpeed)
	{
		_attribute._runAddSpeed = addSpeed;
	}

	/// <summary>
	/// The argument is divided by 1000, so it is read as milliseconds. Speed = Attack01 length /
	/// cooldown seconds, which stretches one swing across the cooldown: a 1.2 s clip with 800 ms
	/// gives 1.5x. Removal resets the speed to 1.
	/// </summary>
	public void SetAttackAnimSpeed(float attackCoolSecods, bool bIsRemove)
	{
		if (!bIsRemove) {
			fAttackAnimTime = (_bodyAnimation ["Attack01"].length) / (attackCoolSecods / 1000);
		} else {
			fAttackAnimTime = 1;
		}

		SetAnimSpeed("Attack01", fAttackAnimTime);
		SetAnimSpeed("Attack02", fAttackAnimTime);
	}

	/// <summary>
	/// Snaps to the start point, records the segment and its length for RunUpdate, and resets
	/// _flowTime. Equal points go straight to Idle, which keeps RunUpdate from dividing by a zero
	/// distance.
	/// </summary>
	public void SetRun(Vector3 startPosition, Vector3 endPosition)
	{
		if(startPosition != endPosition)
		{
			transform.position = startPosition;
			_startVector = startPosition;
			_endVector = endPosition;
			_flowTime = 0;

			if(_endVector != _startVector)
			{
				Vector3 direction = _endVector - _startVector;
				// The vertical part is dropped, so the unit turns only around the vertical axis.
				direction.y = 0;
				transform.forward = direction.normalized;
			}

			_distance = Vector3.Distance(_startVector, _endVector);
			
			SetUnitState(UnitState.Run);
		}
		else
		{
			transform.position = startPosition;
			SetUnitState(UnitState.Idle);
		}
	}

	/// <summary>
	/// Beyond 0.5 units the unit runs from its current spot to the given one. Otherwise it goes
	/// idle where it stands, without snapping.
	/// </summary>
	public void SetStopMove(Vector3 position)
	{
		if( Vector3.Distance(transform.position, position) > 0.5f)
		{
			SetRun(transform.position, position);
		}
		else
		{
			SetIdle();
		}
	}

	public void SetIdle()
	{
		SetUnitState(UnitState.Idle);
	}

	/// <summary>
	/// The unit faces opposite its push direction, so it appears to be shoved backward. iTween
	/// performs the 0.5 s elastic move, and KnockbackUpdate does nothing. When the two points are
	/// equal, _direction and facing keep their old values.
	/// </summary>
	public void SetKnockback(Vector3 position)
	{
		_startVector = transform.position;
		_endVector = position;
		_flowTime = 0;
		if(_endVector != _startVector)
		{
			Vector3 direction = _endVector - _startVector;
			direction.y = 0;
			direction.Normalize();
			_direction = direction;
			transform.forward = - direction;
		}

		_distance = Vector3.Distance(_startVector, _endVector);
		iTween.MoveTo(gameObject, iTween.Hash("position",_endVector,"time",0.5f ,
			"easetype", iTween.EaseType.easeOutElastic));
		SetUnitState(UnitState.Knockback);
	}


	/// <summary>
	/// Left empty; hits arrive through the overloads below, which also take the attacker.
	/// </summary>
	public override void SetDamage(float damage, float hp, Vector3 damagePosition, bool damageMotion, int attackType, int skillID)
	{
	}

	/// <summary>
	/// HP is clamped at 0 before it is stored. Table times are in milliseconds and are divided by
	/// 1000. A normal hit (skillID &lt;= 0) from an attacker with an active attack-clip buff takes
	/// its time from that buff's skill_client row. Any other normal hit uses its attackType row,
	/// and attackType is replaced by that row's TYPE value, which then picks the effect.
	/// </summary>
	public void SetDamage(UnitController unit, float damage, float hp, Vector3 damagePosition, bool damageMotion, int attackType, int skillID)
	{
		if(hp < 0) 
			hp = 0;
		_attribute._hp = hp;

		Vector3 direction = transform.position - damagePosition;
		direction.y = 0;
		float nEffectDuration = 0;

		if(skillID <= 0)
		{
			if (unit != null
				&& unit._attackAnimForSkill.strArrAttack != null
				&& unit._attackAnimForSkill.nSkillID > 0
			) {
				CSVData buffEffectAttackTargetUnitTime = ClassSingleton<CSVDataManager>.Instance.GetData ("skill_client");
				nEffectDuration = buffEffectAttackTargetUnitTime.GetIntValue (unit._attackAnimForSkill.nSkillID, "BUFF_EFFECT_ATTACK_TARGETUNIT_TIME") / 1000f;
			} else {
				CSVData attackTypeData = ClassSingleton<CSVDataManager>.Instance.GetData ("attackType");
				nEffectDuration = attackTypeData.GetIntValue (attackType, "Effect_targetUnit_Time") / 1000f;
				attackType = attackTypeData.GetIntValue (attackType, "TYPE");
			}
		}
		else
		{
			CSVData getEffectTime = ClassSingleton<CSVDataManager>.Instance.GetData("skill_client");
			nEffectDuration = getEffectTime.GetIntValue(skillID, "Effect_targetUnit_Time") / 1000f;
		}

		// This check ignores skillID, so any hit from a buffed attacker plays the buff effect with
		// no direction. That path also never starts the damage motion, even when damageMotion is
		// true.
		if (unit != null
			&& unit._attackAnimForSkill.strArrAttack != null
			&& unit._attackAnimForSkill.nSkillID > 0
		) {
			_unitControllerManager._skillEffectManager.PlayTargetEffectForBuff (unit._attackAnimForSkill.nSkillID, GetHeatingTransformPositionWithRandom (20), Vector3.zero, _attribute._unitSize, nEffectDuration);
		} else {
			_unitControllerManager._skillEffectManager.PlayTargetEffect(skillID <= 0 ? attackType : skillID, GetHeatingTransformPositionWithRandom(20), direction.normalized, _attribute._unitSize, nEffectDuration);

			if(damageMotion)
			{
				SetDamageStart();
			}
		}
	}


	/// <summary>
	/// All effect work sits inside the damageMotion check, so a hit without motion only updates HP.
	/// </summary>
	public void SetDamage(BuildingController unit, float damage, float hp, Vector3 damagePosition, bool damageMotion, int attackType, int skillID)
	{
		if(hp < 0) 
			hp = 0;
		_attribute._hp = hp;

		Vector3 direction = transform.position - damagePosition;
		direction.y = 0;
		float nEffectDuration = 0;
		if(damageMotion)
		{
			if(skillID <= 0)
			{
				CSVData attackTypeData = ClassSingleton<CSVDataManager>.Instance.GetData("attackType");

				nEffectDuration = attackTypeData.GetIntValue(attackType, "Effect_targetUnit_Time") / 1000f;
				attackType = attackTypeData.GetIntValue(attackType, "TYPE");
			}
			else
			{
				CSVData getEffectTime = ClassSingleton<CSVDataManager>.Instance.GetData("skill_client");
				nEffectDuration = getEffectTime.GetIntValue(skillID, "Effect_targetUnit_Time") / 1000f;
			}
			_unitControllerManager._skillEffectManager.PlayTargetEffect(skillID <= 0 ? attackType : skillID, GetHeatingTransformPositionWithRandom(20), direction.normalized, _attribute._unitSize, nEffectDuration);
			if(damageMotion)
				SetDamageStart();
		}
	}

	/// <summary>
	/// HP is stored as given, without clamping. A skillID of 0 is read as attackType row 8. IDs
	/// below 1000 read the attackType table and are swapped for that row's TYPE; larger IDs read
	/// skill_client.
	/// </summary>
	public override void SetHeal(float heal, float hp, int skillID)
	{
		_attribute._hp = hp;

		if(skillID == 0)
			skillID = 8;
		float nEffectDuration = 0;
		if(skillID < 1000)
		{
			CSVData attackTypeData = ClassSingleton<CSVDataManager>.Instance.GetData("attackType");
			nEffectDuration = attackTypeData.GetIntValue(skillID, "Effect_targetUnit_Time") / 1000f;
			skillID = attackTypeData.GetIntValue(skillID, "TYPE");
		}
		else
		{
			CSVData getEffectTime = ClassSingleton<CSVDataManager>.Instance.GetData("skill_client");
			nEffectDuration = getEffectTime.GetIntValue(skillID, "Effect_targetUnit_Time") / 1000f;
		}
		_unitControllerManager._skillEffectManager.PlayTargetEffect(skillID, GetHeatingTransformPosition(), Vector3.zero, _attribute._unitSize, nEffectDuration);
	}
	/// <summary>
	/// Waits _attackFrame seconds, so the effects fire partway into the attack. _targetController
	/// is re-checked because the target may change during the wait.
	/// </summary>
	IEnumerator AttackProcess(Constant.UNIT_COMBAT_MESSAGE attackType)
	{
		yield return new WaitForSeconds(_attribute._attackFrame);

		if(_attribute._normalAttackStartEffect != string.Empty && _attribute._attackTarget != null)
		{
			_unitControllerManager._skillEffectManager.PlayEffect(_attribute._normalAttackStartEffect, _attribute._attackTarget.transform.position, transform.forward, 1.5f);
		}

		// With a missile prefab, a projectile flies to the target's hit point, offset by
		// _randomValue, and carries the combat message. Without one, only an evade or miss shows
		// the Miss effect.
		if(_attribute._normalAttackPrefabs != string.Empty)
		{
			if( _targetController != null)
				_unitControllerManager._skillEffectManager.PlayEffect(GetAttackTransformPosition(),  _targetController.GetHeatingTransformPosition() + _randomValue, _attribute._normalAttackPrefabs, _attribute._attackPath,  _attribute._attackSpeed, Vector3.zero, _attribute._attackCameraEffect, attackType);
		}
		else if(attackType == Constant.UNIT_COMBAT_MESSAGE.UCM_EVADE || attackType == Constant.UNIT_COMBAT_MESSAGE.UCM_MISS)
		{
			if( _targetController != null)
				_unitControllerManager._skillEffectManager.PlayEffect("Miss",_targetController.GetHeatingTransformPosition(), 
			                                                 Vector3.zero, 2f);
		}
	}

	/// <summary>
	/// Casting phase. A zero position means the caster targets itself, so the world origin cannot
	/// be used as a real target. Player units start their group cooldown here.
	/// </summary>
	public void SetSkillStart(int nsrl, float nCastingMilliSec, float coolTime, Vector3 position)
	{
		if(position == Vector3.zero)
			_targetPosition = transform.position;
		else
			_targetPosition = position;

		if(_attribute._isPlayer)
		{
			_unitControllerManager.SetSkillCoolTime(_attribute._group, coolTime);
		}
		
		Vector3 direction = _targetPosition - transform.position;
		if(direction != Vector3.zero)
		{
			_direction = direction.normalized;
			transform.forward = _direction;
		}
		PlayRangeEffect(true);

		//대시 스킬인지 검사. 대시 스킬은 특효 비표시
		CSVData skillInfo = ClassSingleton<CSVDataManager>.Instance.GetData("skill");

		// The casting visuals are skipped when the current skill's NOT_SHOW_CASTING flag is set.
		bool isDashSkill = skillInfo.GetBoolValue(_attribute._skillInfo._id, "NOT_SHOW_CASTING"); 

		if (!isDashSkill) {
			// Milliseconds are converted to seconds. The skill camera only starts when the unit is
			// not already casting, and it lasts 5 s past the cast.
			_skillReadyEffect =_unitControllerManager._skillEffectManager.SkillReadyEffect (nCastingMilliSec * .001f, transform.position);
			if (_unitState != UnitState.SkillIdle) {
				_unitControllerManager.OnSkillCamera (transform, nCastingMilliSec * .001f + 5.0f);
			}
		}

		SetUnitState(UnitState.SkillIdle);
	}

	/// <summary>
	/// Execution phase. The 3 s skill camera runs only when no casting phase preceded this call,
	/// because SetSkillStart has already started the camera in that case.
	/// </summary>
	public void SetSkill(int nsrl, int nSkillID, float coolTime, Vector3 position, Constant.UNIT_COMBAT_MESSAGE attackMessage)
	{
		if( _unitState != UnitState.SkillIdle)
		{
			CSVData skillData = ClassSingleton<CSVDataManager>.Instance.GetData("skill");

			bool isDashSkill = skillData.GetBoolValue(nSkillID, "NOT_SHOW_CASTING");

			if (!isDashSkill) {
				_unitControllerManager.OnSkillCamera (transform, 3);
			}
		}

		if(position == Vector3.zero)
			_targetPosition = transform.position;
		else
			_targetPosition = position;
		
		if(_attribute._isPlayer == true && _attribute._skillInfo != null)
		{
			_unitControllerManager.SetSkillCoolTime(_attribute._group, coolTime);
		}

		Vector3 direction = _targetPosition - transform.position;
		if(direction != Vector3.zero)
		{
			_direction = direction.normalized;
			transform.forward = _direction;
		}
		
		// Only the reference is dropped here; whatever SkillReadyEffect returned earlier is not
		// touched.
		_skillReadyEffect = null;

		// The spawn or death skill is swapped in before entering SkillStart, because that state
		// reads attribute._skillInfo for its sound, weapon effect and animation; the unit's own
		// skill is put back first, for any other skill.
		if (_attribute._skillInfoMain != null)
			_attribute._skillInfo = _attribute._skillInfoMain;
		if (_attribute._skillInfoOnSpawn != null && _attribute._skillInfoOnSpawn._id == nSkillID)
			_attribute._skillInfo = _attribute._skillInfoOnSpawn;
		if (_attribute._skillInfoOnDie != null && _attribute._skillInfoOnDie._id == nSkillID)
			_attribute._skillInfo = _attribute._skillInfoOnDie;

		SetUnitState(UnitState.SkillStart);
		
		// Started after the state change, so the coroutine begins with SkillStart already set.
		StartCoroutine( SkillProcess(attackMessage) );
	}

	/// <summary>
	/// Only player heroes can change their group's skill button.
	/// </summary>
	public void SetSkillButtonCollide(bool bFlag)
	{
		if(_attribute._isPlayer == false || _attribute._isHero == false)
			return;

		_unitControllerManager.SetSkillCollide(_attribute._group, bFlag);
	}

	/// <summary>
	/// Player units get a fixed cooldown value of 2000, and the casting effect reference is
	/// dropped.
	/// </summary>
	public void SetSkillFail(int nsrl)
	{
		if(_attribute._isPlayer)
		{
			_unitControllerManager.SetSkillCoolTime(_attribute._group, 2000f);		
		}
		_skillReadyEffect = null;
	}

	/// <summary>
	/// The cooldown is extended only for player units, but the buff's special effect plays for
	/// every unit, at its position, for the table time divided by 1000.
	/// </summary>
	public void AddSkillCooltime(int nsrl, int nSkillID, float coolTime)
	{
		if(_attribute._isPlayer)
		{
			_unitControllerManager.AddSkillCoolTime(_attribute._group, coolTime);
		}

		CSVData skillEffect = ClassSingleton<CSVDataManager>.Instance.GetData("skill_client");
		string effectName = skillEffect.GetStringValue (nSkillID, "BUFF_EFFECT_ATTACK_TARGETUNIT_SPECIAL_EFFECT");
		float duration = skillEffect.GetIntValue (nSkillID, "BUFF_EFFECT_ATTACK_TARGETUNIT_SPECIAL_EFFECT_TIME") / 1000f;
		_unitControllerManager._skillEffectManager.PlayEffect(effectName, transform.position, 1.0f, duration);

	}

	public override void SetAttack(Vector3 myPosition, Vector3 targetPosition, int eAttackType, BaseController targetController, int srl, Constant.UNIT_COMBAT_MESSAGE attackType)
	{
		// The unit snaps to myPosition, and it turns only when the direction is non-zero, since a
		// zero vector has no facing.
		Vector3 direction = targetPosition - myPosition;
		_direction = direction.normalized;
		transform.position = myPosition;
		if(_direction != Vector3.zero)
		transform.forward = _direction;
		_targetPosition = targetPosition;

		// Runs only for the player group that is currently selected. Both marker pools are cleared
		// first. A new marker is placed only when the target's _srl differs from the previous
		// target's, or when there was no previous target.
		if( _unitControllerManager.battleStageManager != null &&
		    _attribute._isPlayer == true &&
		    _unitControllerManager.battleStageManager._selectPlayerGroup == _attribute._group)
		{
			dfPoolManager.Pool["TargetHeroSelected"].Clear();
			dfPoolManager.Pool["TargetSoldierSelected"].Clear();

			if( _targetController != null)
			{
				if( targetController != null && _targetController.attribute._srl != targetController.attribute._srl)
				{	// 이전 타겟이 사망해서 다른 유닛을 타겟팅 하였다.
					if(targetController.attribute._isHero)
						_unitControllerManager._skillEffectManager.PlaySelectedEffect("TargetHeroSelected", targetController.transform, true, targetController.attribute._unitSize);
					else
						_unitControllerManager._skillEffectManager.PlaySelectedEffect("TargetSoldierSelected", targetController.transform, true, targetController.attribute._unitSize);
				}
			}
			else if( targetController != null)
			{	// 타겟이 없어서 새로운 타겟팅을 한다.
				if(targetController.attribute._isHero)
					_unitControllerManager._skillEffectManager.PlaySelectedEffect("TargetHeroSelected", targetController.transform, true, targetController.attribute._unitSize);		
				else
					_unitControllerManager._skillEffectManager.PlaySelectedEffect("TargetSoldierSelected", targetController.transform, true, targetController.attribute._unitSize);		
			}
		}

		// Stored only after the comparison above, which needs the previous target.
		_targetController = targetController;

		// SetUnitState allows Attack to re-enter itself, so every call restarts the attack clip
		// and starts a fresh AttackProcess.
		SetUnitState(UnitState.Attack);

		StartCoroutine( AttackProcess(attackType) );
	}

	/// <summary>
	/// Buff 4510 is added for the stun and removed by StopStun after count seconds.
	/// </summary>
	public void SetStun(float count)
	{
		_flowTime = 0;

		AddBuff(4510);

		SetUnitState(UnitState.Stun);
		StartCoroutine( StopStun(count) );
	}

	IEnumerator StopStun(float time)
	{
		yield return new WaitForSeconds(time);
		RemoveBuff(4510);
		// Requests Idle unconditionally, but SetUnitState ignores the request if the unit has
		// meanwhile reached Die, SkillDamage or Victory.
		SetUnitState(UnitState.Idle);
	}

	public void SetSkillDamage(Vector3 direction)
	{
		SetUnitState(UnitState.SkillDamage);
	}

	public void SetVictory()
	{
		SetUnitState(UnitState.Victory);
	}

	/// <summary>
	/// The unit turns to face opposite its starting forward, and the object is destroyed 2 s later
	/// while FallBackUpdate walks it away.
	/// </summary>
	public void SetFallBack()
	{
		_flowTime = 0;
		transform.forward = -_attribute._startForward;
		SetUnitState(UnitState.FallBack);
		Destroy(gameObject, 2);
	}

	/// <summary>
	/// Skill kills (ID &gt;= 1000, the same split SetHeal uses) enter SkillDamage with a random
	/// speed of 7 to 13 and a direction away from the attacker, so SkillDamageUpdate can slide the
	/// body. Other kills enter Die. Once either state is set, SetUnitState refuses any later
	/// change.
	/// </summary>
	public override void SetDie(int skillID, Vector3 attackPosition)
	{
		_attribute._hp = 0;
		if(skillID >= 1000)
		{
			Vector3 direction = transform.position - attackPosition;
			direction.y = 0;
			direction.Normalize();
			_direction = direction;

			_startVector = transform.position;
			_flowTime = 0;
			_attribute._runSpeed = UnityEngine.Random.Range(7f,13f);

			SetUnitState(UnitState.SkillDamage);
		}
		else
			SetUnitState(UnitState.Die);
		
		RemoveBuffs();
		RemoveHealthBar();

		if(_attribute._isHero)
		{
			StartCoroutine( UnitHeroDestroyed() );
		}
		else
		{
			StartCoroutine( UnitDestroyed() );
		}
	}

	/// <summary>
	/// 2.8 s after death a Summon effect appears, and the object is destroyed 0.2 s after that, 3 s
	/// in total.
	/// </summary>
	protected override IEnumerator UnitHeroDestroyed()
	{
		yield return new WaitForSeconds(2.8f);
		_unitControllerManager._skillEffectManager.PlayEffect("Summon", transform.position, attribute._unitSize, 2f);
		yield return new WaitForSeconds(0.2f);

		Destroy(gameObject);
	}

	protected override IEnumerator UnitDestroyed()
	{
		yield return new WaitForSeconds(3f);
		// Assigned directly because SetUnitState refuses to leave Die. The unit then sinks at 0.3
		// units per second for 4 s, 1.2 units, before it is destroyed.
		_unitState = BaseController.UnitState.DieDisappear;
		yield return new WaitForSeconds(4f);

		Destroy(gameObject);
	}
		
	/// <summary>
	/// Die, SkillDamage and Victory are final: once entered, no call here changes the state. Attack
	/// is the only state allowed to re-enter itself, which restarts the attack. The weapon particle
	/// is stopped on every call, even when the change is refused.
	/// </summary>
	protected override void SetUnitState(UnitState unitState)
	{
		if (gameObject == null)
			return;

		if(_skillEffectInstance != null)
		{
			_skillEffectInstance.GetComponent<ParticleSystem>().Stop();
		}

		if(unitState == UnitState.Attack || _unitState != unitState)
		{
			if(	_unitState != UnitState.Die &&
				_unitState != UnitState.SkillDamage &&
				_unitState != UnitState.Victory)
			{
				_preUnitState = _unitState;
				_unitState = unitState;
					
				switch(_unitState)
				{
				case UnitState.Idle:
					break;
				case UnitState.Run:
					if(_horseAnimation != null)
					{
						// Dust and the looping walk sound apply only to mounted units.
						_unitControllerManager.PlayEffectRandom("Dust01", transform.position, 1, 5);	

						if(_audioSource != null)
						{
							if(MonoSingleton<SoundManager>.UniqueInstance.CheckEffectSoundAble(_walkSoundClip.name)) 
							{
								_audioSource.Stop();
								_audioSource.loop = false;
								_audioSource.clip = _walkSoundClip;
								_audioSource.loop = true;
								_audioSource.Play();
							}
						}
					}
					break;
				case UnitState.Attack:
					// With an override active, only the list's length is read: an empty list uses
					// the default clip, and otherwise the two attack names alternate.
					if (_attackAnimForSkill.nSkillID > 0) {
						
						if (_attackAnimForSkill.strArrAttack.Length == 0)
							_attackRandomAnimationName = _animationAttack;
						else {
							if (_attackRandomAnimationName == "Attack01")
								_attackRandomAnimationName = "Attack02";
							else
								_attackRandomAnimationName = "Attack01";
						}
					}
					
					// The attribute clip plays on the shared source. If _attackSoundClip also
					// passes its checks, it stops that source and plays on _mySoundSource instead.
					if(_attribute._attackAudioClip != null)
					{
						if(_audioSource != null)
						{
							if(MonoSingleton<SoundManager>.UniqueInstance.CheckEffectSoundAble(_attribute._attackAudioClip.name)) 
							{
								_audioSource.Stop ();
								_audioSource.loop = false;
								_audioSource.clip = _attribute._attackAudioClip;
								_audioSource.loop = false;	
								_audioSource.Play();
							}
						}
					}

					if( _attackSoundClip != null && _mySoundSource != null && MonoSingleton<SoundManager>.UniqueInstance.CheckEffectSoundAble(_attackSoundClip.name))
					{
						if(_audioSource != null) 
						{
							_audioSource.Stop ();
							_audioSource.loop = false;
						}
						_mySoundSource.clip = _attackSoundClip;
						_mySoundSource.loop = false;
						_mySoundSource.Play();
					}
					break;
				// Damage, SkillDamage and Knockback share the hit sound.
				case UnitState.Damage:
				case UnitState.SkillDamage:
				case UnitState.Knockback:
					if( _hitSoundClip != null && _mySoundSource != null && MonoSingleton<SoundManager>.UniqueInstance.CheckEffectSoundAble(_hitSoundClip.name))
					{
						if(_audioSource != null) 
						{
							_audioSource.Stop ();
							_audioSource.loop = false;
						}
						_mySoundSource.clip = _hitSoundClip;
						_mySoundSource.loop = false;
						_mySoundSource.Play();
					}
					break;
				case UnitState.Die:
					if( _deadSoundClip != null && _mySoundSource != null && MonoSingleton<SoundManager>.UniqueInstance.CheckEffectSoundAble(_deadSoundClip.name))
					{
						if(_audioSource != null) 
						{
							_audioSource.Stop ();
							_audioSource.loop = false;
						}
						_mySoundSource.clip = _deadSoundClip;
						_mySoundSource.loop = false;
						_mySoundSource.Play();
					}
					break;
				case UnitState.Victory:
					break;
				case UnitState.SkillStart:

					if( attribute._skillInfo != null)
					{
						if( _mySoundSource != null && _skillSoundClip != null && MonoSingleton<SoundManager>.UniqueInstance.CheckEffectSoundAble(_skillSoundClip.name))
						{
							if(_audioSource != null) 
							{
								_audioSource.Stop ();
								_audioSource.loop = false;
							}
							_mySoundSource.clip = _skillSoundClip;
							_mySoundSource.loop = false;
							_mySoundSource.Play();
						}
				
						// Skills 1300 to 1310 get a particle attached to the right-weapon bone. It
						// is created once, then replayed on later casts, and stopped again on the
						// next SetUnitState call.
						if(attribute._skillInfo._id >= 1300 && attribute._skillInfo._id <=1310)
						{
							if(_skillEffectInstance == null)
							{
								if(_skillEffect != null)
								{
									_skillEffectInstance = GameObject.Instantiate(_skillEffect) as GameObject;
									_skillEffectInstance.transform.parent = transform.FindChild("Biped/Pelvis/Spine/Spine1/R_Clavicle/R_UpperArm/R_Forearm/R_Hand/R_Weapon");

									_skillEffectInstance.transform.localPosition = Vector3.zero;
									_skillEffectInstance.transform.localRotation = Quaternion.identity;
									_skillEffectInstance.GetComponent<ParticleSystem>().Play();
								}
							}
							else
							{
								_skillEffectInstance.GetComponent<ParticleSystem>().Play();
							}
						}
					
						if(attribute._skillInfo._effect != string.Empty)
						{
							_unitControllerManager._skillEffectManager.PlayEffect(attribute._skillInfo._effect, GetHeatingTransformPosition(), transform.forward, 3f);
						}
					}
					break;
				case UnitState.FallBack:
					break;
				case UnitState.SkillIdle:
					break;
				case UnitState.DieDisappear:
					break;
				}

				// The handlers run last, so each one reads the new _unitState.
				if(AnimationProcess != null)
					AnimationProcess();
			}
		}
	}

	void Update ()
	{
		// Does nothing until Init has finished.
		if(_isInit)
			UpdateProcess();
	}

	/// <summary>
	/// BUFF_EFFECT_CHANGE_ATTACK_ANIM holds a semicolon list; "Attack01;Attack02" gives two
	/// entries. A newer buff with such a list overwrites an older one. CHANGE_MISSILE_EFFECT
	/// replaces the missile prefab until RemoveBuff restores the original.
	/// </summary>
	public override void AddBuff(int skillID)
	{
		base.AddBuff(skillID);

		//Attack Aniation Chnage
		CSVData skillData = ClassSingleton<CSVDataManager>.Instance.GetData("skill_client");

		string animAttackData = skillData.GetStringValue (skillID, "BUFF_EFFECT_CHANGE_ATTACK_ANIM");

		if (!string.IsNullOrEmpty (animAttackData)) {
			string[] sepAnimAttackData = animAttackData.Split (';');

			// Split always returns at least one element, so any non-empty string passes this
			// check.
			if (sepAnimAttackData.Length > 0) {
				_attackAnimForSkill.nSkillID = skillID;
				_attackAnimForSkill.strArrAttack = sepAnimAttackData;
			}
		}

		// CHANGE_MISSILE_EFFECT
		string missileData = skillData.GetStringValue(skillID, "CHANGE_MISSILE_EFFECT");

		if (!string.IsNullOrEmpty (missileData)) {
				_attribute._normalAttackPrefabs = missileData;
		}
	}

	/// <summary>
	/// Turns the override off only by zeroing nSkillID; the list stays stored, but every check
	/// above also requires nSkillID &gt; 0.
	/// </summary>
	public override void RemoveBuff(int skillID)
	{
		base.RemoveBuff(skillID);

		CSVData skillData = ClassSingleton<CSVDataManager>.Instance.GetData("skill_client");
		string animAttackData = skillData.GetStringValue (skillID, "BUFF_EFFECT_CHANGE_ATTACK_ANIM");

		if (!string.IsNullOrEmpty (animAttackData)) {
			string[] sepAnimAttackData = animAttackData.Split (';');

			if (sepAnimAttackData.Length > 0) {
				_attackAnimForSkill.nSkillID = 0;
			}
		}


		// CHANGE_MISSILE_EFFECT
		string missileData = skillData.GetStringValue(skillID, "CHANGE_MISSILE_EFFECT");

		if (!string.IsNullOrEmpty (missileData)) {
			_attribute._normalAttackPrefabs = _attribute._normalAttackPrefabsOrignin;
		}
	}

	/// <summary>
	/// Maps the current state to a face clip. The default attack stops every clip and replays from
	/// the start. Damage does not interrupt a playing skill clip or the casting pose. Stun stops
	/// every clip on the part.
	/// </summary>
	void FaceAnimation()
	{
		if(_faceAnimation == null)
			return;

		switch(_unitState)
		{
		case UnitState.Idle:
			_faceAnimation.CrossFade(_animationIdle);
			break;
		case UnitState.Run:
		case UnitState.FallBack:
			_faceAnimation.CrossFade(_animationRun);
			break;
		case UnitState.Attack:
			if (_attackAnimForSkill.nSkillID > 0
				&& !string.IsNullOrEmpty (_attackRandomAnimationName)) {
					_faceAnimation.Play (_attackRandomAnimationName);
            } else {
				_faceAnimation.Stop ();
    			_faceAnimation.Play(_attackAnimationName, PlayMode.StopAll);
			}
			break;
		case UnitState.Damage:
			if(_attribute._skillInfo != null)
			{
				if(string.IsNullOrEmpty(_attribute._skillInfo._skillAnimation) == false
				   && _faceAnimation.IsPlaying (_attribute._skillInfo._skillAnimation))
					break;
			}
			if (_faceAnimation.IsPlaying(_animationSkillIdle))
				break;
			_faceAnimation.CrossFade (_animationDamage);
			break;
		case UnitState.Die:
			_faceAnimation.CrossFade(_animationDie);
			break;
		case UnitState.Victory:
			_faceAnimation.CrossFade(_animationVictory);
			break;
		case UnitState.SkillDamage:
			_faceAnimation.CrossFade(_animationSkillDamage);
			break;
		case UnitState.SkillStart:
			if(string.IsNullOrEmpty(_attribute._skillInfo._skillAnimation) == false)
			{
				_faceAnimation.CrossFade(_attribute._skillInfo._skillAnimation);
			}
			break;
		case UnitState.Knockback:
			_faceAnimation.Play(_animationDamage);
			break;
		case UnitState.SkillIdle:
			_faceAnimation.CrossFade(_animationSkillIdle);
			break;
		case UnitState.Stun:
			_faceAnimation.Stop();
			break;
		}
	}

	/// <summary>
	/// Same mapping as FaceAnimation, for the horse part.
	/// </summary>
	void HorseAnimation()
	{
		if(_horseAnimation == null)
			return;

		switch(_unitState)
		{
		case UnitState.Idle:
			_horseAnimation.CrossFade(_animationIdle);
			break;
		case UnitState.Run:
		case UnitState.FallBack:
			_horseAnimation.CrossFade(_animationRun);
			break;
		case UnitState.Attack:
			if (_attackAnimForSkill.nSkillID > 0
				&& !string.IsNullOrEmpty (_attackRandomAnimationName)) {
					_horseAnimation.Play (_attackRandomAnimationName);
			} else {
				_horseAnimation.Stop ();
				_horseAnimation.Play (_attackAnimationName);
			}
			break;
		case UnitState.Damage:
			if(_attribute._skillInfo != null)
			{
				if(string.IsNullOrEmpty(_attribute._skillInfo._skillAnimation) == false
				   && _horseAnimation.IsPlaying (_attribute._skillInfo._skillAnimation))
					break;
			}
			if (_horseAnimation.IsPlaying(_animationSkillIdle))
				break;

			_horseAnimation.CrossFade(_animationDamage);
			break;
		case UnitState.Die:
			_horseAnimation.CrossFade(_animationDie);
			break;
		case UnitState.Victory:
			_horseAnimation.CrossFade(_animationVictory);
			break;
		case UnitState.SkillDamage:
			_horseAnimation.CrossFade(_animationSkillDamage);
			break;
		case UnitState.SkillStart:
			if(string.IsNullOrEmpty(_attribute._skillInfo._skillAnimation) == false)
			{
				_horseAnimation.CrossFade(_attribute._skillInfo._skillAnimation);
			}
			break;
		case UnitState.Knockback:
			_horseAnimation.Play(_animationDamage);
			break;
		case UnitState.SkillIdle:
			_horseAnimation.CrossFade(_animationSkillIdle);
			break;
		case UnitState.Stun:
			_horseAnimation.Stop();
			break;
		}
	}

	/// <summary>
	/// Same mapping for the body. The update routines poll the body's clips, so this part decides
	/// when states end.
	/// </summary>
	void BodyAnimation()
	{
		if(_bodyAnimation == null)
			return;

		switch(_unitState)
		{
		case UnitState.Idle:
			_bodyAnimation.CrossFade(_animationIdle);
			break;
		case UnitState.Run:
		case UnitState.FallBack:
			_bodyAnimation.CrossFade(_animationRun);
			break;
		case UnitState.Attack:
			if (_attackAnimForSkill.nSkillID > 0
				&& !string.IsNullOrEmpty (_attackRandomAnimationName)) {
					_bodyAnimation.Play (_attackRandomAnimationName);
			} else {
				_bodyAnimation.Stop ();
				_bodyAnimation.Play (_attackAnimationName);
			}
			break;
		case UnitState.Damage:
			if(_attribute._skillInfo != null)
			{
				if(string.IsNullOrEmpty(_attribute._skillInfo._skillAnimation) == false
				   && _bodyAnimation.IsPlaying(_attribute._skillInfo._skillAnimation))
					break;
			}
			if (_bodyAnimation.IsPlaying(_animationSkillIdle))
				break;
			_bodyAnimation.CrossFade(_animationDamage);
			break;
		case UnitState.Die:
			_bodyAnimation.CrossFade(_animationDie);
			break;
		case UnitState.Victory:
				_bodyAnimation.CrossFade(_animationVictory);
			break;
		case UnitState.SkillDamage:
			_bodyAnimation.CrossFade(_animationSkillDamage);
			break;
		case UnitState.SkillStart:
			if(string.IsNullOrEmpty(_attribute._skillInfo._skillAnimation) == false)
			{
				_bodyAnimation.CrossFade(_attribute._skillInfo._skillAnimation);
			}
			break;
		case UnitState.Knockback:
			_bodyAnimation.Play(_animationDamage);
			break;
		case UnitState.SkillIdle:
			_bodyAnimation.CrossFade(_animationSkillIdle);
			break;
		case UnitState.Stun:
			_bodyAnimation.Stop();
			break;
		}
	}

	/// <summary>
	/// States without a routine here wait for an outside call or a coroutine: Stun waits for
	/// StopStun, and Die waits for the destroy coroutines.
	/// </summary>
	void UpdateProcess()
	{
		switch(_unitState)
		{
		case UnitState.Idle:
			break;
		case UnitState.FallBack:
			FallBackUpdate();
			break;
		case UnitState.Run:
			RunUpdate();
			break;
		case UnitState.Attack:
			if(AttackUpdate != null)
				AttackUpdate();
			break;
		case UnitState.Damage:
			DamageUpdate();
			break;
		case UnitState.Die:
			break;
		case UnitState.Victory:
			break;
		case UnitState.SkillDamage:
			SkillDamageUpdate();
			break;
		case UnitState.SkillStart:
			SkillStartUpdate();
			break;
		case UnitState.Knockback:
			KnockbackUpdate();
			break;
		case UnitState.SkillIdle:
			break;
		case UnitState.DieDisappear:
			DieDisappearUpdate();
			break;
		case UnitState.Stun:
			break;
		}
	}

	/// <summary>
	/// The knockback move is done by iTween; this state ends only through another SetUnitState
	/// call.
	/// </summary>
	void KnockbackUpdate()
	{
	}

	/// <summary>
	/// Returns to Idle once the body stops playing the skill clip. A unit without a body part stays
	/// in SkillStart until another call changes its state.
	/// </summary>
	void SkillStartUpdate()
	{
		if(_bodyAnimation == null)
			return;

		if(_bodyAnimation.IsPlaying(_attribute._skillInfo._skillAnimation) == false)
		{
			SetUnitState(UnitState.Idle);
		}
	}

	void RunUpdate()
	{
		_flowTime += Time.deltaTime;
		if(_distance != 0)
		{
			// per is the fraction of the path covered. With distance 10, speed 4 and multiplier 1,
			// per is 0.6 after 1.5 s and passes 1 just after 2.5 s, when the unit snaps to the end
			// point and goes Idle.
			float per = _flowTime * _attribute._runSpeed * _attribute._runAddSpeed / _distance;
			if(per <= 1f)
			{
				transform.position = Vector3.Lerp(_startVector, _endVector, per); 
			}
			else
			{
				transform.position = _endVector;
				SetUnitState(UnitState.Idle);
			}
		}
	}
	
	/// <summary>
	/// Slides along _direction at run speed while the skill damage clip plays on the body. After
	/// the clip ends, the unit stays where it stopped, still in SkillDamage.
	/// </summary>
	void SkillDamageUpdate()
	{
		_flowTime += Time.deltaTime;
		if(_bodyAnimation.IsPlaying(_animationSkillDamage))
		{
			transform.position += _direction * _attribute._runSpeed * Time.deltaTime;
		}
	}

	void DieDisappearUpdate()
	{
		// Sinks the corpse at 0.3 units per second.
		transform.position += Vector3.down * Time.deltaTime * 0.3f;
	}

	void NormalAttackUpdate()
	{
		if(_bodyAnimation == null)
			return;

		// Ends the attack when the default clip stops. While an override is active, the unit stays
		// in Attack until the next command, because the clip playing is not _attackAnimationName.
		if(_bodyAnimation.IsPlaying(_attackAnimationName) == false && _attackAnimForSkill.nSkillID == 0)
		{
			SetUnitState(UnitState.Idle);
		}
	}

	void DamageUpdate()
	{
		if(_bodyAnimation == null)
			return;

		// Returns to Idle once the body's damage clip has finished.
		if(_bodyAnimation.IsPlaying(_animationDamage) == false)
		{
			SetUnitState(UnitState.Idle);
		}
	}

	void FallBackUpdate()
	{
		_flowTime += Time.deltaTime;
		// Moves along the reversed facing set by SetFallBack. From 1.9 s until the 2 s destroy,
		// the Summon effect is played on every frame.
		transform.position += transform.forward * _attribute._runSpeed * Time.deltaTime;

		if(_flowTime >= 1.9f)
		{
			_unitControllerManager._skillEffectManager.PlayEffect("Summon", transform.position, attribute._unitSize, 2f);
		}
	}

	/// <summary>
	/// Signature for the per-frame attack routine held in AttackUpdate.
	/// </summary>
	private delegate void AttackUpdateFun();
}
