/*
 * A pooled projectile. Awake caches its direct child objects. Initialize, called by the gun pool,
 * copies the muzzle's position and rotation and then activates the projectile and each cached
 * child.
 */
using UnityEngine;

public class ProjectileWithObjectPooling : MonoBehaviour {
    GameObject[] childsGOs;
    new Transform transform;

    private void Awake() {
        transform = GetComponent<Transform>();
        childsGOs = new GameObject[transform.childCount];
        for (int i = 0; i < transform.childCount; i++) {
            childsGOs[i] = transform.GetChild(i).gameObject;
        }
    }

    public void Initialize(Transform parent, float speed) {

        // Fetches the transform here in case Awake has not cached it yet.
        if (!transform) {
            transform = GetComponent<Transform>();
        }

        transform.position = parent.position;
        transform.rotation = parent.rotation;

        gameObject.SetActive(true);
        // Children are switched on again on every launch, so any that were hidden during an
        // earlier use reappear.
        for (int i = 0; i < childsGOs.Length; i++) {
            childsGOs[i].SetActive(true);
        }

    }
}
