/*
 * Turns its GameObject off three seconds after each time it is enabled.
 */
using UnityEngine;

public class YouCanPlace : MonoBehaviour
{
    private void OnEnable()
    {
        Invoke("Off",3);
    }

    void Off()
    {
        gameObject.SetActive(false);
    }
}
