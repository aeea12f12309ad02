/*
 * Mission button that stores its global mission index, set by SelectLevelMenu, as the selected
 * battle and loads the game scene in default mode.
 */
using UnityEngine;
using UnityEngine.UI;
public class SelectLevelUIElement : MonoBehaviour
{
    public int id;
    public Button selectButton;
    public GameObject lockGO;
    public Text idText;
    public GameObject idTextGO;
    public Text nameText;
    public GameObject nameTextGO;
    void Start()
    {
        selectButton.onClick.AddListener(() =>
        {
            PlayerData.instance.selectedBattleId = id;
            MenuController.instance.LoadGameScene();
            AudioManager.instance.PlayTapSound();
        });
    }
}
