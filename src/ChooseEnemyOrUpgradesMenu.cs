/*
 * On each enable, puts the selected country's avatar on the upgrades button and a fixed sprite on
 * the battle-map button.
 */
using UnityEngine;
using UnityEngine.UI;
public class ChooseEnemyOrUpgradesMenu : MonoBehaviour
{
    public Sprite worldAtWarSprite;
    public Image upgradesButtonImage;
    public Image battleMapButtonImage;

    void OnEnable()
    {
        UpdateInfo();
    }

    void UpdateInfo()
    {
        // Relies on selectedCountry having been set, which the side-choice button does before
        // opening this menu.
        upgradesButtonImage.sprite = PlayerData.instance.countrys[PlayerData.instance.selectedCountry].avatarSprite;
        battleMapButtonImage.sprite = worldAtWarSprite;
    }
}
