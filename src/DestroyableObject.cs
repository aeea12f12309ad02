/*
 * On any trigger contact, takes an object from the location's particle pool, shows it one unit
 * above this object, then destroys this object.
 */
using UnityEngine;

public class DestroyableObject : MonoBehaviour
{
    private GameObject tempGO;

    private Vector3 tempRot;


    private void OnTriggerEnter(Collider other)
    {
        tempGO = GameController.instance.locationController.destroyParticlesPool.Shoot(transform);
        // If the pool returns null, the object is still destroyed, just without an effect.
        if (tempGO != null)
        {
            tempGO.transform.position = transform.position + Vector3.up * 1;
            tempGO.SetActive(true);
        }

        Destroy(gameObject);
    }
}
