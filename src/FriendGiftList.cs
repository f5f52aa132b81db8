using UnityEngine;

/// <summary>
/// The friend window's list of friends whose gift waits to be taken; all its behaviour comes from
/// MelmevoList.
/// </summary>
public class FriendGiftList : MelmevoList<CFriend>
{
}
