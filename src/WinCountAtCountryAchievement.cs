/*
 * Subscribes to the win-count event of the country at index countryId. It counts events whose
 * reported win total is at least winsCount and completes after requireActionCount of them.
 * countryId must be a valid index into PlayerData's countrys, or Listen and Unlisten throw.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "WinCountAtCountryAchievement", menuName = "Data/Achievements/Win Count At Country Achievement", order = 0)]
public class WinCountAtCountryAchievement : Achievement
{
    public int countryId;
    public int winsCount;

    private void AddValue(int curWinsCount)
    {
        // With winsCount 5 and requireActionCount 1, the event reporting the fifth win completes
        // it.
        if (!info.Completed && curWinsCount >= winsCount)
        {
            info.Value ++;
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
        if (PlayerData.instance != null)
        {
            if (!info.Completed)
                PlayerData.instance.countrys[countryId].OnAddWinCount += AddValue;
        }
    }

    public override void Unlisten()
    {
        if (PlayerData.instance != null)
        {
            PlayerData.instance.countrys[countryId].OnAddWinCount -= AddValue;
        }
    }
}
