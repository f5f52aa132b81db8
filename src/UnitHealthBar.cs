/*
 * Draws one health bar per tracked unit with a single legacy particle emitter, where each unit
 * owns the particle at its own list index. AddHPBar and RemoveHPBar maintain the unit list, and
 * the first call to Start or AddHPBar clears the emitter and creates that list. Each Update grows
 * the particle array to fit the list, writes color, position and size for each unit, hides the
 * spare particles, and assigns the array back to the emitter.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitHealthBar: MonoBehaviour
{
	private List<BaseController> 	_unitList = null;
	
	private bool					_isInit = false;
	
	private Particle[] 				_particles;
	private float					_unitEnergy;
	
	private ParticleRenderer		_particleRenderer = null;
	
	void Start ()
	{
		if(_isInit == false)
		{
			_isInit = true;
			
			GetComponent<ParticleEmitter>().ClearParticles();
		
			_unitList = new List<BaseController>();
		}
		
		// Seeds 50 invisible particles parked far off-screen, so small lists need no growth.
		for(int i=0; i<50; ++i)
			GetComponent<ParticleEmitter>().Emit (new Vector3(-99999.0f, -99999.0f, -99999.0f), Vector3.zero , 0 , 1, Color.clear);
		
		_particles = GetComponent<ParticleEmitter>().particles;
	}
	
	public void AddHPBar(BaseController unit)
	{
		if(_isInit == false)
		{
			_isInit = true;
			
			GetComponent<ParticleEmitter>().ClearParticles();
		
			_unitList = new List<BaseController>();
		}
		
		// A unit counts as a duplicate when both _srl and _isPlayer match, and dead units are
		// never added.
		if(_unitList.Find(each=>(	each.attribute._srl == unit.attribute._srl && 
									each.attribute._isPlayer == unit.attribute._isPlayer)) == null &&
			unit._unitState != BaseController.UnitState.Die)
		{
			_unitList.Add(unit);
		}
	}
	
	public void RemoveHPBar(BaseController unit)
	{
		if(_unitList.Find(each=>(	each.attribute._srl == unit.attribute._srl && 
									each.attribute._isPlayer == unit.attribute._isPlayer)) != null)
		{
			_unitList.Remove(unit);
		}
	}
	
	public void Update()
	{
		if(_isInit == false)
			return;
		
		if(!_particleRenderer)
			_particleRenderer = GetComponent<ParticleRenderer>();
		
		//Collection 사이즈 업뎃.
		
		int nOffset = _particles.Length;

		// Emits one particle for each missing slot; with 50 particles and 53 units, three are
		// emitted.
		for(; nOffset < _unitList.Count; ++nOffset)
		{
			GetComponent<ParticleEmitter>().Emit (new Vector3(-99999.0f, -99999.0f, -99999.0f), Vector3.zero , 0 , 1, Color.clear);
			_particles = GetComponent<ParticleEmitter>().particles;
		}
		
		//기본 색 셋팅.
		
		for(int i=0; i<_unitList.Count; ++i)
		{
			// Stepping i back after RemoveAt keeps the next unit from being skipped.
			if(_unitList[i] == null)
			{
				_unitList.RemoveAt(i);
				--i;
				continue;
			}
			
			
			_unitEnergy = 0;
			
			// A zero max hp gives energy 0; hp 30 of max 120 puts 0.25 in the red channel.
			if(_unitList[i].attribute._maxHp != 0.0f)
				_unitEnergy = _unitList[i].attribute._hp/_unitList[i].attribute._maxHp;
			
			_unitEnergy = Mathf.Clamp01(_unitEnergy);
	    	
			// Green, blue and alpha encode side and hero flag.
			if(_unitList[i].attribute._isPlayer == true)
			{
				if(_unitList[i].attribute._isHero == true)	// 아군 영웅
					_particles[i].color = new Color (_unitEnergy, 1.0f, 1.0f, 0.0f);
		    	else
					_particles[i].color = new Color (_unitEnergy, 1.0f, 1.0f, 1.0f);
			}
			else
			{
				if(_unitList[i].attribute._isHero == true)	// 적군 영웅
					_particles[i].color = new Color (_unitEnergy, 1.0f, 0.0f, 0.0f);
				else
					_particles[i].color = new Color (_unitEnergy, 0.0f, 0.0f, 0.0f);
			}
    		
			_particles[i].position = _unitList[i].transform.position + new Vector3(0.0f, _unitList[i].attribute._unitSize+1.0f, 0.0f);
			_particles[i].size = 2.0f;
		}
		
		// Spare particles get size 0 and are parked far away.
		for(nOffset = _unitList.Count; nOffset < _particles.Length; ++nOffset)
		{
			_particles[nOffset].color = Color.clear;
			_particles[nOffset].position = new Vector3(-99999.0f, -99999.0f, -99999.0f);
			_particles[nOffset].size = 0.0f;
		}
		
		// Edits only take effect once the array is assigned back.
		GetComponent<ParticleEmitter>().particles = _particles;
	}
}
