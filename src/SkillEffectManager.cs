/*
 * Builds pooled visual effects for a battle and spawns them on request. During construction, Init
 * registers fixed effect pools and the buff and range effects listed in the "skill_client" CSV
 * table; SkillInfo objects later register further pools per skill through the Add methods. Each
 * Add method loads a prefab from "Prefabs/Effect/Battle", makes sure it carries the behaviour
 * component that the matching Play method will look up, and creates a dfPoolManager pool with an
 * instance cap and Recycle on overflow. The Play methods fetch a pool by name, spawn an instance
 * and hand it its timing, scale or target. The three id dictionaries map a skill id to a pool
 * name.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class SkillEffectManager {
	/// <summary>
	/// Skill id to pool name for hit effects; filled by SkillDamageAdd and read by
	/// PlayTargetEffect.
	/// </summary>
	Dictionary<int, string> _damageEffect;
	/// <summary>
	/// Skill id to pool name for buff-attack hit effects; filled by SkillDamageAddForBuff and read
	/// by PlayTargetEffectForBuff.
	/// </summary>
	Dictionary<int, string> _damageEffectForBuff;
	/// <summary>
	/// Skill id to buff pool name, loaded from the BUFF_EFFECT column in Init and read by
	/// PlayEffect(Transform, int, float).
	/// </summary>
	Dictionary<int, string> _buffEffect;
	/// <summary>
	/// Skill id to weapon buff pool name, filled by BuffEffectWeaponAdd and read by
	/// PlayEffectWeapon.
	/// </summary>
	Dictionary<int, string> _buffEffectWeapon;
	public UnitControllerManager _unitControllerManager;
	public ReplayUnitControllerManager _replayControllerManager;
	/// <summary>
	/// Finished particles found here are despawned by Update, at most one per call.
	/// </summary>
	private List<ParticleSystem> _listUpdatedParticle = new List<ParticleSystem>();
	
	/// <summary>
	/// Live-battle constructor: takes the battle type from UserManager, and leaves
	/// _replayControllerManager null.
	/// </summary>
	public SkillEffectManager(UnitControllerManager trans) {
		_unitControllerManager = trans;

		Init(UserManager.UniqueInstance.BattleType);
	}
	
	/// <summary>
	/// Replay constructor: the battle type is passed in rather than read from UserManager, and
	/// _unitControllerManager stays null.
	/// </summary>
	public SkillEffectManager(ReplayUnitControllerManager trans, Constant.BATTLE_TYPE battleType) {
		_replayControllerManager = trans;

		Init(battleType);
	}

	/// <summary>
	/// Creates the dictionaries before any Add call, because BuffEffectAdd writes to _buffEffect.
	/// Every pool is registered under its effect name, so the name given here must match the name
	/// later passed to a Play method.
	/// </summary>
	void Init(Constant.BATTLE_TYPE battleType)
	{
		_damageEffect = new Dictionary<int, string>();
		_damageEffectForBuff = new Dictionary<int, string>();
		_buffEffect = new Dictionary<int, string>();
		_buffEffectWeapon = new Dictionary<int, string>();		
		
		EffectUnitSelected("TargetHeroSelected", 70);
		EffectUnitSelected("TargetSoldierSelected", 70);
		EffectUnitSelected("SoldierSelected", 70);
		EffectUnitSelected("HeroSelected", 70);	
		
		EffectAdd("Consume", 2);
		EffectAdd("Cast", 30);
		EffectAdd("Summon", 80);
		EffectAdd("Miss", 80);
		EffectAdd("Guide_Circle01", 30);

		// The Wreck_01 pool exists only in siege battles, so in other battle types that name finds
		// no pool and the Play methods spawn nothing.
		if (battleType == Constant.BATTLE_TYPE.BT_SIEGE) {
			EffectAdd("Wreck_01", 50);
		}
		
		EffectAdd("DashLineEffect", 1);
		EffectAdd("ClickEffect", 1);
		EffectAdd("Clock", 1);
		
		CSVData skillinfoClientCSV = ClassSingleton<CSVDataManager>.Instance.GetData("skill_client");
		List<CSVIDColumnRetuner> buffEfects = skillinfoClientCSV.GetIDColumnValues("BUFF_EFFECT");
		if (buffEfects != null) {
			for (int i = 0; i < buffEfects.Count; i++) {
				// Rows with an empty BUFF_EFFECT cell are skipped, so those skill ids get no buff
				// effect.
				if (!string.IsNullOrEmpty (buffEfects [i].strColumn)) {
					BuffEffectAdd (buffEfects [i].nKey, buffEfects [i].strColumn);
				}
			}
		} else {
			Debug.Log("buffEfects is null");
		}


		// Range effects are pooled by name only, with no sound and no id mapping, and SkillAdd
		// caps each at 55 instances.
		List<CSVIDColumnRetuner> skillEnemyRange = skillinfoClientCSV.GetIDColumnValues("RANGE_ENEMY");
		for (int i = 0;  i < skillEnemyRange.Count; i ++) {
			if (!string.IsNullOrEmpty(skillEnemyRange[i].strColumn)) {
				SkillAdd(skillEnemyRange[i].strColumn, string.Empty);
			}
		}
		
		List<CSVIDColumnRetuner> skillUserRange = skillinfoClientCSV.GetIDColumnValues("RANGE_USER");
		for (int i = 0;  i < skillUserRange.Count; i ++) {
			if (!string.IsNullOrEmpty(skillUserRange[i].strColumn)) {
				SkillAdd(skillUserRange[i].strColumn, string.Empty);
			}
		}
	}
	
	/// <summary>
	/// Same pattern as EffectAdd, but the prefab gets a UnitSelectedCircle, which
	/// PlaySelectedEffect reads, and SetProperty(effectName) is called on the prefab before
	/// pooling. If a pool with this name already exists, nothing is changed, including its cap.
	/// </summary>
	void EffectUnitSelected(string effectName, int count) {
		if (dfPoolManager.Pool[effectName] == null) {
			GameObject effectPrefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Battle", effectName);
			UnitSelectedCircle boom = effectPrefab.GetComponent<UnitSelectedCircle>();
			if (boom == null) {
				boom = effectPrefab.AddComponent<UnitSelectedCircle>();
			}
			boom.SetProperty(effectName);
			dfPoolManager.Pool.AddPool(effectName, effectPrefab);
			dfPoolManager.Pool[effectName].MaxInstances = count; // maximum of instances
			dfPoolManager.Pool[effectName].LimitReached = dfPoolManager.LimitReachedAction.Recycle;
			
		}
	}
	
	/// <summary>
	/// Registers a BoomEffect pool with the given cap. The component is added to the prefab before
	/// AddPool so that spawned instances already have it, because PlayEffect calls
	/// GetComponent&lt;BoomEffect&gt;() on them without a null check.
	/// </summary>
	public void EffectAdd(string effectName, int count) {
		if (dfPoolManager.Pool[effectName] == null) {
			var effectPrefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Battle", effectName);
			BoomEffect boom = effectPrefab.GetComponent<BoomEffect>();
			if (boom == null) {
				boom = effectPrefab.AddComponent<BoomEffect>();
			}
			dfPoolManager.Pool.AddPool(effectName, effectPrefab);
			dfPoolManager.Pool[effectName].MaxInstances = count; // maximum of instances
			dfPoolManager.Pool[effectName].LimitReached = dfPoolManager.LimitReachedAction.Recycle;
		}
	}
	
	/// <summary>
	/// Registers a pool whose prefab carries a DashLineEffect, which PlayLineEffect reads.
	/// </summary>
	public void EffectLineAdd(string effectName, int count) {
		if (dfPoolManager.Pool[effectName] == null) {
			var effectPrefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Battle", effectName);
			DashLineEffect boom = effectPrefab.GetComponent<DashLineEffect>();
			if (boom == null) {
				boom = effectPrefab.AddComponent<DashLineEffect>();
			}
			dfPoolManager.Pool.AddPool(effectName, effectPrefab);
			dfPoolManager.Pool[effectName].MaxInstances = count; // maximum of instances
			dfPoolManager.Pool[effectName].LimitReached = dfPoolManager.LimitReachedAction.Recycle;
		}
	}

	/// <summary>
	/// Spawns the "Cast" effect at a position and stretches its child particle systems to fit
	/// effectTime. For example, effectTime 2 gives Cast_03 a lifetime of 2.5 and Cast_01 a lifetime
	/// of 3, delays Light_02 and Cast_02 by 2, and passes 3 to SetStart. The prefab must have the
	/// four named children or FindChild returns null. Returns null if the Cast pool was never
	/// registered.
	/// </summary>
	public BoomEffect SkillReadyEffect (float effectTime, Vector3 position)
	{
		dfPoolManager.ObjectPool effect = dfPoolManager.Pool["Cast"];
		if (effect != null) {
			GameObject go = effect.Spawn(position, Quaternion.identity);

			Transform trans = go.transform;

			ParticleSystem paticle_01 = trans.FindChild("Light_02").GetComponent<ParticleSystem>();
			ParticleSystem paticle_02 = trans.FindChild("Cast_01").GetComponent<ParticleSystem>();
			ParticleSystem paticle_03 = trans.FindChild("Cast_02").GetComponent<ParticleSystem>();
			ParticleSystem paticle_04 = trans.FindChild("Cast_03").GetComponent<ParticleSystem>();

			paticle_04.startLifetime = effectTime + 0.5f;
			paticle_03.startDelay = effectTime;
			paticle_02.startLifetime = effectTime + 1;
			paticle_01.startDelay = effectTime;	

			BoomEffect boomEffect = go.GetComponent<BoomEffect>();
			boomEffect.SetStart("Cast", effectTime + 1, 1);
			
			// Play(true) also starts every child system, so the timings set above take effect.
			go.GetComponent<ParticleSystem>().Play(true);
			
			return boomEffect;
		}
		return null;
	}
	
	/// <summary>
	/// Like EffectAdd(name, count), but it also attaches a sound clip from "Sound/BattleSound" when
	/// soundName is non-empty. The sound is set only when the pool is first created.
	/// </summary>
	public void EffectAdd(string effectName, string soundName, int count) {
		if (dfPoolManager.Pool[effectName] == null) {
			var effectPrefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Battle", effectName);
			BoomEffect boom = effectPrefab.GetComponent<BoomEffect>();
			if (boom == null) {
				boom = effectPrefab.AddComponent<BoomEffect>();
			}
			if (soundName != string.Empty) {
				AudioClip diglettSpawn = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("Sound/BattleSound", soundName);
				boom.SetSound(diglettSpawn);
			}
			dfPoolManager.Pool.AddPool(effectName, effectPrefab);
			dfPoolManager.Pool[effectName].MaxInstances = count; // maximum of instances
			dfPoolManager.Pool[effectName].LimitReached = dfPoolManager.LimitReachedAction.Recycle;
		}
	}
	
	/// <summary>
	/// Registers a hit effect with a cap of 50 and records it under the skill id. Pool and id
	/// mapping are handled separately: a name shared by several skills is pooled once, with the
	/// first caller's sound, while each id keeps the first name registered for it.
	/// </summary>
	public void SkillDamageAdd(int id, string effectName, string soundName) {
		if (dfPoolManager.Pool[effectName] == null) {
			var effectPrefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Battle", effectName);
			BoomEffect boom = effectPrefab.GetComponent<BoomEffect>();
			if (boom == null) {
				boom = effectPrefab.AddComponent<BoomEffect>();
			}
			
			if (soundName != string.Empty) {
				AudioClip diglettSpawn = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("Sound/BattleSound", soundName);
				boom.SetSound(diglettSpawn);
			}
			
			dfPoolManager.Pool.AddPool(effectName, effectPrefab);
			dfPoolManager.Pool[effectName].MaxInstances = 50; // maximum of instances
			dfPoolManager.Pool[effectName].LimitReached = dfPoolManager.LimitReachedAction.Recycle;
		}
		
		if (_damageEffect.ContainsKey(id) == false) {
			_damageEffect.Add(id, effectName);
		}
	}
	
	/// <summary>
	/// Same as SkillDamageAdd, but the cap is 100 and the mapping goes into _damageEffectForBuff.
	/// </summary>
	public void SkillDamageAddForBuff(int id, string effectName, string soundName) {
		if (dfPoolManager.Pool[effectName] == null) {
			var effectPrefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Battle", effectName);
			BoomEffect boom = effectPrefab.GetComponent<BoomEffect>();
			if (boom == null) {
				boom = effectPrefab.AddComponent<BoomEffect>();
			}
			
			if (soundName != string.Empty) {
				AudioClip diglettSpawn = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("Sound/BattleSound", soundName);
				boom.SetSound(diglettSpawn);
			}
			
			dfPoolManager.Pool.AddPool(effectName, effectPrefab);
			dfPoolManager.Pool[effectName].MaxInstances = 100; // maximum of instances
			dfPoolManager.Pool[effectName].LimitReached = dfPoolManager.LimitReachedAction.Recycle;
		}
		
		if (_damageEffectForBuff.ContainsKey(id) == false) {
			_damageEffectForBuff.Add(id, effectName);
		}
	}
	
	/// <summary>
	/// Pools a buff effect whose prefab carries a BuffEffect (cap 50) and maps the id to it. For a
	/// repeated id, the first name is kept.
	/// </summary>
	public void BuffEffectAdd(int id, string effectName) {
		if (dfPoolManager.Pool[effectName] == null) {
			var effectPrefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Battle", effectName);			
			BuffEffect buffEffect = effectPrefab.GetComponent<BuffEffect>();
			if (buffEffect == null) {
				buffEffect = effectPrefab.AddComponent<BuffEffect>();
			}			
			dfPoolManager.Pool.AddPool(effectName, effectPrefab);
			dfPoolManager.Pool[effectName].MaxInstances = 50; // maximum of instances
			dfPoolManager.Pool[effectName].LimitReached = dfPoolManager.LimitReachedAction.Recycle;
		}	
		if (_buffEffect.ContainsKey(id) == false) {			
			_buffEffect.Add(id, effectName);
		}
	}
	
	/// <summary>
	/// Same as BuffEffectAdd, but the mapping goes into _buffEffectWeapon.
	/// </summary>
	public void BuffEffectWeaponAdd(int id, string effectName) {
		if (dfPoolManager.Pool[effectName] == null) {
			var effectPrefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Battle", effectName);			
			BuffEffect buffEffect = effectPrefab.GetComponent<BuffEffect>();
			if (buffEffect == null) {
				buffEffect = effectPrefab.AddComponent<BuffEffect>();
			}			
			dfPoolManager.Pool.AddPool(effectName, effectPrefab);
			dfPoolManager.Pool[effectName].MaxInstances = 50; // maximum of instances
			dfPoolManager.Pool[effectName].LimitReached = dfPoolManager.LimitReachedAction.Recycle;
		}		
		if (_buffEffectWeapon.ContainsKey(id) == false) {			
			_buffEffectWeapon.Add(id, effectName);
		}
	}
	
	public void SkillAdd(string skillName, string soundName) {
		// Only an empty string is rejected; Init already filters out empty CSV cells before
		// calling this.
		if (skillName == string.Empty) {
			return;
		}
		if (dfPoolManager.Pool[skillName] == null) {
			var skillPrefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Battle", skillName);
			BoomEffect boom = skillPrefab.GetComponent<BoomEffect>();
			if (boom == null) {
				boom = skillPrefab.AddComponent<BoomEffect>();
			}
			if (soundName != string.Empty) {
				AudioClip diglettSpawn = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("Sound/BattleSound", soundName);
				boom.SetSound(diglettSpawn);
			}
			dfPoolManager.Pool.AddPool(skillName, skillPrefab);
			dfPoolManager.Pool[skillName].MaxInstances = 55; // maximum of instances
			dfPoolManager.Pool[skillName].LimitReached = dfPoolManager.LimitReachedAction.Recycle;
		}
	}
	
	/// <summary>
	/// Same as SkillAdd with no sound; cap 55.
	/// </summary>
	public void EffectAdd(string skillName) {
		if (skillName == string.Empty) {
			return;
		}
		
		if (dfPoolManager.Pool[skillName] == null) {
			var skillPrefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Battle", skillName);
			BoomEffect boom = skillPrefab.GetComponent<BoomEffect>();
			if (boom == null) {
				boom = skillPrefab.AddComponent<BoomEffect>();
			}
			dfPoolManager.Pool.AddPool(skillName, skillPrefab);
			dfPoolManager.Pool[skillName].MaxInstances = 55; // maximum of instances
			dfPoolManager.Pool[skillName].LimitReached = dfPoolManager.LimitReachedAction.Recycle;
		}
	}	

	/// <summary>
	/// Pools a missile effect (cap 50). When destinationEffect is non-empty, the missile prefab is
	/// given that name as its zone effect, so that effect's pool needs to exist too; SkillInfo
	/// registers the zone effect before calling this.
	/// </summary>
	public void SkillMissileAdd(string skillEffectName, string soundName, string destinationEffect) {
		if (dfPoolManager.Pool[skillEffectName] == null) {
			var skillPrefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Battle", skillEffectName);
			MissileEffect missileEffect = skillPrefab.GetComponent<MissileEffect>();
			if (missileEffect == null) {
				missileEffect = skillPrefab.AddComponent<MissileEffect>();
			}
			if (soundName != string.Empty) {
				AudioClip diglettSpawn = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("Sound/BattleSound", soundName);
				missileEffect.SetSound(diglettSpawn);
			}
			if (destinationEffect != string.Empty) {
				missileEffect.SetZoneEffect(destinationEffect);
			}
			dfPoolManager.Pool.AddPool(skillEffectName, skillPrefab);
			dfPoolManager.Pool[skillEffectName].MaxInstances = 50; // maximum of instances
			dfPoolManager.Pool[skillEffectName].LimitReached = dfPoolManager.LimitReachedAction.Recycle;		 		
		}
	}
	
	/// <summary>
	/// Returns true unconditionally, so the guard at the top of every Play method never exits
	/// early.
	/// </summary>
	public bool CheckCanSkillEffect() {
		return true;
	}
	
	/// <summary>
	/// Plays the hit effect mapped to skillID, and does nothing if the id was never registered.
	/// Only "Damage_C" and "Damage_Snip_T" keep the given forward; other effects get Vector3.zero,
	/// which leaves the spawn rotation as identity. Skill ids 4200–4399 and 4500–4599 always use a
	/// duration of 3 instead of fTime. For example, 4350 plays for 3, while 4450 uses fTime.
	/// </summary>
	public void PlayTargetEffect(int skillID, Vector3 target, Vector3 forward, float scale, float fTime) {
		if (CheckCanSkillEffect() == false) {
			return;
		}

		if (_damageEffect.ContainsKey(skillID)) {
			if (_damageEffect[skillID].Equals("Damage_C") || _damageEffect[skillID].Equals("Damage_Snip_T")) {
				if ((skillID >= 4200 && skillID <= 4299) ||
				    (skillID >= 4300 && skillID <= 4399) ||
				    (skillID >= 4500 && skillID <= 4599)) {
					PlayEffect(_damageEffect[skillID], target, forward, scale, 3);
				} else {
					PlayEffect(_damageEffect[skillID], target, forward, scale, fTime);
				}
			} else {
				if ((skillID >= 4200 && skillID <= 4299) ||
				    (skillID >= 4300 && skillID <= 4399) ||
				    (skillID >= 4500 && skillID <= 4599)) {
					PlayEffect(_damageEffect[skillID], target, Vector3.zero, scale, 3);
				} else {
					PlayEffect(_damageEffect[skillID], target, Vector3.zero, scale, fTime);
				}
			}
		}
	}
	
	/// <summary>
	/// Plays the buff-attack hit effect for skillID. The forward argument is ignored, because
	/// Vector3.zero is always passed on.
	/// </summary>
	public void PlayTargetEffectForBuff(int skillID, Vector3 target, Vector3 forward, float scale, float fTime) {
		if (CheckCanSkillEffect() == false) {
			return;
		}
		
		if (_damageEffectForBuff.ContainsKey(skillID)) {
			PlayEffect(_damageEffectForBuff[skillID], target, Vector3.zero, scale, fTime);
		}
	}

	/// <summary>
	/// Spawns one missile at startPosition and passes it this manager, its endpoint and its flight
	/// settings through MissileEffect.SetProperty. The pool must have been built by
	/// SkillMissileAdd, or GetComponent returns null.
	/// </summary>
	public void PlayEffect(Vector3 startPosition, Vector3 endPosition, string effectName, int moveMethod, float speed, Vector3 forward, byte cameraEffect, Constant.UNIT_COMBAT_MESSAGE attackMessage) {
		if (CheckCanSkillEffect() == false) {
			return;
		}
		
		dfPoolManager.ObjectPool effect = dfPoolManager.Pool[effectName];
		if (effect != null) {
			GameObject go = effect.Spawn(startPosition, Quaternion.identity);
			if (go != null) {
				if (forward != Vector3.zero) {
					go.transform.forward = forward;
				}
				MissileEffect me = go.GetComponent<MissileEffect>();
				me.SetProperty(this, startPosition, endPosition, effectName, moveMethod, speed, cameraEffect, attackMessage);
			}
		}		
	}
	
	/// <summary>
	/// Spawns count * 2 identical missiles from the same start position to the same end position;
	/// for example, count 3 gives 6. A count of zero or less spawns none.
	/// </summary>
	public void PlayEffect(Vector3 startPosition, Vector3 endPosition, string effectName, int moveMethod, int count, float speed, Vector3 forward, byte cameraEffect, Constant.UNIT_COMBAT_MESSAGE attackMessage) {
		
		if (CheckCanSkillEffect() == false) {
			return;
		}
				
		dfPoolManager.ObjectPool effect = dfPoolManager.Pool[effectName];
		for ( int i = 0; i < count * 2; i++) {
			if (effect != null) {
				GameObject go = effect.Spawn(startPosition, Quaternion.identity);
				if (go != null) {
					if (forward != Vector3.zero) {
						go.transform.forward = forward;
					}
					MissileEffect me = go.GetComponent<MissileEffect>();
					me.SetProperty(this, startPosition, endPosition, effectName, moveMethod, speed, cameraEffect, attackMessage);
				}
			}
		}
	}
	
	/// <summary>
	/// Spawns a BoomEffect at scale 1 with the given duration and starts its particles. An empty
	/// name or an unregistered pool does nothing.
	/// </summary>
	public void PlayEffect(string name, Vector3 position, Vector3 forward, float time) {
		
		if (CheckCanSkillEffect() == false) {
			return;
		}
		
		if (name != string.Empty) {
			dfPoolManager.ObjectPool effect = dfPoolManager.Pool[name];
			if (effect != null) {
				GameObject go = effect.Spawn(position, Quaternion.identity);
				if (forward != Vector3.zero) {
					go.transform.forward = forward;
				}
				BoomEffect boomEffect = go.GetComponent<BoomEffect>();
				boomEffect.SetStart(name, time, 1);
				go.GetComponent<ParticleSystem>().Play(true);
			}
		}
	}
	
	/// <summary>
	/// Despawns the first stopped particle in the list and returns right after Remove, so the index
	/// loop never runs on a shortened list. Any other finished particles wait for later calls.
	/// </summary>
	public void Update() {
		if (_listUpdatedParticle.Count > 0) {
			for ( int particleCnt = 0; particleCnt < _listUpdatedParticle.Count; particleCnt++) {
				ParticleSystem effectParticle = _listUpdatedParticle[particleCnt];
				if (!effectParticle.isPlaying) {
					_listUpdatedParticle.Remove(effectParticle);
					BoomEffect effectBoom = effectParticle.gameObject.GetComponent<BoomEffect>();
					effectBoom.Despawn();
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Unlike the other BoomEffect overloads, this one does not call Play on the particle system.
	/// Instead it turns the instance off and on again, so its OnDisable/OnEnable handlers run
	/// before SetStart applies time and scale.
	/// </summary>
	public void PlayEffect(string name, Vector3 position, Vector3 forward, float scale, float time) {
		
		if (CheckCanSkillEffect() == false) {
			return;
		}
		
		if (name != string.Empty) {
			dfPoolManager.ObjectPool effect = dfPoolManager.Pool[name];			
			if (effect != null) {				
				GameObject go = effect.Spawn(position, Quaternion.identity);
				if (forward != Vector3.zero) {
					go.transform.forward = forward;
				}
				go.SetActive(false);
				go.SetActive(true);
				BoomEffect boomEffect = go.GetComponent<BoomEffect>();
				boomEffect.SetStart(name, time, scale);
			}
		}
	}
	
	/// <summary>
	/// Spawns the buff effect mapped to skillID, faces it along parentTransform.forward and hands
	/// the parent to BuffEffect.SetStart. Returns the component so the caller can keep a handle on
	/// it, or null if the id or pool is unknown.
	/// </summary>
	public BuffEffect PlayEffect(Transform parentTransform, int skillID, float scale) {
		
		if (CheckCanSkillEffect() == false) {
			return null;
		}
		
		if (_buffEffect.ContainsKey(skillID)) {
			string name = _buffEffect[skillID];
			dfPoolManager.ObjectPool effect = dfPoolManager.Pool[name];
			if (effect != null) {
				
				GameObject go = effect.Spawn(Vector3.zero, Quaternion.identity);
				go.transform.forward = parentTransform.forward;
				BuffEffect buffEffect = go.GetComponent<BuffEffect>();
				buffEffect.SetStart(skillID, parentTransform, name, scale);
				go.GetComponent<ParticleSystem>().Play(true);
				return buffEffect;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Weapon variant: the spawned effect is not turned to face the parent's forward. Instead, its
	/// local position and rotation are reset to zero after SetStart. Returns null if the id or pool
	/// is unknown.
	/// </summary>
	public BuffEffect PlayEffectWeapon(Transform parentTransform, int skillID, float scale) {
		
		if (CheckCanSkillEffect() == false) {
			return null;
		}
		
		if (_buffEffectWeapon.ContainsKey(skillID)) {			
			string name = _buffEffectWeapon[skillID];
			dfPoolManager.ObjectPool effect = dfPoolManager.Pool[name];
			if (effect != null) {				
				GameObject go = effect.Spawn(Vector3.zero, Quaternion.identity);
				
				BuffEffect buffEffect = go.GetComponent<BuffEffect>();
				buffEffect.SetStart(skillID, parentTransform, name, scale);
				buffEffect.transform.localPosition = new Vector3(0, 0, 0);
				buffEffect.transform.localRotation = Quaternion.identity;
				go.GetComponent<ParticleSystem>().Play(true);
				return buffEffect;
			}
		}
		return null;
	}	
	
	/// <summary>
	/// Spawns a BoomEffect at a position with identity rotation, the given scale and duration.
	/// </summary>
	public void PlayEffect(string name, Vector3 position, float scale, float time) {
		if (CheckCanSkillEffect() == false) {
			return;
		}

		if (name != string.Empty) {
			dfPoolManager.ObjectPool effect = dfPoolManager.Pool[name];
			if (effect != null) {				
				GameObject go = effect.Spawn(position, Quaternion.identity);				
				BoomEffect boomEffect = go.GetComponent<BoomEffect>();
				boomEffect.SetStart(name, time, scale);
				go.GetComponent<ParticleSystem>().Play(true);
			}
		}
	}
	
	/// <summary>
	/// Spawns through Spawn(true) rather than at a position, and lets UnitSelectedCircle.SetStart
	/// place the effect on targetTrans. The pool must come from EffectUnitSelected so the component
	/// is present.
	/// </summary>
	public void PlaySelectedEffect(string name, Transform targetTrans, bool disappear, float scale) {
		
		if (CheckCanSkillEffect() == false) {
			return;
		}
		
		dfPoolManager.ObjectPool effect = dfPoolManager.Pool[name];
		if (effect != null) {
			GameObject go = effect.Spawn(true);
			if (go != null) {
				UnitSelectedCircle usc = go.GetComponent<UnitSelectedCircle>();
				usc.SetStart(targetTrans, name, disappear, scale);
			}
		}
	}
	
	/// <summary>
	/// Spawns a dash line between objectTm and targetPos and sets Show. The pool needs a
	/// DashLineEffect component, which only EffectLineAdd attaches.
	/// </summary>
	public void PlayLineEffect(string name, Transform objectTm, Vector3 targetPos) {
		if (CheckCanSkillEffect() == false) {
			return;
		}
				
		dfPoolManager.ObjectPool effect = dfPoolManager.Pool[name];
		if (effect != null) {
			GameObject go = effect.Spawn(true);
			if (go != null) {
				DashLineEffect dashLineEffect = go.GetComponent<DashLineEffect>();
				dashLineEffect.SetLinePos(objectTm, targetPos);
				dashLineEffect.Show = true;
			}
		}
	}
	
	/// <summary>
	/// Plays a click effect only if the spawned object has a CircleEffect. Otherwise the instance
	/// stays spawned and nothing is played.
	/// </summary>
	public void PlayClickEffect(string name, Vector3 targetPos) {
		if (CheckCanSkillEffect() == false) {
			return;
		}
				
		dfPoolManager.ObjectPool effect = dfPoolManager.Pool[name];
		if (effect != null) {
			GameObject go = effect.Spawn(true);
			if (go != null) {
				CircleEffect circle = go.GetComponent<CircleEffect>();
				if (circle != null) {
					circle.PlayEffect(targetPos);	
				}
			}
		}
	}
	
	/// <summary>
	/// Clears the whole pool for this name, which affects every live instance of that effect, not
	/// just one.
	/// </summary>
	public void StopEffect(string name) {
		dfPoolManager.ObjectPool effect = dfPoolManager.Pool[name];
		if (effect != null) {
			effect.Clear();
		}
	}
	
	/// <summary>
	/// Returns one spawned instance to its named pool; nothing happens if the pool does not exist.
	/// </summary>
	public void StopEffect(string name, GameObject go) {
		dfPoolManager.ObjectPool effect = dfPoolManager.Pool[name];
		if (effect != null) {
			effect.Despawn(go);
		}
	}
}
