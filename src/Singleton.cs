/*
 * Three singleton bases. Singleton finds or creates its component and keeps it across scene loads,
 * replacing duplicates with a fresh one. LimitedSingleton only adopts exactly one existing
 * instance, calling CreateInit on adoption. ClassSingleton lazily constructs a plain object.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	protected static Singleton<T> mInstance
	{
		get
		{           
			// Unity's overloaded bool check treats a destroyed object as missing, so the search
			// repeats after destruction.
			if (!_mInstance)
			{
				T[] managers = FindObjectsOfType(typeof(T)) as T[];

				if (managers.Length != 0)
				{
					if (managers.Length == 1)
					{
						_mInstance = managers[0];
						_mInstance.gameObject.name = typeof(T).Name;
					}
					else
						{
						Debug.LogError("You have more than one " + typeof(T).Name + " in the scene. You only need 1, it's a singleton!");

						foreach (T manager in managers)
							Destroy(manager.gameObject);

						// All duplicates are destroyed and a new GameObject carrying a fresh T
						// becomes the instance.
						GameObject go = new GameObject(typeof(T).Name, typeof(T));
						_mInstance = go.GetComponent<T>();
					}
				}
				else
				{
					GameObject go = new GameObject(typeof(T).Name, typeof(T));
					_mInstance = go.GetComponent<T>();
				}

				DontDestroyOnLoad(_mInstance.gameObject);
			}

			return _mInstance;
		}
		// A value that is not a T becomes null, forcing a new search on the next access.
		set { _mInstance = value as T; }
	}
	private static T _mInstance;
	public static T Instance
	{
		get { return (T)(mInstance); }
		set { mInstance = value; }
	}
}

public abstract class LimitedSingleton<T> : MonoBehaviour where T : LimitedSingleton<T>
{
	protected LimitedSingleton()
	{
	}
	public static T Instance
	{
		get { return (T)(mInstance); }
		set { mInstance = value; }
	}
	private static T _mInstance;

	protected static LimitedSingleton<T> mInstance
	{
		get
		{
			if (!_mInstance)
			{
				T[] managers = FindObjectsOfType(typeof(T)) as T[];

				if (managers.Length != 0)
				{
					if (managers.Length == 1)
						_mInstance = managers[0];
					else
					{
						Debug.LogError("You have more than one " + typeof(T).Name + " in the scene. You only need 1, it's a singleton!");
						// Nothing is cached, so every later access searches and logs again.
						return null;
					}

					// Runs only when found by search, never when the instance is assigned through
					// the setter.
					_mInstance.CreateInit();
				}
			}
			return _mInstance;
		}
		set { _mInstance = value as T; }
	}
	protected virtual void CreateInit()
	{
	}
	protected virtual void OnDestroy()
	{
		// Clearing the static lets the next access search the scene again.
		_mInstance = null;
		GC.SuppressFinalize(this);
	}
}
public abstract class ClassSingleton<T> where T : class, new()
{
	static T _instance;

	protected ClassSingleton() { }

	static ClassSingleton()
	{
	}

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new T();
			}
			return _instance;
		}
		set { _instance = value as T; }
	}

	public virtual void Destroy()
	{
		// The next Instance access constructs a new object.
		_instance = null;
		GC.SuppressFinalize(this);
	}
}
