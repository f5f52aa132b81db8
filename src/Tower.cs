/*
 * Runs a defensive tower building. Start fills the feature-button sets and, for a building in the
 * Normal state, loops an idle animation and builds two range rings from table data. Select shows
 * both rings and starts a coroutine that pauses them after 0.6 seconds, and Deselect hides them.
 * UpgradeEnd starts the idle animation when Start skipped it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class Tower:BuildingObject
{
	//자동 회전 애니클립 이름
	const string _aniIdle = "Stand";
	Animation _ani;

	GameObject _RangeEffect;
	GameObject _InnerRangeEffect;

	protected override void Start()
	{
		base.Start();
		
		_BuildingFeatures = new FeatureButton[]{FeatureButton._InfoButton,FeatureButton._UpgradeButton};
		_MaxLevelBuildingFeatures = new FeatureButton[]{FeatureButton._InfoButton};
		
		if(state == BuildingState.Normal)
		{
			_Features = new FeatureButton[]{FeatureButton._InfoButton,FeatureButton._UpgradeButton};
			SetBuildingButtons();
			
			Animation ani = GetComponentInChildren<Animation>();
			if(ani != null)
			{
				_ani = ani;
				
				// Starting at a random point in the clip, for example 1.3 s into a 4 s loop, keeps
				// several towers from turning in step.
				_ani.GetComponent<Animation>()[_aniIdle].time = UnityEngine.Random.Range(0f,_ani.GetComponent<Animation>()[_aniIdle].length);
				_ani.wrapMode = WrapMode.Loop;
				_ani.Play(_aniIdle);
			}
			if(_RangeEffect == null || _InnerRangeEffect == null)
			{
				LoadRangeEffect();
			}
		}
	}

	public override void UpgradeEnd()
	{
		base.UpgradeEnd();

		//건물 완성시 기존 토벌군 감시탑의 애니메이션 멈추는 버그 보완
		if(_ani == null)
		{
			// This only runs while _ani is still null, which happens when Start saw a state other
			// than Normal and skipped the animation setup.
			Animation ani = GetComponentInChildren<Animation>();
			if(ani != null)
			{
				_ani = ani;
				
				_ani.GetComponent<Animation>()[_aniIdle].time = UnityEngine.Random.Range(0f,_ani.GetComponent<Animation>()[_aniIdle].length);
				_ani.wrapMode = WrapMode.Loop;
				_ani.Play(_aniIdle);
			}
		}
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
	/// The rings are created here on first use, so this also works when Start skipped
	/// LoadRangeEffect. Each call with true starts another UpdateRange coroutine.
	/// </summary>
	public void ShowRange(bool show)
	{
		if(_RangeEffect == null || _InnerRangeEffect == null)
		{
			LoadRangeEffect();
		}
		
		_RangeEffect.SetActive(show);
		_InnerRangeEffect.SetActive(show);
		
		if(show)
		{
			StartCoroutine(UpdateRange());
		}
	}

	/// <summary>
	/// Reads the RANGE cell of this building's row in the structure table. One value sets only the
	/// outer ring, and two values split by ';' set the inner ring, then the outer. Sizes are four
	/// times the value, so "3" gives outer 12 and inner 0, and "2;5" gives inner 8 and outer 20.
	/// </summary>
	void LoadRangeEffect()
	{
		CSVData csv = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
		string ranges = csv.GetStringValue(_fixedData.Id, "RANGE");
		string[] fdata = ranges.Split(';');
		
		_RangeEffect = Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/etc", "Range")
		                           , transform.position, Quaternion.identity) as GameObject;
		_RangeEffect.transform.parent = transform;
		_RangeEffect.SetActive(false);
		
		_InnerRangeEffect = Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/etc", "Range")
		                                , transform.position, Quaternion.identity) as GameObject;
		_InnerRangeEffect.transform.parent = transform;
		// The inner ring uses the same prefab, tinted opaque red so it stands apart from the outer
		// one.
		_InnerRangeEffect.GetComponent<ParticleSystem>().startColor = new Color(1f,0f,0f,1f);
		
		_InnerRangeEffect.SetActive(false);
		
		if(fdata.Length == 1)
		{
			_RangeEffect.GetComponent<ParticleSystem>().startSize = (float)(4 * Convert.ToInt32(fdata[0]));
			_InnerRangeEffect.GetComponent<ParticleSystem>().startSize = 0;
		}
		else if(fdata.Length == 2)
		{
			_RangeEffect.GetComponent<ParticleSystem>().startSize = (float)(4 * Convert.ToInt32(fdata[1]));
			_InnerRangeEffect.GetComponent<ParticleSystem>().startSize = (float)(4 * Convert.ToInt32(fdata[0]));
		}
	}
	
	/// <summary>
	/// Sums frame times until 0.6 s have passed, then pauses both particle systems so the rings
	/// hold the shape they reached.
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
