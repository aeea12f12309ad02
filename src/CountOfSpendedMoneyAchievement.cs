/*
 * Counts OnAddMoney events from PlayerData that occur once spendedGoldForAchievement is at least
 * moneyCount. It completes after requireActionCount such events. The threshold is therefore only
 * checked when PlayerData raises OnAddMoney.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "CountOfSpendedMoneyAchievement", menuName = "Data/Achievements/Count Of Spended Money Achievement", order = 0)]
public class CountOfSpendedMoneyAchievement : Achievement
{
    public int moneyCount;

    private void AddValue()
    {
        if (!info.Completed && PlayerData.instance.spendedGoldForAchievement >= moneyCount)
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
            // Completed achievements are not subscribed again.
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
