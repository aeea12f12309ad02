/*
 * Counts upgrade events whose reported minimum level is at least targetLevel, and completes after
 * requireActionCount such events. For example, with targetLevel 5 and requireActionCount 1, the
 * first event carrying 5 or more completes it. Listen subscribes only when the MenuController
 * exists and the achievement is not yet complete.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AllLevelUpgradeAchievement", menuName = "Data/Achievements/All Level Upgrade Achievement", order = 0)]
public class AllLevelUpgradeAchievement : Achievement
{
    public int targetLevel;

    private void AddValue(int curMinLevel)
    {
        if (!info.Completed && curMinLevel >= targetLevel)
        {
            info.Value++;

            if(info.Value >= requireActionCount)
            {
                info.Completed = true;
                info.GiveRewardToPlayer = true;
                AchievementCompleted(this);
            }
        }
    }

    public override void Listen()
    {
        if(MenuController.instance != null)
        {
            if (!info.Completed)
                MenuController.instance.upgradesMenu.OnUpgradeCheckMinLevel += AddValue;
        }
    }

    public override void Unlisten()
    {
        if (MenuController.instance != null)
        {
            // Unsubscribing runs even when Listen never subscribed; removing a handler that is
            // absent from a C# event does nothing.
            MenuController.instance.upgradesMenu.OnUpgradeCheckMinLevel -= AddValue;
        }
    }
}
