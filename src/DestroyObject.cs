/*
 * Starts a delay timer on every enable. When it ends, the GameObject is destroyed, or deactivated
 * if isNeedDeactivate is set so it can be enabled and timed again.
 */
using UnityEngine;

public class DestroyObject : MonoBehaviour {

    public float delay = 4;
    public bool isNeedDeactivate = false;
    private void OnEnable()
    {
        if (!isNeedDeactivate)
        {
            Destroy(gameObject, delay);
        }
        else
        {
            // Invoke finds Deactivate by its name, so that string must follow any rename.
            Invoke("Deactivate", delay);
        }
    }


    void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
