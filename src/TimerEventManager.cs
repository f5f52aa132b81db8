/*
 * Holds TimerEvent objects in a dictionary keyed by integer ID.
 */
using UnityEngine;
using System.Collections.Generic;
using NetworkModule;

public class TimerEventManager
{
    public Dictionary<int, TimerEvent> m_dictEvent = new Dictionary<int, TimerEvent>();
}
