/*
 * Holds per-skill and per-unit battle data. Constructing a SkillInfo reads one skill's row from
 * the "skill" and "skill_client" CSV tables and registers that row's effects with the given
 * SkillEffectManager, so the pools exist before the skill is played. UnitAttribute is a
 * serializable set of unit stats, attack settings and up to four SkillInfo slots. Its == operator
 * identifies a unit by serial, side and hero flag.
 */
using System;
using LitJson;
using UnityEngine;

public class SkillInfo 
{
	public int _id;
	public int _skillCoolTime;
	public int _targetUnitType;
	public int _moveMethod;
	public float _moveSpeed;
	public byte _cameraEffect;
	public string _effect = string.Empty;
	public string _missile = string.Empty;
	public string _zoneEffect = string.Empty;
	public string _skillAnimation = string.Empty;
	
	/// <summary>
	/// Reads the row for id and registers each non-empty effect column. The zone effect is
	/// registered before the missile effect, because SkillMissileAdd gives the missile that zone
	/// name as its destination effect. Damage and weapon-buff effects are recorded under this id,
	/// but only the first registration of an id is kept.
	/// </summary>
	public SkillInfo (int id, SkillEffectManager skillEffectManager) {
		CSVData skillinfoClientCSV = ClassSingleton<CSVDataManager>.Instance.GetData("skill_client");
		CSVData skillinfoCSV = ClassSingleton<CSVDataManager>.Instance.GetData("skill");
		
		_id = id;
		_skillCoolTime = skillinfoCSV.GetIntValue(_id, "COOL_TIME");
		
		_targetUnitType = skillinfoClientCSV.GetIntValue(id, "TargetUnitType");
		
		_effect = skillinfoClientCSV.GetStringValue(id, "Effect_from");
		if (_effect != string.Empty)	{
			skillEffectManager.SkillAdd(_effect, skillinfoClientCSV.GetStringValue(id, "Sound_from"));
		}		

		string damageEffect = skillinfoClientCSV.GetStringValue(id, "Effect_targetUnit");		
		if (damageEffect != string.Empty) {
			skillEffectManager.SkillDamageAdd(_id, damageEffect, skillinfoClientCSV.GetStringValue(id, "Sound_targetUnit"));
		}			
		
		string damageEffectForBuff = skillinfoClientCSV.GetStringValue(id, "BUFF_EFFECT_ATTACK_TARGETUNIT");		
		if (damageEffectForBuff != string.Empty) {
			skillEffectManager.SkillDamageAddForBuff(_id, damageEffectForBuff, skillinfoClientCSV.GetStringValue(id, "BUFF_SOUND_ATTACK_TARGETUNIT"));			
		}

		_zoneEffect = skillinfoClientCSV.GetStringValue(id, "Effect_zone");
		if (_zoneEffect != string.Empty)	{
			skillEffectManager.SkillAdd(_zoneEffect, skillinfoClientCSV.GetStringValue(id, "Sound_zone"));
		}				
		
		_missile = skillinfoClientCSV.GetStringValue(id, "Effect_missile");
		if (_missile != string.Empty)	{
			skillEffectManager.SkillMissileAdd(_missile, skillinfoClientCSV.GetStringValue(id, "Sound_missile"), _zoneEffect);
		}

		// Skill ids 4600–4699 also get the shared "Dispell" pool; registering it again does
		// nothing if it already exists.
		if (id >= 4600 && id <= 4699) {
			
			skillEffectManager.SkillAdd("Dispell", string.Empty);
		}
		
		string buffEffect = skillinfoClientCSV.GetStringValue(id, "BUFF_EFFECT_WEAPON");
		if (buffEffect != string.Empty) {
			skillEffectManager.BuffEffectWeaponAdd(_id, buffEffect);
			
		}
		
		_skillAnimation = skillinfoClientCSV.GetStringValue(id, "Animation");

		// The speed is read as an int column, so any fraction in the table is lost before it is
		// stored in the float.
		_moveSpeed = skillinfoClientCSV.GetIntValue(id, "MISSILE_MOVE_SPEED");
		// The cast keeps only the low 8 bits; for example, 300 becomes 44.
		_cameraEffect = (byte)skillinfoClientCSV.GetIntValue(id, "CAMERA_EFFECT");
		
		_moveMethod = skillinfoClientCSV.GetIntValue(id, "Missile_Path");
	}
}

[Serializable]
public class UnitAttribute 
{
	public int _unitDataID;
	public int _srl;	
	public bool _isPlayer;
	public int _netGroup;
	public int _group;
	public bool _isHero;
	public int _portratiNumber;
	public Vector3 _startForward;

	public int _level;
	public float _maxHp;
	public float _hp;
	public float _runSpeed;
	public float _runSpeedKnockback = 10.0f;
	public float _runAddSpeed = 1.0f;
	public float _unitSize = 1.0f;	
	public SkillInfo _skillInfo;
	public SkillInfo _skillInfoMain;
	public SkillInfo _skillInfoOnSpawn;
	public SkillInfo _skillInfoOnDie;
	public float _attackSpeed;

	public int _attackType;
	public int _attackPath;
	public string _normalAttackStartEffect = string.Empty;
	public string _normalAttackStartSound = string.Empty;
	public string _normalAttackPrefabs = string.Empty;
	public string _normalAttackPrefabsOrignin = string.Empty;
	public string _normalAttackTargetEffect = string.Empty;
	public string _normalAttackTargetSound = string.Empty;
	public AudioClip _attackAudioClip;

	public Transform _attackTarget;
	public Transform _heatingTarget;
	public byte _attackCameraEffect;
	public float _attackFrame;
	public float _skillFrame;
	public bool _uiHpInclude = true;
	public UnitAttribute()
	{
		
	}
	/// <summary>
	/// Both GetHashCode and Equals keep reference identity, so two separate objects that == reports
	/// as equal still count as different keys in a dictionary or set.
	/// </summary>
	public override int GetHashCode ()
	{
		return base.GetHashCode ();
	}
	public override bool Equals (object obj)
	{
		return base.Equals (obj);
	}
	
	/// <summary>
	/// Compares serial, side and hero flag; null matches only null.
	/// </summary>
	public static bool operator == ( UnitAttribute v1, UnitAttribute v2) {
		// ReferenceEquals is used here because writing v1 == null inside this operator would call
		// the operator again.
		if (ReferenceEquals(v1, v2)) return true;
		if (ReferenceEquals(v1, null) || ReferenceEquals(v2, null)) return false;
		return v1._srl == v2._srl && (v1)._isPlayer == v2._isPlayer && (v1)._isHero == v2._isHero;
	}
	
	/// <summary>
	/// Defined as the exact negation of ==, so the null handling and field comparison stay the
	/// same.
	/// </summary>
	public static bool operator !=( UnitAttribute v1, UnitAttribute v2) {
		return !(v1 == v2);
	}
}
