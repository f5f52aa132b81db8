// Stand-in for the Daikon Forge object pool manager: named pools of prefab instances that are spawned, reused and despawned.
using System.Collections.Generic;
using UnityEngine;

public class dfPoolManager : MonoBehaviour
{
	public enum LimitReachedAction
	{
		Nothing,	// Spawn returns null
		Error,		// Spawn logs an error and returns null
		Recycle		// the longest-spawned instance is despawned and handed out again
	}

	/// <summary>
	/// The manager of the current scene, or null when none is alive.
	/// </summary>
	public static dfPoolManager Pool { get; private set; }

	Dictionary<string, ObjectPool> _pools = new Dictionary<string, ObjectPool>();

	void Awake()
	{
		Pool = this;
	}

	void OnDestroy()
	{
		if (Pool == this)
		{
			Pool = null;
		}
	}

	/// <summary>
	/// The pool of that name, or null when none was added.
	/// </summary>
	public ObjectPool this[string name]
	{
		get
		{
			ObjectPool pool;
			_pools.TryGetValue(name, out pool);
			return pool;
		}
	}

	/// <summary>
	/// Adds an empty pool of the prefab. A name already in use keeps its pool.
	/// </summary>
	public void AddPool(string name, GameObject prefab)
	{
		if (_pools.ContainsKey(name))
			return;
		_pools.Add(name, new ObjectPool(name, prefab, transform));
	}

	public class ObjectPool
	{
		string _name;
		GameObject _prefab;
		Transform _container;
		List<GameObject> _spawned = new List<GameObject>();	// oldest first
		List<GameObject> _free = new List<GameObject>();

		/// <summary>
		/// Cap on the instances of this pool, spawned and free together; negative means no cap.
		/// </summary>
		public int MaxInstances = -1;
		public LimitReachedAction LimitReached = LimitReachedAction.Nothing;

		public ObjectPool(string name, GameObject prefab, Transform container)
		{
			_name = name;
			_prefab = prefab;
			_container = container;
		}

		public int SpawnedCount
		{
			get
			{
				Prune();
				return _spawned.Count;
			}
		}

		public GameObject Spawn(bool activate)
		{
			Transform prefabTm = _prefab.transform;
			return Spawn(prefabTm.position, prefabTm.rotation, activate);
		}

		public GameObject Spawn(Vector3 position, Quaternion rotation)
		{
			return Spawn(position, rotation, true);
		}

		public GameObject Spawn(Vector3 position, Quaternion rotation, bool activate)
		{
			Prune();

			GameObject instance = null;
			if (_free.Count > 0)
			{
				instance = _free[_free.Count - 1];
				_free.RemoveAt(_free.Count - 1);
			}
			else if (MaxInstances < 0 || _spawned.Count < MaxInstances)
			{
				instance = Object.Instantiate(_prefab, position, rotation);
				instance.name = _prefab.name;
				instance.transform.parent = _container;
			}
			else if (LimitReached == LimitReachedAction.Recycle && _spawned.Count > 0)
			{
				instance = _spawned[0];
				Despawn(instance);
				_free.Remove(instance);
			}
			else
			{
				if (LimitReached == LimitReachedAction.Error)
				{
					Debug.LogError("Pool " + _name + " reached its limit of " + MaxInstances + " instances");
				}
				return null;
			}

			instance.transform.position = position;
			instance.transform.rotation = rotation;
			instance.SetActive(activate);
			_spawned.Add(instance);

			foreach (dfPooledObject pooled in instance.GetComponents<dfPooledObject>())
			{
				pooled.OnSpawned();
			}
			return instance;
		}

		/// <summary>
		/// Hands a spawned instance back to the pool; it is deactivated until spawned again.
		/// </summary>
		public void Despawn(GameObject instance)
		{
			if (_spawned.Remove(instance) == false)
				return;

			foreach (dfPooledObject pooled in instance.GetComponents<dfPooledObject>())
			{
				pooled.OnDespawned();
			}
			instance.SetActive(false);
			_free.Add(instance);
		}

		/// <summary>
		/// Despawns every live instance and destroys all instances of the pool.
		/// </summary>
		public void Clear()
		{
			Prune();
			while (_spawned.Count > 0)
			{
				Despawn(_spawned[0]);
			}
			foreach (GameObject instance in _free)
			{
				Object.Destroy(instance);
			}
			_free.Clear();
		}

		// Drops instances that were destroyed outside the pool.
		void Prune()
		{
			_spawned.RemoveAll(delegate (GameObject go) { return go == null; });
			_free.RemoveAll(delegate (GameObject go) { return go == null; });
		}
	}
}
