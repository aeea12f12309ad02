/*
 * Serializable settings for one time of day: light angle, colours, intensity, fog chance and
 * skybox.
 */
using System;
using UnityEngine;

[Serializable]
public class DayTimeState
{
    public float lightRotation;
    public Color ambientColor = Color.white;
    public Color lightColor = Color.white;
    public float intensity = 1;
    public float fogChance;
    public Material skybox;
}
