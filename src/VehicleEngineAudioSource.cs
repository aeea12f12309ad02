/*
 * Holds an engine sound source with its peak volume, silence distance and current distances;
 * AudioManager sets its volume each late frame from the nearest distance.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class VehicleEngineAudioSource
{
    public AudioSource audioSource;
    public float maxVolume;
    public float maxDistance = 100;
    public List<float> distances = new List<float>();
}
