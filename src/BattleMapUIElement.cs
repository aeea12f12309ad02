/*
 * Location button that stores its index, assigned by BattleMapMenu, as the selected location,
 * opens the level-selection menu and plays the tap sound.
 */
using UnityEngine;
using UnityEngine.UI;
public class BattleMapUIElement : MonoBehaviour
{
    public int id;
    public Button selectButton;
    void Start()
    {
        selectButton.onClick.AddListener(() =>
        {
            PlayerData.instance.selectedLocationBattleId = id;
            MenuController.instance.ShowSelectLevelMenu();
            AudioManager.instance.PlayTapSound();
        });
    }
}
