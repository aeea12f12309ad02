/*
 * Shows one row of the achievements list. GUIAchievementsMenu fills in the texts and then calls
 * SetAchievementState. That call picks the colours from the progress state and wires the claim
 * button. Claiming pays the reward, rebuilds the whole menu, which destroys this row, and
 * refreshes the money texts when a MenuController exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIAchievementEntry : MonoBehaviour
{
    [SerializeField]
    private Text achievementText;
    [SerializeField]
    private Text achievementCountText;
    [SerializeField]
    private Text goldText;
    [SerializeField]
    private Image goldImage;
    [SerializeField]
    private Image goldPanel;
    [SerializeField]
    private Image backImage;
    [SerializeField]
    private Button achievementButton;

    [SerializeField]
    private Color colorTextCompletedAchievement;
    [SerializeField]
    private Color colorOpenedAchievement;
    [SerializeField]
    private Color colorCompletedAchievement;
    [SerializeField]
    private Color colorClosedAchievement;

    private List<GameObject> instanceatedObjects = new List<GameObject>();

    public string GoldText
    {
        get { return goldText.text; }
        set { goldText.text = value; }
    }

    public string AchievementText
    {
        get { return achievementText.text; }
        set { achievementText.text = value; }
    }

    public string AchievementCountText
    {
        get { return achievementCountText.text; }
        set { achievementCountText.text = value; }
    }

    public void SetAchievementState(Achievement achievement, GUIAchievementsMenu menu)
    {
        // There are three states. A completed achievement with an unclaimed reward gets the opened
        // colour and the highlight text colour. A completed and claimed one gets the completed
        // colour. Anything incomplete gets the closed colour.
        if (achievement.info.Completed && achievement.info.GiveRewardToPlayer)
        {
            backImage.color = colorOpenedAchievement;
            achievementText.color = colorTextCompletedAchievement;
        }
        else if (achievement.info.Completed)
        {
            backImage.color = colorCompletedAchievement;
            achievementText.color = Color.white;
        }
        else
        {
            backImage.color = colorClosedAchievement;
            achievementText.color = Color.white;
        }

        // The gold widgets and the button are live only while a reward is pending, so each
        // completion can be claimed once.
        goldImage.enabled = achievement.info.GiveRewardToPlayer;
        goldText.enabled = achievement.info.GiveRewardToPlayer;
        goldPanel.enabled = achievement.info.GiveRewardToPlayer;
        achievementButton.interactable = achievement.info.GiveRewardToPlayer;

        // Clearing old listeners first keeps repeated calls on the same row from stacking handlers
        // that would pay more than once per click.
        achievementButton.onClick.RemoveAllListeners();
        achievementButton.onClick.AddListener(() =>
        {
            // The flag is cleared before the rebuild so the rebuilt list already shows the
            // achievement as claimed and sorts it accordingly.
            achievement.info.GiveRewardToPlayer = false;

            PlayerData.instance.AddMoney(achievement.rewardMoney);
            // This rebuild destroys every row, including this one.
            menu.SetupAchievementsContainer();

            if (MenuController.instance != null)
                MenuController.instance.UpdateMoneyTexts();
        });        
    }
}
