/*
 * Serializable per-country progress and content data. Setting winCount stores the value and, if a
 * listener is subscribed, invokes OnAddWinCount with the new count.
 */
using System;
using UnityEngine;

[Serializable]
public class Country
{
    public string name;
    public Sprite flagSprite;
    public Sprite avatarSprite;
    public int[] complitedMissions;
    public VehicleInfo[] possibleVehicles;
    public LevelInfo[] levelsInfos;
    public BattleMapInfo[] battleMapInfos;
    public int spendedMoneyForUpgrades;
    public int battlesCount;
    /// <summary>
    /// Kept private so that changes go through winCount, which raises the event.
    /// </summary>
    private int _winCount;
    public Action<int> OnAddWinCount;
    public int[] SandBoxBattleCount = new int[3];

    public int winCount
    {
        get { return _winCount; }
        set
        {
            _winCount = value; 
            if(OnAddWinCount != null)
                OnAddWinCount.Invoke(_winCount);
        }
    }
}
