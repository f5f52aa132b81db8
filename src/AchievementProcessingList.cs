/*
 * A MelmevoList of AchievementListData rows, which AchievementWindow fills with in-progress rows.
 */
using UnityEngine;

public class AchievementProcessingList : MelmevoList<AchievementListData>
{
}
