using UnityEngine;

/// <summary>
/// Pooled circle under a selected unit or target. It follows its unit; a marker that disappears
/// goes back to its pool after a short while, the others stay until their pool is cleared or the
/// unit is gone.
/// </summary>
public class UnitSelectedCircle : dfPooledObject
{
	/// <summary>
	/// Seconds a disappearing marker stays.
	/// </summary>
	const float		DISAPPEAR_TIME = 1.0f;

	string			_effectName = string.Empty;

	Transform		_targetTransform;
	bool			_disappear;
	float			_flowTime;
	bool			_isShow = false;

	Vector3			_originScale = Vector3.one;
	bool			_isScaleInit = false;

	/// <summary>
	/// Set on the prefab before its pool is made: the pool name every instance returns to.
	/// </summary>
	public void SetProperty(string effectName)
	{
		_effectName = effectName;
	}

	public void SetStart(Transform targetTransform, string effectName, bool disappear, float scale)
	{
		_effectName = effectName;
		_targetTransform = targetTransform;
		_disappear = disappear;
		_flowTime = 0;

		if (_isScaleInit == false)
		{
			_originScale = transform.localScale;
			_isScaleInit = true;
		}
		transform.localScale = _originScale * scale;

		if (_targetTransform != null)
		{
			transform.position = _targetTransform.position;
		}

		_isShow = true;
	}

	void LateUpdate()
	{
		if (_isShow == false)
			return;

		// The unit was destroyed (died or withdrew): its marker goes with it.
		if (_targetTransform == null)
		{
			Despawn();
			return;
		}

		transform.position = _targetTransform.position;

		if (_disappear)
		{
			_flowTime += Time.deltaTime;
			if (_flowTime >= DISAPPEAR_TIME)
			{
				Despawn();
			}
		}
	}

	void Despawn()
	{
		_isShow = false;
		_targetTransform = null;

		if (string.IsNullOrEmpty(_effectName) || dfPoolManager.Pool == null)
			return;

		dfPoolManager.ObjectPool pool = dfPoolManager.Pool[_effectName];
		if (pool != null)
		{
			pool.Despawn(gameObject);
		}
	}
}
