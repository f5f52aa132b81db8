using UnityEngine;

/// <summary>
/// The friend window's list of friend requests received; all its behaviour comes from MelmevoList.
/// </summary>
public class FriendReceivedList : MelmevoList<CAddFriendRequest>
{
}
