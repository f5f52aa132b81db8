/*
 * Opens the achievement window and keeps a badge showing how many achievements have a reward that
 * can be claimed. The badge starts hidden and changes only when UpdateAchievementCount is called
 * from elsewhere.
 */
using UnityEngine;

public class ChallengeButton : MonoBehaviour
{
    [SerializeField] UILabel _countLabel;
    public void Start()
    {
        NGUITools.SetActive(_countLabel.gameObject, false);
    }
    public void OnChallengeButtonClick()
    {
        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.ACHIEVEMENT);

        // Opening the window also drops any building selection: the indicator is deselected, the
        // placement dummy is removed and the build UI is flagged closed.
        BuildControl buildControl = FindObjectOfType<BuildControl>();
        if (buildControl != null)
        {
            GameObject dummy = buildControl.GetIndicatorObject();
            if (dummy != null)
                dummy.GetComponent<BuildingObject>().Deselect();

            buildControl.DeleteDummyObject();
            buildControl.SetOpenUI(false);
        }
    }
    public void UpdateAchievementCount()
    {
        int rewardCount = 0;
        var challengeData = ClassSingleton<CSVDataManager>.Instance.GetData("achievement");
        CAchievementManager manager = GSingleton<UserManager>.UniqueInstance.AchievementManager;
        CAchievement achievement = null;

        // Scans achievement types 1 up to MAX-1. Types missing from the dictionary, already
        // rewarded, or with a goal of -1 are skipped.
        for (int i = 1; i < (int)Constant.ACHIEVEMENT_TYPE.MAX; i++)
        {
            if (manager.dictAchievement.ContainsKey((Constant.ACHIEVEMENT_TYPE)i))
            {
                achievement = manager.dictAchievement[(Constant.ACHIEVEMENT_TYPE)i];
                if (achievement.btReceiveReward != 0)
                    continue;

                int goal = challengeData.GetIntValue(achievement.nID, "VALUE");
                if (goal == -1)
                    continue;

                // Reaching the goal counts as claimable: goals 10 and 5 with counts 12 and 3 give
                // a badge of 1.
                if (goal <= achievement.nCount)
                    rewardCount++;
            }
        }
        if (_countLabel != null)
        {
            if (rewardCount == 0)
                NGUITools.SetActive(_countLabel.gameObject, false);
            else
            {
                _countLabel.text = rewardCount.ToString();
                NGUITools.SetActive(_countLabel.gameObject, true);
            }
        }
    }
}
