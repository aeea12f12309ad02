/*
 * Asset holding the full list of achievements. It forwards Listen and Unlisten to each one and can
 * wipe their progress. ResetAchievements and ClearInfo do the same thing: they clear Completed and
 * Value and leave GiveRewardToPlayer as it is.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Achievements", menuName = "Data/Achievements Data", order = 4)]
public class AchievementsData : ScriptableObject
{
    public Achievement[] achievements;

    public void ListenAchievementChanges()
    {
        for(int i = 0; i < achievements.Length; i++)
        {
            achievements[i].Listen();
        }
    }

    public void UnlistenAchievementChanges()
    {
        for (int i = 0; i < achievements.Length; i++)
        {
            achievements[i].Unlisten();
        }
    }

    public void ResetAchievements()
    {
        for (int i = 0; i < achievements.Length; i++)
        {
            achievements[i].info.Completed =false;
            achievements[i].info.Value=0;
        }
    }

    internal void ClearInfo()
    {
        for (int i = 0; i < achievements.Length; i++)
        {
            achievements[i].info.Completed = false;
            achievements[i].info.Value = 0;
        }
    }
}
