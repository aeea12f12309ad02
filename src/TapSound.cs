/*
 * Plays AudioManager's tap sound whenever the Button on this object is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapSound : MonoBehaviour
{
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => { AudioManager.instance.PlayTapSound(); });
    }
}
