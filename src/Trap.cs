/*
 * Runs a trap building. Start fills the feature-button sets and, for a building in the Normal
 * state, builds one range ring sized from the trap table. Select shows the ring and Deselect hides
 * it, and a coroutine pauses the ring's particles 0.6 seconds after it is shown.
 */
using UnityEngine;
using System;
using System.Collections;

public class Trap : BuildingObject
{
	GameObject _RangeEffect;
	GameObject _InnerRangeEffect;

	/// <summary>
	/// Becomes true once the ring object exists. Until then ShowRange only records the requested
	/// state.
	/// </summary>
	bool _isEffectLoaded = false;

	protected int _effectRange = 0;

	/// <summary>
	/// Holds the last value passed to ShowRange. It is kept even when no ring exists, for use by
	/// subclasses that override ShowRange.
	/// </summary>
	protected bool _isShow;

	protected override void Start()
	{
		base.Start();
		
		_BuildingFeatures = new FeatureButton[]{FeatureButton._InfoButton,FeatureButton._UpgradeButton,FeatureButton._ReloadTrapButton};
		_MaxLevelBuildingFeatures = new FeatureButton[]{FeatureButton._InfoButton,FeatureButton._ReloadTrapButton};
		
		if(state == BuildingState.Normal)
		{
			_Features = new FeatureButton[]{FeatureButton._InfoButton,FeatureButton._UpgradeButton,FeatureButton._ReloadTrapButton};
			SetBuildingButtons();
			if(_RangeEffect == null || _InnerRangeEffect == null)
			{
				LoadRangeEffect();
			}
		}
	}

	public override void UpgradeEnd()
	{
		base.UpgradeEnd();
	}

	public override void Select()
	{
		base.Select();
		ShowRange(true);
	}
	
	public override void Deselect()
	{
		base.Deselect();
		ShowRange(false);
	}

	/// <summary>
	/// When the lookup finds no range, no ring is made, _isEffectLoaded stays false, and every call
	/// repeats the table lookup before returning.
	/// </summary>
	public virtual void ShowRange(bool show)
	{
		_isShow = show;

		if(_RangeEffect == null)
		{
			LoadRangeEffect();
		}

		if(!_isEffectLoaded)
		{
			return;
		}

		_RangeEffect.SetActive(show);
		
		if(show)
		{
			StartCoroutine(UpdateRange());
		}
	}

	void LoadRangeEffect()
	{
		CSVData csv = ClassSingleton<CSVDataManager>.Instance.GetData("trap");
		if(csv == null)
		{
			return;
		}
		
		// Row IDs are scanned upward from 1 and stop at the first missing ID, so rows after a gap
		// are never read.
		int i = 1;
		int range = 0;
		
		for(;csv.ContainsID(i);i++)
		{
			int id_trap = csv.GetIntValue(i, "TRAP_ID");
			if(_fixedData.Id == id_trap)
			{
				range = csv.GetIntValue(i,"EFFECT_RANGE");
				break;
			}
		}
		
		// A trap with no matching row, or with a range of 0, gets no ring at all.
		if(range == 0)
		{
			return;
		}
		_effectRange = range;

		_RangeEffect = Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/etc", "Range")
		                           , transform.position, Quaternion.identity) as GameObject;
		if(_RangeEffect != null)
		{
			_isEffectLoaded = true;
		}
		_RangeEffect.transform.parent = transform;
		_RangeEffect.SetActive(false);
		
		// Size is 4.333333 times the range, so a range of 3 gives about 13.
		_RangeEffect.GetComponent<ParticleSystem>().startSize = (float)(4.333333f * Convert.ToInt32(range));
	}
	
	/// <summary>
	/// Sums frame times until 0.6 s have passed, then pauses the ring's particles so it holds its
	/// shape.
	/// </summary>
	IEnumerator UpdateRange()
	{
		const float MaxTime = 0.6f;
		float DeltaTime = 0.0f;
		
		while(DeltaTime < MaxTime)
		{
			DeltaTime += Time.deltaTime;
			yield return null;
		}
		
		if(DeltaTime >= MaxTime)
		{
			if(_RangeEffect != null)
			{
				_RangeEffect.GetComponent<ParticleSystem>().Pause();
			}
			if(_InnerRangeEffect != null)
			{
				_InnerRangeEffect.GetComponent<ParticleSystem>().Pause();
			}
		}
	}
}
