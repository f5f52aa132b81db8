using UnityEngine;

/// <summary>
/// Pooled one-shot effect (hit, skill zone, casting, resource burst). SetStart plays it for a
/// given time at a given scale; it then returns itself to the pool of its name.
/// </summary>
public class BoomEffect : dfPooledObject
{
	string			_effectName = string.Empty;

	float			_lifeTime;
	float			_flowTime;
	bool			_isPlaying = false;

	Vector3			_originScale = Vector3.one;
	bool			_isScaleInit = false;

	AudioSource		_audioSource;

	/// <summary>
	/// Called on the prefab before its pool is made, so every instance carries the clip. With
	/// effect sounds off, an existing source is muted instead.
	/// </summary>
	public void SetSound(AudioClip audioClip)
	{
		if (Singleton<OptionManager>.Instance.IsEffectSound)
		{
			if (_audioSource == null)
			{
				_audioSource = GetComponent<AudioSource>();

				if (_audioSource == null)
					_audioSource = gameObject.AddComponent<AudioSource>();
			}

			_audioSource.clip = audioClip;
			_audioSource.loop = false;
			_audioSource.volume = 0.5f;
		}
		else
		{
			_audioSource = GetComponent<AudioSource>();

			if (_audioSource != null)
			{
				_audioSource.volume = 0f;
			}
		}
	}

	/// <summary>
	/// Scale multiplies the prefab's own scale, so a recycled instance does not grow from use to
	/// use. The instance despawns itself after time seconds.
	/// </summary>
	public void SetStart(string effectName, float time, float scale)
	{
		_effectName = effectName;
		_lifeTime = time;
		_flowTime = 0;

		if (_isScaleInit == false)
		{
			_originScale = transform.localScale;
			_isScaleInit = true;
		}
		transform.localScale = _originScale * scale;

		if (_audioSource == null)
			_audioSource = GetComponent<AudioSource>();

		if (_audioSource != null && _audioSource.clip != null && Singleton<OptionManager>.Instance.IsEffectSound)
		{
			if (MonoSingleton<SoundManager>.UniqueInstance.CheckEffectSoundAble(_audioSource.clip.name))
			{
				_audioSource.Play();
			}
		}

		_isPlaying = true;
	}

	void Update()
	{
		if (_isPlaying == false)
			return;

		_flowTime += Time.deltaTime;
		if (_flowTime >= _lifeTime)
		{
			Despawn();
		}
	}

	/// <summary>
	/// Back to the pool of its name; an effect that was never started has none and stays.
	/// </summary>
	public void Despawn()
	{
		_isPlaying = false;

		if (string.IsNullOrEmpty(_effectName) || dfPoolManager.Pool == null)
			return;

		dfPoolManager.ObjectPool pool = dfPoolManager.Pool[_effectName];
		if (pool != null)
		{
			pool.Despawn(gameObject);
		}
	}
}
