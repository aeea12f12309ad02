/*
 * Hides this object when the Bot that owns it, tagged "bot", enters its trigger.
 */
using UnityEngine;

public class GreenCube : MonoBehaviour {

    public Bot ownerBot;

    private void OnTriggerEnter(Collider other) {
        if (other.tag == "bot" && other.GetComponent<Bot>() == ownerBot) {
            gameObject.SetActive(false);
        }
    }
}
