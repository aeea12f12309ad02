/*
 * Counts OnAllBattlesWin events from the game menu, but only while the player's selected country
 * equals countryId. Once requireActionCount wins have been counted it completes and flags the
 * reward as payable. Listen subscribes only when a GameController exists and the achievement is
 * incomplete.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "AllWinAtCountryAchievement", menuName = "Data/Achievements/All Win At Country Achievement", order = 0)]
public class AllWinAtCountryAchievement : Achievement
{
    public int countryId;

    private void AddValue()
    {
        if (!info.Completed)
        {
            // Wins in any other selected country leave the count unchanged.
            if (countryId == PlayerData.instance.selectedCountry)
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
    }

    public override void Listen()
    {
        if (GameController.instance != null)
        {
            if (!info.Completed)
                GameController.instance.gameMenu.OnAllBattlesWin += AddValue;
        }
    }

    public override void Unlisten()
    {
        if (GameController.instance != null)
        {
            GameController.instance.gameMenu.OnAllBattlesWin -= AddValue;
        }
    }
}
