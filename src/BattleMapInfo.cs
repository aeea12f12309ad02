/*
 * Serializable battle map entry holding an avatar sprite, a name, and win and lose rewards.
 */
using System;
using UnityEngine;

[Serializable]
public class BattleMapInfo
{
    public Sprite avatar;
    public string name;
    public int winReward;
    public int loseReward;
}
