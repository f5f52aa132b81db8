/*
 * Plain data holder for an event ID and a minute value.
 */
using UnityEngine;
using NetworkModule;

public class TimerEvent
{
    public int nID;
    public short nDuringMinute;
}
