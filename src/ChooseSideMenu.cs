/*
 * Fills each country-choice element once at start with its index and the flag and name of the
 * country at that same index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseSideMenu : MonoBehaviour
{
    public ChooseSideUIElement[] elements;
    // Start is called before the first frame update
    void Start()
    {
        SetStartInfo();
    }

    void SetStartInfo()
    {
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].id = i;
            // Index i links element i to country i, so countrys needs at least as many entries as
            // elements.
            elements[i].avatarImage.sprite = PlayerData.instance.countrys[i].flagSprite;
            elements[i].nameText.text = PlayerData.instance.countrys[i].name;
        }
    }

    void OnEnable()
    {
        UpdateInfo();
    }

    void UpdateInfo()
    {

    }

}
