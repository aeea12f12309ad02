/*
 * Each time PlayerData raises OnAddMoney, this checks whether earnedGoldForAchievement has reached
 * moneyCount and counts the event if it has. With requireActionCount 1, the first money addition
 * after the total crosses the threshold completes it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CountOfEarnedMoneyAchievement", menuName = "Data/Achievements/Count Of Earned Money Achievement", order = 0)]
public class CountOfEarnedMoneyAchievement : Achievement
{
    public float moneyCount;

    private void AddValue()
    {
        // The comparison is float against the player's earned total.
        if (!info.Completed && PlayerData.instance.earnedGoldForAchievement >= moneyCount)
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
            if (!info.Completed)
                PlayerData.instance.OnAddMoney += AddValue;
        }
    }

    public override void Unlisten()
    {
        if (PlayerData.instance != null)
        {
            PlayerData.instance.OnAddMoney -= AddValue;
        }
    }
}
