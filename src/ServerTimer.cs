/*
 * Keeps one scene-surviving component whose clock starts at the device's local time and advances
 * every physics step, and both getters return that same clock.
 */
using System;
using UnityEngine;

public class ServerTimer : MonoBehaviour {
    private static ServerTimer instance = null;
    public static ServerTimer UniqueInstance
    {
        get
        {
            if (instance == null)
            {
                // Reuses an existing component found in the scene, and creates a new GameObject
                // only when none exists.
                instance = FindObjectOfType(typeof(ServerTimer)) as ServerTimer;

                if (instance == null)
                {
                    instance = new GameObject("ServerTimer", typeof(ServerTimer)).GetComponent<ServerTimer>();
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    public Int32 iTimeOffset = 0;

    DateTime serverTime = DateTime.Now;

    public DateTime GetServerTime()
    {
        return serverTime;
    }

    public DateTime GetNationalTime()
    {
        return serverTime;
    }

    void FixedUpdate()
    {
        // In FixedUpdate, Time.deltaTime returns the fixed timestep, so at 0.02 the clock gains
        // 0.02 seconds per step.
        serverTime = serverTime.AddSeconds(Time.deltaTime);
    }
}
