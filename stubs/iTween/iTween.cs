// Stand-in for the iTween tweening library: a component on the target that moves, scales, rotates or tints it over time on the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeInCubic,
		easeInExpo,
		easeOutExpo,
		easeOutQuart,
		easeInOutQuint,
		easeOutElastic,
		easeInOutBack
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong
	}

	// Used when the arguments give no time, speed or ease type.
	const float DEFAULT_TIME = 1f;
	const EaseType DEFAULT_EASE = EaseType.easeOutExpo;

	string _type;		// move, scale, rotate, color
	string _method;		// to, from
	Hashtable _args;

	float _delay;
	float _time;
	float _elapsed;
	bool _started;
	bool _stopped;
	bool _reverse;
	EaseType _easeType;
	LoopType _loopType;

	Vector3 _fromVector;
	Vector3 _toVector;
	Vector3[] _path;
	Color _fromColor;
	Color _toColor;
	string _colorName;
	List<Material> _materials;

	#region Launch

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		// Pairs are read two at a time, and a trailing key with no value is dropped silently;
		// iTween's own Hash logs an error for an odd argument count and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[(string)args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, "move", "to", args);
	}

	public static void MoveFrom(GameObject target, Hashtable args)
	{
		Launch(target, "move", "from", args);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, "scale", "to", args);
	}

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Launch(target, "scale", "from", args);
	}

	public static void RotateTo(GameObject target, Vector3 rotation, float time)
	{
		Launch(target, "rotate", "to", Hash("rotation", rotation, "time", time));
	}

	public static void ColorTo(GameObject target, Hashtable args)
	{
		Launch(target, "color", "to", args);
		bool includeChildren = args.ContainsKey("includechildren") == false || (bool)args["includechildren"];
		if (includeChildren)
		{
			for (int i = 0; i < target.transform.childCount; i++)
			{
				ColorTo(target.transform.GetChild(i).gameObject, args);
			}
		}
	}

	/// <summary>
	/// Stops every tween on the target. No oncomplete is sent.
	/// </summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.Dispose();
		}
	}

	/// <summary>
	/// Stops the tweens whose type and method start with the given name, e.g. "ColorTo" or "color".
	/// </summary>
	public static void Stop(GameObject target, string type, bool includechildren)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			string name = tween._type + tween._method;
			if (name.StartsWith(type, StringComparison.OrdinalIgnoreCase))
			{
				tween.Dispose();
			}
		}

		if (includechildren)
		{
			for (int i = 0; i < target.transform.childCount; i++)
			{
				Stop(target.transform.GetChild(i).gameObject, type, true);
			}
		}
	}

	static void Launch(GameObject target, string type, string method, Hashtable args)
	{
		// A new tween replaces a running one of the same kind, so two moves never fight.
		foreach (iTween running in target.GetComponents<iTween>())
		{
			if (running._type == type)
			{
				running.Dispose();
			}
		}

		iTween tween = target.AddComponent<iTween>();
		tween._type = type;
		tween._method = method;
		tween._args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
		tween.Configure();
	}

	void Dispose()
	{
		_stopped = true;
		Destroy(this);
	}

	#endregion

	#region Arguments

	float GetFloat(string key, float defaultValue)
	{
		if (_args.ContainsKey(key) == false || _args[key] == null)
			return defaultValue;
		return Convert.ToSingle(_args[key]);
	}

	static T GetEnum<T>(object value, T defaultValue) where T : struct
	{
		if (value == null)
			return defaultValue;
		if (value is T)
			return (T)value;
		return (T)Enum.Parse(typeof(T), value.ToString(), true);
	}

	void Configure()
	{
		_delay = GetFloat("delay", 0f);
		_easeType = GetEnum<EaseType>(_args["easetype"], DEFAULT_EASE);
		_loopType = GetEnum<LoopType>(_args["looptype"], LoopType.none);

		// "From" tweens jump to the given value now and run back to where the target was.
		Transform tm = transform;
		if (_type == "move")
		{
			if (_method == "from")
			{
				_toVector = tm.position;
				_fromVector = (Vector3)_args["position"];
				tm.position = _fromVector;
			}
		}
		else if (_type == "scale")
		{
			if (_method == "from")
			{
				_toVector = tm.localScale;
				_fromVector = ReadScale(tm.localScale);
				tm.localScale = _fromVector;
			}
		}
	}

	Vector3 ReadScale(Vector3 current)
	{
		if (_args.ContainsKey("scale"))
			return (Vector3)_args["scale"];

		Vector3 scale = current;
		scale.x = GetFloat("x", scale.x);
		scale.y = GetFloat("y", scale.y);
		scale.z = GetFloat("z", scale.z);
		return scale;
	}

	/// <summary>
	/// Takes the start values when the delay is over, as the target may have moved meanwhile.
	/// </summary>
	void Begin()
	{
		Transform tm = transform;
		float distance = 0f;

		if (_type == "move")
		{
			if (_method == "to")
			{
				_fromVector = tm.position;
				if (_args.ContainsKey("path"))
				{
					Vector3[] nodes = (Vector3[])_args["path"];
					_path = new Vector3[nodes.Length + 1];
					_path[0] = _fromVector;
					Array.Copy(nodes, 0, _path, 1, nodes.Length);
					_toVector = nodes[nodes.Length - 1];
					for (int i = 1; i < _path.Length; i++)
					{
						distance += Vector3.Distance(_path[i - 1], _path[i]);
					}
				}
				else
				{
					_toVector = (Vector3)_args["position"];
				}
			}
		}
		else if (_type == "scale")
		{
			if (_method == "to")
			{
				_fromVector = tm.localScale;
				_toVector = ReadScale(tm.localScale);
			}
		}
		else if (_type == "rotate")
		{
			_fromVector = tm.eulerAngles;
			_toVector = (Vector3)_args["rotation"];
			// Each axis turns the short way round.
			_toVector = new Vector3(
				_fromVector.x + Mathf.DeltaAngle(_fromVector.x, _toVector.x),
				_fromVector.y + Mathf.DeltaAngle(_fromVector.y, _toVector.y),
				_fromVector.z + Mathf.DeltaAngle(_fromVector.z, _toVector.z));
		}
		else if (_type == "color")
		{
			_colorName = _args.ContainsKey("namedcolorvalue") ? _args["namedcolorvalue"].ToString() : "_Color";
			_toColor = (Color)_args["color"];
			_materials = new List<Material>();
			Renderer renderer = GetComponent<Renderer>();
			if (renderer != null)
			{
				// Only the renderer's first material is tinted here, while iTween's ColorTo tints
				// every material in renderer.materials. This stub also reads only the "color" key,
				// not iTween's separate r, g, b and a arguments.
				_materials.Add(renderer.material);
				_fromColor = renderer.material.GetColor(_colorName);
			}
		}

		if (_path == null)
		{
			distance = Vector3.Distance(_fromVector, _toVector);
		}

		if (_args.ContainsKey("speed"))
		{
			float speed = GetFloat("speed", 1f);
			_time = speed > 0f ? distance / speed : 0f;
		}
		else
		{
			_time = GetFloat("time", DEFAULT_TIME);
		}

		_started = true;
	}

	#endregion

	#region Frame loop

	void Update()
	{
		if (_stopped)
			return;

		if (_started == false)
		{
			_delay -= Time.deltaTime;
			if (_delay > 0f)
				return;
			Begin();
			// The part of the frame left after the delay counts toward the tween.
			_elapsed = -_delay;
		}
		else
		{
			_elapsed += Time.deltaTime;
		}

		float percentage = _time > 0f ? Mathf.Clamp01(_elapsed / _time) : 1f;
		Apply(Ease(_reverse ? 1f - percentage : percentage));

		if (percentage < 1f)
			return;

		if (_loopType == LoopType.loop)
		{
			_elapsed = 0f;
		}
		else if (_loopType == LoopType.pingPong)
		{
			_elapsed = 0f;
			_reverse = !_reverse;
		}
		else
		{
			Complete();
		}
	}

	void Apply(float t)
	{
		Transform tm = transform;

		if (_type == "move")
		{
			Vector3 position = _path != null ? PathPoint(t) : Vector3.LerpUnclamped(_fromVector, _toVector, t);
			if (_args.ContainsKey("orienttopath") && (bool)_args["orienttopath"])
			{
				Vector3 direction = position - tm.position;
				if (direction.sqrMagnitude > 0f)
				{
					tm.forward = direction;
				}
			}
			tm.position = position;
		}
		else if (_type == "scale")
		{
			tm.localScale = Vector3.LerpUnclamped(_fromVector, _toVector, t);
		}
		else if (_type == "rotate")
		{
			tm.eulerAngles = Vector3.LerpUnclamped(_fromVector, _toVector, t);
		}
		else if (_type == "color")
		{
			Color color = Color.LerpUnclamped(_fromColor, _toColor, t);
			foreach (Material material in _materials)
			{
				material.SetColor(_colorName, color);
			}
		}
	}

	/// <summary>
	/// Catmull-Rom curve through the start point and the path nodes, its ends doubled.
	/// </summary>
	Vector3 PathPoint(float t)
	{
		int sections = _path.Length - 1;
		if (sections < 1)
			return _path[0];

		int index = Mathf.Min(Mathf.FloorToInt(t * sections), sections - 1);
		float u = t * sections - index;

		Vector3 p0 = _path[Mathf.Max(index - 1, 0)];
		Vector3 p1 = _path[index];
		Vector3 p2 = _path[index + 1];
		// The curve's end control points repeat the first and last points here, whereas iTween
		// extrapolates them from the two nearest nodes. Near the ends of the path, this curve
		// therefore bends differently from iTween's.
		Vector3 p3 = _path[Mathf.Min(index + 2, sections)];

		return 0.5f * ((-p0 + 3f * p1 - 3f * p2 + p3) * (u * u * u)
			+ (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u)
			+ (-p0 + p2) * u
			+ 2f * p1);
	}

	void Complete()
	{
		_stopped = true;

		if (_args.ContainsKey("oncomplete"))
		{
			GameObject receiver = _args.ContainsKey("oncompletetarget") ? (GameObject)_args["oncompletetarget"] : gameObject;
			// No parameter is sent with the message: iTween passes the "oncompleteparams" value
			// along, and this stub ignores that key.
			receiver.SendMessage((string)_args["oncomplete"], SendMessageOptions.DontRequireReceiver);
		}

		Destroy(this);
	}

	#endregion

	#region Easing

	float Ease(float t)
	{
		switch (_easeType)
		{
			case EaseType.linear:
				return t;
			case EaseType.easeInQuad:
				return t * t;
			case EaseType.easeInCubic:
				return t * t * t;
			case EaseType.easeInExpo:
				return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case EaseType.easeOutExpo:
				return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeOutQuart:
				return 1f - Mathf.Pow(1f - t, 4f);
			case EaseType.easeInOutQuint:
				return t < 0.5f ? 16f * t * t * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 5f) / 2f;
			case EaseType.easeOutElastic:
				if (t <= 0f || t >= 1f)
					return t <= 0f ? 0f : 1f;
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
			case EaseType.easeInOutBack:
				{
					const float c2 = 1.70158f * 1.525f;
					return t < 0.5f
						? (Mathf.Pow(2f * t, 2f) * ((c2 + 1f) * 2f * t - c2)) / 2f
						: (Mathf.Pow(2f * t - 2f, 2f) * ((c2 + 1f) * (t * 2f - 2f) + c2) + 2f) / 2f;
				}
		}
		return t;
	}

	#endregion
}
