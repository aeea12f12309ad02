/*
 * Drives the army-buying screen. Each enable resets the point budget from PlayerData.pointsToBots,
 * and UpdateInfo fills the slot elements with the vehicles of the selected country. Slot i always
 * shows the country's vehicle i and parameter row j shows upgrade parameter j, so those data
 * arrays must be at least as long as the UI arrays. Start gives each slot its index and a
 * back-reference, which the slot uses to report clicks to SelectElement.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseArmyMenu : MonoBehaviour
{
    public int pointsCount;
    public Text pointsText;
    public Button StartBattleButton;

    public ChooseArmyUIElement[] elements;
    public int selectedElementId = -1;
    public GameObject chooseCountryPanelGO;
    public Text countryNameText;

    /// <summary>
    /// Budget at the moment of enabling; UpdateInfo compares it with pointsCount to tell how many
    /// points have gone since then.
    /// </summary>
    int startPoint;

    public Color interactableColor;
    public Color notInteractableColor;

    private Country tempC;

    public Color selectedColor;
    public Color unSelectedColor;
    public Color orangeSelected;

    void Start()
    {
        chooseCountryPanelGO.SetActive(PlayerData.instance.gameType == GameType.Sandbox);
        SetStartInfo();
    }

    void SetStartInfo()
    {
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].chooseArmyMenu = this;
            elements[i].id = i;
        }
    }

    void OnEnable()
    {
        pointsCount = PlayerData.instance.pointsToBots;
        startPoint = pointsCount;

        UpdateInfo();
    }

    public void UpdateInfo()
    {
        pointsText.text = pointsCount.ToString() + " PTS";

        tempC = PlayerData.instance.countrys[PlayerData.instance.selectedCountry];

        countryNameText.text = PlayerData.instance.countrys[PlayerData.instance.selectedCountry].name;
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].nameText.text = tempC.possibleVehicles[i].name;
            elements[i].avatarImage.sprite = tempC.possibleVehicles[i].avatarSprite;
            elements[i].costText.text = tempC.possibleVehicles[i].pointsCost.ToString() + " PTS";
            for (int j = 0; j < elements[i].paramUIElements.Length; j++)
            {
                elements[i].paramUIElements[j].paramNameText.text = PlayerData.instance.upgradeParams[j].name;
                // The displayed value is the base plus bought upgrades times the step: a start of
                // 10 with 2 upgrades and an increment of 1.5 gives 13.
                float f = tempC.possibleVehicles[i].startParams[j] + tempC.possibleVehicles[i].upgrades[j] * PlayerData.instance.upgradeParams[j].increment;
                // Only the defence with a value strictly between 0 and 2 is shown scaled by 100,
                // so 0.7 is displayed as 70.
                if (f < 2 && f > 0 && j == (int)VehicleParamType.Defence)
                {
                    f *= 100;
                }
                elements[i].paramUIElements[j].curValueParamText.text = f.ToString();
            }

            // Slots the player cannot afford are tinted and made unclickable, and this is
            // rechecked on every UpdateInfo call.
            if (tempC.possibleVehicles[i].pointsCost > pointsCount)
            {
                elements[i].selectButton.interactable = false;
                elements[i].elementPanelImage.color = notInteractableColor;
            }
            else
            {
                elements[i].selectButton.interactable = true;
                elements[i].elementPanelImage.color = interactableColor;
            }

            // The start button appears only when team 0 has at least one bot and at least 300
            // points have gone since enable. A budget of 1000 falling to 650 means 350 spent, so
            // the button shows.
            StartBattleButton.gameObject.SetActive(GameController.instance.botController.teamsInfos[0].botsPlanes.Count +
                                                    GameController.instance.botController.teamsInfos[0].botsTanks.Count +
                                                    GameController.instance.botController.teamsInfos[0].botsArts.Count > 0 && startPoint - pointsCount >= 300);
        }
    }

    public void SelectElement(int id)
    {
        selectedElementId = id;
        // Resetting every panel to unSelectedColor also replaces the affordability tint from
        // UpdateInfo until UpdateInfo runs again.
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].selectImage.color = unSelectedColor;
            elements[i].elementPanelImage.color = unSelectedColor;
        }
        elements[id].selectImage.color = orangeSelected;
        elements[id].elementPanelImage.color = orangeSelected;
    }

    public bool CheckIsHaveMoneyToSeletItem()
    {
        // Uses tempC from the last UpdateInfo call; with no selection (-1) it returns false.
        if (selectedElementId >= 0)
        {
            return tempC.possibleVehicles[selectedElementId].pointsCost <= pointsCount;
        }
        else
        {
            return false;
        }
    }

    public void OnArrowButtonClick(int turn)
    {
        // The index wraps around: with 3 countries, 2 + 1 becomes 0 and 0 - 1 becomes 2. Any step
        // past the end lands on 0 rather than wrapping by remainder.
        PlayerData.instance.selectedCountry += turn;
        if (PlayerData.instance.selectedCountry >= PlayerData.instance.countrys.Length)
        {
            PlayerData.instance.selectedCountry = 0;
        }
        else if (PlayerData.instance.selectedCountry < 0)
        {
            PlayerData.instance.selectedCountry = PlayerData.instance.countrys.Length - 1;
        }

        UpdateInfo();
    }
}
