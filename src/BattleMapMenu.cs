/*
 * Each time the menu is enabled, unlocks the battle-map location buttons from the player's mission
 * progress against the chosen enemy. It turns blinking on for the unlocked ones and numbers each
 * element by its array index.
 */
using UnityEngine;
using UnityEngine.UI;
public class BattleMapMenu : MonoBehaviour
{
    public BattleMapUIElement[] elements;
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
        for (int i = 0; i < elements.Length; i++)
        {
            // Element i opens once missions completed against the enemy reach i times
            // battleInOneLocation; with 3 per location and 4 completed, elements 0 and 1 open (4
            // >= 3) and element 2 stays locked (4 < 6).
            bool value = PlayerData.instance.countrys[PlayerData.instance.selectedCountry].complitedMissions[PlayerData.instance.enemyCountry] >= (i) * PlayerData.instance.battleInOneLocation;
            elements[i].selectButton.interactable = value;
            elements[i].GetComponent<AutoScaleButton>().blinced = value;
            // Calling OnEnable again restarts the pulse and blink so the new flag applies while
            // the element is already active.
            elements[i].GetComponent<AutoScaleButton>().OnEnable();
            elements[i].id = i;
        }
    }
}
