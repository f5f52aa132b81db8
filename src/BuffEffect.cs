using UnityEngine;

/// <summary>
/// Pooled looping effect of a buff, carried by the unit (or its weapon bone) until the buff is
/// removed.
/// </summary>
public class BuffEffect : dfPooledObject
{
	int				_skillID;
	string			_effectName = string.Empty;

	Vector3			_originScale = Vector3.one;
	bool			_isScaleInit = false;

	public int SkillID
	{
		get { return _skillID; }
	}

	/// <summary>
	/// Parents the effect to parentTransform at its origin, keeping the world facing given before
	/// the call, and scales the prefab's own scale by scale.
	/// </summary>
	public void SetStart(int skillID, Transform parentTransform, string effectName, float scale)
	{
		_skillID = skillID;
		_effectName = effectName;

		if (_isScaleInit == false)
		{
			_originScale = transform.localScale;
			_isScaleInit = true;
		}

		transform.parent = parentTransform;
		transform.localPosition = Vector3.zero;
		transform.localScale = _originScale * scale;
	}

	/// <summary>
	/// Detaches from the unit and goes back to the pool of its name.
	/// </summary>
	public void Despawn()
	{
		transform.parent = null;

		if (string.IsNullOrEmpty(_effectName) || dfPoolManager.Pool == null)
			return;

		dfPoolManager.ObjectPool pool = dfPoolManager.Pool[_effectName];
		if (pool != null)
		{
			pool.Despawn(gameObject);
		}
	}
}
