/*
 * Lists the selected country's vehicles with each parameter's current value, per-step increment
 * and next upgrade cost, and handles buying an upgrade. A purchase spends gold, raises that
 * parameter's step, redraws the panel and saves. It then raises the max-level and minimum-level
 * callbacks. UpdateInfo caches the country in tempC and the click handler reads it, so the panel
 * has to be drawn before a purchase.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class UpgradesMenu : MonoBehaviour
{
    public UpgradesUIElement[] elements;
    /// <summary>
    /// Holds the country last drawn by UpdateInfo; purchases apply to its vehicles.
    /// </summary>
    Country tempC;
    /// <summary>
    /// Receives the parameter index when a purchase reaches that parameter's step limit.
    /// </summary>
    public Action<int> OnMaxUpgradeLevel;
    /// <summary>
    /// Receives the lowest upgrade step among the bought vehicle's parameters after every purchase.
    /// </summary>
    public Action<int> OnUpgradeCheckMinLevel;

    void Start()
    {
        SetStartInfo();
    }

    void SetStartInfo()
    {
        for (int i = 0; i < elements.Length; i++)
        {
            // Element i shows possibleVehicles[i] in UpdateInfo.
            elements[i].id = i;
        }
    }
    void OnEnable()
    {
        MenuController.instance.UpdateMoneyTexts();
        UpdateInfo();
    }
    public void UpdateInfo()
    {
        tempC = PlayerData.instance.countrys[PlayerData.instance.selectedCountry];
        int cost;
        string symbol;
        float value;
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].nameText.text = tempC.possibleVehicles[i].name;
            elements[i].avatarImage.sprite = tempC.possibleVehicles[i].avatarSprite;
            for (int j = 0; j < elements[i].upgradeParamElements.Length; j++)
            {
                elements[i].upgradeParamElements[j].paramNameText.text = PlayerData.instance.upgradeParams[j].name;
                // The shown value is base plus steps times increment: base 10 with 2 steps of 1.5
                // gives 13.
                value = tempC.possibleVehicles[i].startParams[j] + tempC.possibleVehicles[i].upgrades[j] * PlayerData.instance.upgradeParams[j].increment;
                // Reload times between 0 and 2 are shown times 100, so 0.8 appears as 80.
                if (value < 2 && value > 0 && j == (int)VehicleParamType.ReloadingTime)
                {
                    value *= 100;
                }
                elements[i].upgradeParamElements[j].curValueParamText.text = value.ToString();

                value = PlayerData.instance.upgradeParams[j].increment;
                if (value > 0)
                {
                    symbol = "+";
                }
                else
                {
                    symbol = string.Empty;
                }
                // Increments between 0 and 0.1 are shown times 100, so 0.05 becomes +5; negative
                // values get no symbol because ToString already prints their minus sign.
                if (value < 0.1 && value > 0)
                {
                    value *= 100;
                }
                elements[i].upgradeParamElements[j].incrementValueParamText.text = symbol + value.ToString();


                // Cost grows linearly with steps taken: start cost 100, step cost 50 and 2 steps
                // give 200.
                cost = PlayerData.instance.upgradeParams[j].startCost + PlayerData.instance.upgradeStepCost * tempC.possibleVehicles[i].upgrades[j];
                elements[i].upgradeParamElements[j].upgradeCostText.text = cost.ToString();
                // The button is clickable only when the player has at least the cost in gold.
                elements[i].upgradeParamElements[j].buyUpgradeButton.interactable = cost <= PlayerData.instance.gold;
                if (j == (int)VehicleParamType.DetectedRadius)
                {
                    // Vehicles that do not use a detection radius have that whole row hidden.
                    bool active = tempC.possibleVehicles[i].usedDetectedRadius;
                    elements[i].upgradeParamElements[j].buyUpgradeButton.gameObject.SetActive(active);
                    elements[i].upgradeParamElements[j].curValueParamText.gameObject.SetActive(active);
                    elements[i].upgradeParamElements[j].incrementValueParamText.gameObject.SetActive(active);
                    elements[i].upgradeParamElements[j].paramNameText.gameObject.SetActive(active);
                }
                Debug.Log(j + "   " + (tempC.possibleVehicles[i].upgrades[j] < PlayerData.instance.upgradeParams[j].stepsCount));
                // Runs after the detection-radius block, so reaching the step limit hides the buy
                // button even where that block showed it; a radius the vehicle does not use stays hidden.
                bool canUpgrade = tempC.possibleVehicles[i].upgrades[j] < PlayerData.instance.upgradeParams[j].stepsCount
                    && (j != (int)VehicleParamType.DetectedRadius || tempC.possibleVehicles[i].usedDetectedRadius);
                elements[i].upgradeParamElements[j].buyUpgradeButton.gameObject.SetActive(canUpgrade);
                elements[i].upgradeParamElements[j].incrementValueParamText.gameObject.SetActive(canUpgrade);
            }
        }
    }

    public void OnUpgradeButtonClick(int vehicleId, int paramId)
    {
        // Uses the same formula as UpdateInfo, before the step is incremented, so the player pays
        // the price that was displayed.
        int cost = PlayerData.instance.upgradeParams[paramId].startCost + PlayerData.instance.upgradeStepCost * tempC.possibleVehicles[vehicleId].upgrades[paramId];

        tempC.spendedMoneyForUpgrades += cost;
        PlayerData.instance.AddMoney(-cost);
        MenuController.instance.UpdateMoneyTexts();
        tempC.possibleVehicles[vehicleId].upgrades[paramId]++;

        // Redrawing after the increment updates the value, cost and button states for the new
        // step.
        UpdateInfo();
        PlayerData.instance.SaveData();
        if (tempC.possibleVehicles[vehicleId].upgrades[paramId] >= PlayerData.instance.upgradeParams[paramId].stepsCount)
        {
            if (OnMaxUpgradeLevel != null)
                OnMaxUpgradeLevel(paramId);
        }
        if (OnUpgradeCheckMinLevel != null)
        {
            // Starts at 1000 and lowers it to the smallest step: steps 2, 0, 3 give 0; an empty
            // upgrades array would pass 1000.
            int minLevel = 1000;
            for (int i = 0; i < tempC.possibleVehicles[vehicleId].upgrades.Length; i++)
            {
                if (tempC.possibleVehicles[vehicleId].upgrades[i] < minLevel)
                {
                    minLevel = tempC.possibleVehicles[vehicleId].upgrades[i];
                }
            }
            OnUpgradeCheckMinLevel(minLevel);
        }
    }
}
