/*
 * Keeps a fixed pool of projectiles, created in Awake and parked at a distant stack position. Each
 * shot takes the first projectile whose GameObject is inactive and places it at the muzzle. A
 * projectile becomes available again only when its GameObject is deactivated. When every instance
 * is active, the shot does nothing and null is returned.
 */
using UnityEngine;

public class GunWithObjectPooling : MonoBehaviour {

    /// <summary>
    /// A distant point shared by all guns, where idle projectiles wait out of sight.
    /// </summary>
    public static Vector3 stackPosition = new Vector3(-9999, -9999, -9999);

    public ProjectileWithObjectPooling prefab;
    public ProjectileWithObjectPooling[] instances;
    private new Transform transform;

    public int maximumInstanceCount = 10;
    public bool isBullet = true;
    private float power = 10;

    private ProjectileWithObjectPooling instance;

    public Transform tr;
    public MeshRenderer trMech;

    void Awake() {
        transform = GetComponent<Transform>();
        instances = new ProjectileWithObjectPooling[maximumInstanceCount];
        for (int i = 0; i < maximumInstanceCount; i++) {
            // Bullets go under a shared bullets parent, so they do not move with the gun; other
            // projectiles stay children of this object.
            if (isBullet)
                instances[i] = Instantiate(prefab, stackPosition, Quaternion.identity, GameController.instance.bulletsParent);
            else
                instances[i] = Instantiate(prefab, stackPosition, Quaternion.identity, transform);
            // Only the component is disabled here; whether an instance is free depends solely on
            // its GameObject's active state.
            instances[i].enabled = false;
        }
    }

    public GameObject Shoot(Transform weaponEnd) {
        instance = GetNextAvailiableInstance();
        if (instance != null) {            
            instance.Initialize(weaponEnd, power);
            return instance.gameObject;
        }
        return null;
    }

    public GameObject Shootplayer(Transform weaponEnd,Vector3 target) {
        instance = GetNextAvailiableInstance();
        if (instance != null) {
            instance.Initialize(weaponEnd, power);
            // Moves the aim marker tr to the target and turns the projectile toward it, replacing
            // the muzzle rotation that Initialize just set.
            tr.position = target;
            instance.transform.LookAt(target);
            return instance.gameObject;
        }
        return null;
    }

    private ProjectileWithObjectPooling GetNextAvailiableInstance() {

        // Scans from the start, so lower slots are reused first.
        for (int i = 0; i < maximumInstanceCount; i++) {
            if (!instances[i].gameObject.activeSelf) {
                return instances[i];
            }
        }
        return null;
    }
}
