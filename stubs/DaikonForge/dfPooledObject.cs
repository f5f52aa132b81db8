// Stand-in for the Daikon Forge pooled-object component: raises Spawned/Despawned when its pool hands it out or takes it back.
using UnityEngine;

public class dfPooledObject : MonoBehaviour
{
	public delegate void SpawnEventHandler(GameObject instance);

	public event SpawnEventHandler Spawned;
	public event SpawnEventHandler Despawned;

	internal void OnSpawned()
	{
		if (Spawned != null)
			Spawned(gameObject);
	}

	internal void OnDespawned()
	{
		if (Despawned != null)
			Despawned(gameObject);
	}
}
