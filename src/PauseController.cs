/*
 * Shows or hides one assigned green zone object on request.
 */
using UnityEngine;

public class PauseController : MonoBehaviour {

    public GameObject GreenZone;

    public void ActivateGreenZone(bool activ) {
        GreenZone.SetActive(activ);
    }
}
