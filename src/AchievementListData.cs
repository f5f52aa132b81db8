/*
 * Holds one achievement list row: its CSV ID, its group, and the player's progress record or null.
 */
using UnityEngine;

public class AchievementListData
{
	public AchievementListData() {
		ID = 0;
		AchievementGroup = Constant.ACHIEVEMENT_TYPE.ACHIEVEMENT_TYPE_NONE;
		AchievementData = null;
	}
	public int ID { get; set; }
	public Constant.ACHIEVEMENT_TYPE AchievementGroup { get; set; }
	public CAchievement AchievementData { get; set; }
}
