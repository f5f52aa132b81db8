using UnityEngine;

/// <summary>
/// The friend window's list of friends; all its behaviour comes from MelmevoList.
/// </summary>
public class FriendList : MelmevoList<CFriend>
{
}
