/*
 * AddValue counts each call while the achievement is incomplete, with no condition beyond the
 * count, and completes at requireActionCount. Listen and Unlisten are overridden with empty
 * bodies.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "WinCountAchievement", menuName = "Data/Achievements/Win Count Achievement", order = 0)]
public class WinCountAchievement : Achievement
{
    private void AddValue()
    {
        if (!info.Completed)
        {
            info.Value++;

            if (info.Value >= requireActionCount)
            {
                info.Completed = true;
                info.GiveRewardToPlayer = true;
                AchievementCompleted(this);
            }
        }
    }

    public override void Listen()
    {
    }

    public override void Unlisten()
    {
    }
}
