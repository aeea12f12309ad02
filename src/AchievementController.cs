/*
 * Shows a popup whenever any achievement in the player's achievements data completes. Start arms
 * every achievement's listeners and subscribes to each Completed event. OnDisable undoes both, so
 * it relies on Start having already set achievementsData.
 */
using UnityEngine;

public class AchievementController : MonoBehaviour
{
    private AchievementsData achievementsData;

    void Start()
    {
        achievementsData = PlayerData.instance.achievementsData;
        // Listeners are armed before the popup handler is attached.
        achievementsData.ListenAchievementChanges();

        for(int i = 0; i < achievementsData.achievements.Length; i++)
        {
            achievementsData.achievements[i].Completed += AchievementController_Completed;
        }
    }

    private void AchievementController_Completed(Achievement achievement)
    {
        ShowAchievement(achievement.sprite, achievement.localizationKeyName);
    }

    private void ShowAchievement(Sprite sprite, string name)
    {
        Debug.Log("show achievement poppup");
        // The popup text is fixed and is the same for every achievement.
        PoppupController.instance.poppup.Show("NEW ACHIEVEMENT UNLOCKED!");
    }

    void OnDisable()
    {
        achievementsData.UnlistenAchievementChanges();

        for (int i = 0; i < achievementsData.achievements.Length; i++)
        {
            achievementsData.achievements[i].Completed -= AchievementController_Completed;
        }
    }
}
