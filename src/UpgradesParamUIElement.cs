/*
 * Buy button for one vehicle parameter. Its click hands the vehicle index parentId and the
 * parameter index id, both set by UpgradesUIElement, to the upgrades menu's purchase handler.
 */
using UnityEngine;
using UnityEngine.UI;
public class UpgradesParamUIElement : MonoBehaviour
{
    public int id;
    public int parentId;
    public Text paramNameText;
    public Text curValueParamText;
    public Text incrementValueParamText;
    public Button buyUpgradeButton;
    public Text upgradeCostText;

    public void Start()
    {
        buyUpgradeButton.onClick.AddListener(() =>
        {
            MenuController.instance.upgradesMenu.OnUpgradeButtonClick(parentId, id);
            AudioManager.instance.PlayTapSound();
        });
    }
}
