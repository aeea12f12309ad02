/*
 * Serializable level entry with a name and location and battlefield indices.
 */
using UnityEngine;

[System.Serializable]
public class LevelInfo
{
    public string name;
    public int selectedLocationId;
    public int selectedBattleFieldId;
}
