/*
 * Builds the scrollable achievements list. Init must run before the first OnEnable, because it
 * creates the row list and fetches the data. Every enable, and every reward claim, rebuilds all
 * rows from scratch in sorted order.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class GUIAchievementsMenu : MonoBehaviour
{
    public Transform achievementsContainer;
    public GameObject achievementEntryPrefab;

    private List<GameObject> instanceatedObjects;
    private AchievementsData achievementsData;

    public void Init()
    {
        instanceatedObjects = new List<GameObject>();
        achievementsData = PlayerData.instance.achievementsData;

        RectTransform rt = achievementsContainer.GetComponent<RectTransform>();
        // The container's bottom edge is pushed down 130 units per achievement. For example, 10
        // achievements give offsetMin.y = -1300.
        rt.offsetMin = new Vector2(rt.offsetMin.x, achievementsData.achievements.Length * -130f);
    }

    public void OnEnable()
    {
        SetupAchievementsContainer();
    }

    public void OnDisable()
    {

    }

    public void SetupAchievementsContainer()
    {
        // FillAchievementsContainer also destroys and clears, so its own pass finds an empty list
        // after this call. Unity's Destroy is deferred to the end of the frame.
        ClearAchievementsContainers();
        FillAchievementsContainer();
    }
    
    private void FillAchievementsContainer()
    {
        for (int i = 0; i < instanceatedObjects.Count; i++)
        {
            Destroy(instanceatedObjects[i]);
        }

        instanceatedObjects.Clear();

        // Rows with unclaimed rewards come first, then completed ones, then the rest. LINQ
        // ordering is stable, so the asset order is kept within each group.
        var achivements = achievementsData.achievements.
            OrderByDescending(x => x.info.GiveRewardToPlayer).
            ThenByDescending(x => x.info.Completed);

        foreach (var achievement in achivements)
        {
            GameObject entryObject = Instantiate(achievementEntryPrefab, achievementsContainer, false);

            var entry = entryObject.GetComponent<GUIAchievementEntry>();
            entry.AchievementText = achievement.localizationKeyName;
            // Shows progress as current/required, for example 3/5.
            entry.AchievementCountText = achievement.info.Value + "/" + achievement.RequireActionCount;
            // The menu is passed in so that the row's claim button can trigger a full rebuild.
            entry.SetAchievementState(achievement, this);
            entry.GoldText = achievement.rewardMoney.ToString();

            instanceatedObjects.Add(entryObject);
        }
    }

    private void ClearAchievementsContainers()
    {
        for (int i = 0; i < instanceatedObjects.Count; i++)
        {
            Destroy(instanceatedObjects[i]);
        }

        instanceatedObjects.Clear();
    }
}
