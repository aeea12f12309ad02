/*
 * Acts as a single sound hub: the first instance survives scene loads and any later copy destroys
 * itself. Other code asks for sounds by a piece of a clip name. Background music and one-shot
 * effects use two dedicated sources, and distance-based effects go to sources chosen by a distance
 * threshold. Each late frame it sets every vehicle engine source's volume from the nearest
 * distance listed for it. ClearVehicleAudios empties those lists, which
 * GameMenuController.LoadScene does before loading a scene.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public AudioSource backgroundAudioSource;
    public AudioSource otherAudioSource;
    public AudioClip[] backgroundClips;
    public AudioClip[] clips;
    public DistancedAudioSource[] distancedAudios;
    public VehicleEngineAudioSource[] vehicleAuidoSources;

    public float volumeInGame = 0.5f;
    public float volumeInMenu = 0.8f;
    public float delayBeforeFinalSound = 0.3f;

    float tempF;

    bool isFind;

    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);

            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void ClearVehicleAudios()
    {
        for (int i = 0; i < vehicleAuidoSources.Length; i++)
        {
            vehicleAuidoSources[i].distances.Clear();
        }
    }

    void Start()
    {

    }

    void LateUpdate()
    {
        // Volume falls linearly with the nearest distance, and the search starts at maxDistance so
        // entries beyond it count as silent. Example: with maxDistance 100, maxVolume 0.8 and
        // distances {70, 40}, tempF ends at 40 and the volume is (1 - 0.4) * 0.8 = 0.48. An empty
        // list mutes the source.
        for (int i = 0; i < vehicleAuidoSources.Length; i++)
        {
            if (vehicleAuidoSources[i].distances.Count > 0)
            {
                tempF = vehicleAuidoSources[i].maxDistance;
                for (int j = 0; j < vehicleAuidoSources[i].distances.Count; j++)
                {
                    if (vehicleAuidoSources[i].distances[j] < tempF)
                    {
                        tempF = vehicleAuidoSources[i].distances[j];
                    }
                }
                vehicleAuidoSources[i].audioSource.volume = (1 - (tempF / vehicleAuidoSources[i].maxDistance)) * vehicleAuidoSources[i].maxVolume;
            }
            else
            {
                vehicleAuidoSources[i].audioSource.volume = 0;
            }
        }
    }

    public void PlayBackgroundSound(string soundName)
    {
        // Takes the first clip whose name contains the given text, so "ingame" also matches any
        // longer name holding it. If nothing matches, the current clip is left as it was.
        for (int i = 0; i < backgroundClips.Length; i++)
        {
            if (backgroundClips[i].name.Contains(soundName))
            {
                backgroundAudioSource.clip = backgroundClips[i];
                backgroundAudioSource.Play();
                break;
            }
        }
    }

    public void PlayMenuBackgroundSound()
    {
        PlayBackgroundSound("menuMusic");
        backgroundAudioSource.volume = volumeInMenu;
    }

    public void PlayIngameBackgroundSound()
    {
        PlayBackgroundSound("ingame");
        backgroundAudioSource.volume = volumeInGame;
    }

    public void StopBackgroundSound()
    {
        backgroundAudioSource.Stop();
    }

    public void PlaySound(string soundName)
    {
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i].name.Contains(soundName))
            {
                otherAudioSource.PlayOneShot(clips[i]);
                break;
            }
        }
    }

    public void PlayTapSound()
    {
        PlaySound("tap");
    }

    public void PlayDistancedSound(string soundName, float distance)
    {
        isFind = false;
        // For the first matching clip, every distanced source whose threshold is at least the
        // distance plays it and takes its own volume. Example: with thresholds 20, 50 and 100, a
        // distance of 30 plays on the 50 and 100 sources. If no threshold is large enough, the
        // loop goes on to the next clip whose name matches.
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i].name.Contains(soundName))
            {
                for (int j = 0; j < distancedAudios.Length; j++)
                {
                    if (distance <= distancedAudios[j].distance)
                    {
                        distancedAudios[j].audioSource.PlayOneShot(clips[i]);
                        distancedAudios[j].audioSource.volume = distancedAudios[j].volume;
                        isFind = true;
                    }
                }
                if (isFind)
                {
                    break;
                }
            }
        }
    }

    public void PlayTankExplosionSound(float distance)
    {
        PlayDistancedSound("explosion_at_tank", distance);
    }

    public void PlayPlaneExplosionSound(float distance)
    {
        PlayDistancedSound("explosion_in_air", distance);
    }

    public void PlayShotSound(float distance)
    {
        PlayDistancedSound("shot", distance);
    }

    public void PlayFinalSound(bool isWin)
    {
        // Stops every active AudioSource in the scene, music included, then plays the result clip
        // after the delay. Invoke finds PlayWinSound and PlayLoseSound by their string names, so
        // renaming them silences this.
        StopAllAudioSource();
        if (isWin)
        {
            Invoke("PlayWinSound", delayBeforeFinalSound);
        }
        else
        {
            Invoke("PlayLoseSound", delayBeforeFinalSound);
        }
    }

    void PlayWinSound()
    {
        PlaySound("win");
    }

    void PlayLoseSound()
    {
        PlaySound("lose");
    }

    public void StopAllAudioSource()
    {
        AudioSource[] sources = GameObject.FindObjectsOfType<AudioSource>();
        for (int i = 0; i < sources.Length; i++)
        {
            sources[i].Stop();
        }
    }
}
