using UnityEngine;

/// <summary>
/// Has no members of its own; all behaviour comes from MelmevoList over AchievementListData.
/// </summary>
public class AchievementDoneList : MelmevoList<AchievementListData>
{
}
