/*
 * Pooled effect that, once started, parks each despawned instance far off-screen at -10000 on
 * every axis.
 */
using UnityEngine;

public class GameEffect : dfPooledObject
{
	void Start()
	{
		Despawned += new SpawnEventHandler(DespawnEvent);
		Spawned += new SpawnEventHandler(SpawnEvent);
	}

	void DespawnEvent(GameObject instance)
	{
		instance.transform.position = new Vector3(-10000f, -10000f, -10000f);
	}

	void SpawnEvent(GameObject instance)
	{
	}
}
