/*
 * On each enable, fills the profile panel from PlayerData. It shows the rank name, the win and
 * loss counts, gold earned and spent, the flag of the most-played country and experience progress
 * toward the next rank.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileMenu : MonoBehaviour
{

    public Text rankText;
    public Text winCountText;
    public Text loseCountText;
    public Text earnMoneyText;
    public Text spendMoneyText;
    public Image favoriteCountryImage;
    public Text toNextRankText;
    public Text expText;
    public Slider expSlider;

    void OnEnable()
    {
        // Levels start at 1, so level 1 reads ranks[0].
        rankText.text = PlayerData.instance.ranks[PlayerData.instance.GetPlayerLevel() - 1].ToUpper();
        winCountText.text = PlayerData.instance.countWins.ToString();
        loseCountText.text = PlayerData.instance.countLose.ToString();
        earnMoneyText.text = PlayerData.instance.earnedGoldForAchievement.ToString();
        spendMoneyText.text = PlayerData.instance.spendedGoldForAchievement.ToString();

        SetFavoriteCountryImage();
        SetToNextRankData();
    }

    void SetFavoriteCountryImage()
    {
        int maxCount = 0;
        int favoriteId = -1;
        for (int i = 0; i < PlayerData.instance.countrys.Length; i++)
        {
            // Because the comparison is >=, ties go to the later country; if every count is 0, the
            // last country is chosen.
            if (PlayerData.instance.countrys[i].battlesCount >= maxCount)
            {
                maxCount = PlayerData.instance.countrys[i].battlesCount;
                favoriteId = i;
            }
        }
        favoriteCountryImage.sprite = PlayerData.instance.countrys[favoriteId].flagSprite;

    }

    void SetToNextRankData()
    {
        // At or beyond the maximum level there is no next rank, so the progress text and slider
        // are hidden.
        if(PlayerData.instance.GetPlayerLevel() >= PlayerData.instance.playerMaxLevel)
        {
            toNextRankText.gameObject.SetActive(false);
            expText.gameObject.SetActive(false);
            expSlider.gameObject.SetActive(false);
        }
        else
        {
            toNextRankText.gameObject.SetActive(true);
            expText.gameObject.SetActive(true);
            expSlider.gameObject.SetActive(true);

            // Both values are floats so the slider division below yields a fraction rather than an
            // integer.
            float curEx = PlayerData.instance.GetExp();
            float exToNextLevel = PlayerData.instance.GetExpToNextLevel();
            expText.text = curEx.ToString() + "/" + exToNextLevel.ToString();
            // The slider shows the fraction reached: 150 of 300 experience gives 0.5.
            expSlider.value = curEx / exToNextLevel;
        }
    }

}
