/*
 * Shows the missions of the selected battle location: the header image and name, then each slot's
 * global mission number, name and lock state. The next mission to play is tinted green and blinks,
 * earlier completed missions are orange and locked ones are grey. Each slot's AutoScaleButton is
 * restarted so its blink flag takes effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectLevelMenu : MonoBehaviour
{
    public Image BattleMapImage;
    public Text BattleMapText;
    public SelectLevelUIElement[] elements;

    public Color orange;
    public Color green;
    public Color grey;

    void Start()
    {
        SetStartInfo();
    }

    void SetStartInfo()
    {
    }
    void OnEnable()
    {
        UpdateInfo();
    }

    void UpdateInfo()
    {
        BattleMapImage.sprite = PlayerData.instance.countrys[PlayerData.instance.selectedCountry].battleMapInfos[PlayerData.instance.selectedLocationBattleId].avatar;
        BattleMapText.text = PlayerData.instance.countrys[PlayerData.instance.selectedCountry].battleMapInfos[PlayerData.instance.selectedLocationBattleId].name;
        for (int i = 0; i < elements.Length; i++)
        {
            // Converts the slot to a global mission index: with 3 missions per location and
            // location 2, slot 0 is mission 6, labelled MISSION 7.
            int realI = i + PlayerData.instance.selectedLocationBattleId * PlayerData.instance.battleInOneLocation;
            elements[i].id = realI;
            elements[i].idText.text = "MISSION " + (realI + 1).ToString();
            elements[i].nameText.text = PlayerData.instance.countrys[PlayerData.instance.selectedCountry].levelsInfos[realI].name;
            // A slot is open up to completed missions minus the location's first mission index;
            // with 7 completed, location 2 and 3 per location, 7 - 6 = 1 opens slots 0 and 1.
            bool value =  i <= PlayerData.instance.countrys[PlayerData.instance.selectedCountry].complitedMissions[PlayerData.instance.enemyCountry] - PlayerData.instance.selectedLocationBattleId * PlayerData.instance.battleInOneLocation;
            elements[i].lockGO.SetActive(!value);
            elements[i].idTextGO.SetActive(value);
            elements[i].selectButton.interactable = value;
            elements[i].nameTextGO.SetActive(value);
            if (value)
            {
                // The slot equal to that difference is the first uncompleted mission, the one to
                // play next.
                if (i == PlayerData.instance.countrys[PlayerData.instance.selectedCountry].complitedMissions[PlayerData.instance.enemyCountry] - PlayerData.instance.selectedLocationBattleId * PlayerData.instance.battleInOneLocation)
                {
                    elements[i].GetComponent<Image>().color = green;
                    elements[i].GetComponent<AutoScaleButton>().blinced = true;
                    // OnEnable is called again so the AutoScaleButton restarts with the new blink
                    // flag.
                    elements[i].GetComponent<AutoScaleButton>().OnEnable();
                }
                else
                {
                    elements[i].GetComponent<Image>().color = orange;
                    elements[i].GetComponent<AutoScaleButton>().blinced = false;
                    elements[i].GetComponent<AutoScaleButton>().OnEnable();
                }
            }
            else
            {
                elements[i].GetComponent<Image>().color = grey;
                elements[i].GetComponent<AutoScaleButton>().blinced = false;
                elements[i].GetComponent<AutoScaleButton>().OnEnable();
            }
        }
    }
}
