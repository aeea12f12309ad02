/*
 * Holds one vehicle's data as edited in the inspector: its name, avatar sprite, prefab, starting
 * parameters, upgrade values, point cost and the usedDetectedRadius flag, which defaults to true.
 */
using UnityEngine;


[System.Serializable]
public class VehicleInfo
{
    public string name;
    public Sprite avatarSprite;
    public GameObject prefab;
    public float[] startParams;
    public int[] upgrades;
    public int pointsCost;
    public bool usedDetectedRadius = true;


    public VehicleInfo()
    {
    }
}
