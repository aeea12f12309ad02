/*
 * Holds an audio source, a distance threshold and a volume for AudioManager.PlayDistancedSound.
 */
using UnityEngine;

[System.Serializable]
public class DistancedAudioSource
{
    public AudioSource audioSource;
    public float distance;
    public float volume;
}
