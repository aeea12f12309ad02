/*
 * On each OnAddLevel event from PlayerData, this counts the event if the player's level is at
 * least targetLevel. It completes after requireActionCount counted events. With targetLevel 10 and
 * requireActionCount 1, reaching level 10 completes it.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "PlayerLevelAchievement", menuName = "Data/Achievements/Player Level Achievement", order = 0)]
public class PlayerLevelAchievement : Achievement
{
    public int targetLevel;

    private void AddValue()
    {
        if (!info.Completed && PlayerData.instance.GetPlayerLevel() >= targetLevel)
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
        if (PlayerData.instance != null)
        {
            // Completed achievements stay unsubscribed.
            if (!info.Completed)
                PlayerData.instance.OnAddLevel += AddValue;
        }
    }

    public override void Unlisten()
    {
        if (PlayerData.instance != null)
        {
            PlayerData.instance.OnAddLevel -= AddValue;
        }
    }
}
