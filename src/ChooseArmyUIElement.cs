/*
 * Serves as one slot in the army-buying list, holding the widgets ChooseArmyMenu fills, and
 * numbers its parameter rows at Start.
 */
using UnityEngine;
using UnityEngine.UI;
public class ChooseArmyUIElement : MonoBehaviour
{
    [HideInInspector]
    public ChooseArmyMenu chooseArmyMenu;
    public int id;

    public Text nameText;
    public Image avatarImage;
    public ParamUIElement[] paramUIElements;
    public Button selectButton;
    public Image selectImage;
    public Text costText;

    public Image elementPanelImage;
    void Start()
    {
        SetStartInfo();
    }

    void SetStartInfo()
    {
        for (int i = 0; i < paramUIElements.Length; i++)
        {
            paramUIElements[i].parentId = id;
            paramUIElements[i].id = i;
        }

        // The lambda reads id at click time, so it uses the index ChooseArmyMenu assigns even if
        // that comes after this listener is added.
        selectButton.onClick.AddListener(() => { chooseArmyMenu.SelectElement(id); AudioManager.instance.PlayTapSound(); });
    }
}
