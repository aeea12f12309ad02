/*
 * Country-choice button whose click stores its index as the selected country, then derives the
 * enemy country and the next screen's army title from it and opens the enemy-or-upgrades menu.
 */
using UnityEngine;
using UnityEngine.UI;
public class ChooseSideUIElement : MonoBehaviour
{
    /// <summary>
    /// Assigned by ChooseSideMenu to this element's array index; hidden from the Inspector.
    /// </summary>
    [HideInInspector]
    public int id;
    public Button selectButton;
    public Image avatarImage;
    public Text nameText;
    public Text NextScreenName;
    void Start()
    {
        selectButton.onClick.AddListener(() =>
        {
            PlayerData.instance.selectedCountry = id;
            // SetEnemyCountry and SetContyName both read selectedCountry, so it has to be assigned
            // before them.
            SetEnemyCountry();
            SetContyName();
            MenuController.instance.ShowChooseEnemyORUpgradeMenu();
            AudioManager.instance.PlayTapSound();
        });
    }
    void SetContyName()
    {
        // Indexes other than 0, 1 and 2 leave the title text as it was.
        switch (PlayerData.instance.selectedCountry)
        {
            case 0:
                NextScreenName.text = "US ARMY";
                break;
            case 1:
                NextScreenName.text = "GERMAN ARMY";
                break;
            case 2:
                NextScreenName.text = "SOVIET RED ARMY";
                break;
        }
    }
    void SetEnemyCountry()
    {
        // Countries 0 and 2 both face country 1, and country 1 faces country 2; any other index
        // keeps the previous enemyCountry.
        switch (PlayerData.instance.selectedCountry)
        {
            case 0:
                PlayerData.instance.enemyCountry = 1;
                break;
            case 1:
                PlayerData.instance.enemyCountry = 2;
                break;
            case 2:
                PlayerData.instance.enemyCountry = 1;
                break;
        }
    }
}
