/*
 * Starts loading the scene named in PlayerData.loadSceneName asynchronously and shows the
 * operation's progress on a slider every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    public Slider loadingSlider;

    AsyncOperation asyncO;

    void Start()
    {
        asyncO = SceneManager.LoadSceneAsync(PlayerData.instance.loadSceneName);
    }

    void Update()
    {
        loadingSlider.value = asyncO.progress;
    }
}
