/*
 * Counts OnMaxUpgradeLevel events from the upgrades menu whose id equals paramId. It completes
 * after requireActionCount matches. For example, with paramId 2, events for id 0 or 1 are ignored.
 * Listen subscribes only when the MenuController exists and the achievement is incomplete.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "MaxLevelUpgradeAchievement", menuName = "Data/Achievements/Max Level Upgrade Achievement", order = 0)]
public class MaxLevelUpgradeAchievement : Achievement
{
    public int paramId;

    private void AddValue(int id)
    {
        if (!info.Completed && id == paramId)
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
        if(MenuController.instance != null)
        {
            if (!info.Completed)
                MenuController.instance.upgradesMenu.OnMaxUpgradeLevel += AddValue;
        }
    }

    public override void Unlisten()
    {
        if (MenuController.instance != null)
        {
            MenuController.instance.upgradesMenu.OnMaxUpgradeLevel -= AddValue;
        }
    }
}
