/*
 * Drives a bot's gun. Awake sets up the projectile pool, a muzzle-flash instance attached at the
 * muzzle end, and the shared crane scrollbar; the setters push damage, team and range onto every
 * pooled bullet. For AI use, RotateTurretToTarget turns the turret with tweens, and Fire flashes
 * and shoots straight from the muzzle. While the player controls the bot, Update keeps the aim
 * marker where the driving camera's centre ray lands and counts reload time, and PlayerFire shoots
 * at that point once reloaded.
 */
using UnityEngine;
using DG.Tweening;

public class Weapon : MonoBehaviour {

    /// <summary>
    /// Returns the signed angle in degrees from A to B about the axis. For example, with axis up, A
    /// forward and B right, the result is +90.
    /// </summary>
    static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis) {
        // Project A and B onto the plane orthogonal target axis
        dirA = dirA - Vector3.Project(dirA, axis);
        dirB = dirB - Vector3.Project(dirB, axis);

        // Find (positive) angle between A and B
        float angle = Vector3.Angle(dirA, dirB);

        // Return angle multiplied with 1 or -1
        return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0 ? -1 : 1);
    }

    Bot bot;

    public Transform weaponEndTransform;

    public GunWithObjectPooling pool;

    public Transform turretTransform;
    Tween rotateTween;
    public Transform turrentBarrelTransform;
    Tween rotateBarrelTween;
    Vector3 tempV3;

    public GameObject fireEffectGO;
    Transform tempExplosionTransform;
    GameObject tempExplosionGO;
    ParticleSystem[] tempExplosionParticles;
    Vector3 fireEffectRotation = new Vector3(90,0,0);

    float reloadTimer;

    public ManipulatorScrollbar craneScollbar;
    float angleAroundAxis;
    public float rotationSpeed = 50;
    public int emitRate = 3;


    float sensitivity = 1.0f;
    float minRot = -10;
    float maxRot = 10;
    float minRotBarrel = -360;
    float maxRotBarrel = 360;

    bool canFire = true;

    private void Awake() {
        // Any pool set in the Inspector is replaced by the GunWithObjectPooling on this object.
        pool = GetComponent<GunWithObjectPooling>();

        tempExplosionGO = Instantiate(fireEffectGO);
        tempExplosionTransform = tempExplosionGO.transform;
        tempExplosionTransform.SetParent(weaponEndTransform);
        tempExplosionTransform.localPosition = Vector3.zero;
        tempExplosionParticles = tempExplosionGO.GetComponentsInChildren<ParticleSystem>();
        // Sets the flash's DestroyObject delay just under the bot's reload; for example, reload 2
        // gives 1.95.
        tempExplosionGO.GetComponent<DestroyObject>().delay = GetComponent<Bot>().reload - 0.05f;
        tempExplosionGO.SetActive(false);

        bot = GetComponent<Bot>();

        // Every weapon shares the scrollbar held by GameController.
        craneScollbar = GameController.instance.craneScollbar;
    }

    private void Start() {

    }

    /// <summary>
    /// Relies on the pool's Awake having filled instances, each of which must carry a Bullet
    /// component.
    /// </summary>
    public void SetBulletDamage(float damage) {
        for (int i = 0; i < pool.instances.Length; i++) {
            pool.instances[i].GetComponent<Bullet>().damage = damage;
        }
    }

    public void SetBulletTeamId(int teamId) {
        for (int i = 0; i < pool.instances.Length; i++) {
            pool.instances[i].GetComponent<Bullet>().teamId = teamId;
        }
    }

    /// <summary>
    /// Tanks get at least 100, planes always 100, and artillery double its range. For example,
    /// artillery range 60 becomes 120, and tank range 80 becomes 100.
    /// </summary>
    public void SetBulletRange(float range, BotType botType) {
        switch (botType) {
            case BotType.Tank:
                if (range < 100) {
                    range = 100;
                }
                break;
            case BotType.Plane:
                range = 100;
                break;
            case BotType.Artillery:
                range *= 2;
                break;
            default:
                break;
        }
        for (int i = 0; i < pool.instances.Length; i++) {
            pool.instances[i].GetComponent<Bullet>().range = range;
        }
    }

    /// <summary>
    /// Kills any running turn so only the latest target drives the turret. The turret takes 99% of
    /// the duration and the barrel the final 1%.
    /// </summary>
    public void RotateTurretToTarget(Transform target, float duration) {
        if(rotateTween != null) {
            rotateTween.Kill();
        }

        tempV3 = target.position;

        // OnComplete runs only if the turn finishes; a Kill from a newer call cancels the barrel
        // aim.
        rotateTween = turretTransform.DOLookAt(tempV3, duration * 0.99f).OnComplete(()=> {
            if (rotateBarrelTween != null) {
                rotateBarrelTween.Kill();
            }
            // The barrel aims at the position stored when the turn started, not the target's current
            // position, so a target destroyed meanwhile is not read.
            rotateBarrelTween = turrentBarrelTransform.DOLookAt(tempV3, duration * 0.01f);
            
        });

    }

    /// <summary>
    /// The projectile leaves along the muzzle's current facing, so the turret should already point
    /// at the target. A null from an exhausted pool is not checked.
    /// </summary>
    public void Fire(Transform target) {
        tempExplosionGO.SetActive(true);
        for (int i = 0; i < tempExplosionParticles.Length; i++) {
            tempExplosionParticles[i].Emit(emitRate);
        }
        pool.Shoot(weaponEndTransform);
        
    }

    void Update() {
        // The driven tank aims where its camera looks and may fire again once its reload has passed.
        if (bot.controlByPlayer) {
            moveTarget();
            // The timer keeps counting past the reload; PlayerFire resets it to zero.
            reloadTimer += Time.deltaTime;
            if (reloadTimer >= bot.reload) {
                canFire = true;
            }
        }
    }

    /// <summary>
    /// Moves the local x angle toward minRot when the scrollbar value is below 0.5, or toward
    /// maxRot when it is above. A value of exactly 0.5 leaves the angle alone. localEulerAngles
    /// stays between 0 and 360, so a negative limit is used as 360 + limit when the angle sits
    /// above it; for example, minRot -10 becomes a target of 350.
    /// </summary>
    void RotateTransform(float minRot, float maxRot, Transform unit, ManipulatorScrollbar move) {
        float angle = 0;
        float tempMove = move.value;
        if (tempMove < 0.5f) {
            if (unit.transform.localEulerAngles.x > 360 + minRot) {
                angle = Mathf.Lerp(unit.transform.localEulerAngles.x, 360 + minRot, Time.deltaTime * sensitivity * 0.4f);
            } else {
                angle = Mathf.Lerp(unit.transform.localEulerAngles.x, minRot, Time.deltaTime * sensitivity * 2f);
            }
        } else if (tempMove > 0.5f) {
            if (unit.transform.localEulerAngles.x > 360 + minRot) {
                angle = Mathf.Lerp(unit.transform.localEulerAngles.x, 360 + maxRot, Time.deltaTime * sensitivity * 2f);
            } else {
                angle = Mathf.Lerp(unit.transform.localEulerAngles.x, maxRot, Time.deltaTime * sensitivity * 0.4f);
            }
        }

        if (angle != 0) {
            // Caps each call at 0.24 degrees; for example, a current angle of 355 with a Lerp
            // result of 354 becomes 354.76.
            if (angle - unit.localEulerAngles.x > 0.24f) {
                angle = unit.localEulerAngles.x + 0.24f;
            }
            else if (angle - unit.localEulerAngles.x < -0.24f) {
                angle = unit.localEulerAngles.x - 0.24f;
            }
            unit.localRotation = Quaternion.Euler(angle, unit.localEulerAngles.y, unit.localEulerAngles.z);
        }
    }

    /// <summary>
    /// Works like RotateTransform but on the y angle, driven by a signed input with a dead zone
    /// from -0.5 to 0.5.
    /// </summary>
    void RotateTransformY(float minRot, float maxRot, Transform unit, float move) {
        Debug.Log(move);
        float angle = 0;
        if (move < -0.5f) {
            if (unit.transform.localEulerAngles.y > 360 + minRot) {
                angle = Mathf.Lerp(unit.transform.localEulerAngles.y, 360 + minRot, Time.deltaTime * sensitivity * 0.4f);
            } else {
                angle = Mathf.Lerp(unit.transform.localEulerAngles.y, minRot, Time.deltaTime * sensitivity);
            }
        } else if (move > 0.5f) {
            if (unit.transform.localEulerAngles.y > 360 + minRot) {
                angle = Mathf.Lerp(unit.transform.localEulerAngles.y, 360 + maxRot, Time.deltaTime * sensitivity);
            } else {
                angle = Mathf.Lerp(unit.transform.localEulerAngles.y, maxRot, Time.deltaTime * sensitivity * 0.4f);
            }
        }

        if (angle != 0) {
            if (angle - unit.localEulerAngles.y > 0.24f) {
                angle = unit.localEulerAngles.y + 0.24f;
            }
            else if (angle - unit.localEulerAngles.y < -0.24f) {
                angle = unit.localEulerAngles.y - 0.24f;
            }
            unit.localRotation = Quaternion.Euler(unit.localEulerAngles.x, angle, unit.localEulerAngles.z);
        }
    }

    public void moveTarget()
    {

        RaycastHit hit;
        // Casts through the centre of the driving camera's view; the viewport z value does not
        // affect the ray.
        Ray ray = GameController.instance.battlePauseControler.rccCam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.5f));

        if (Physics.Raycast(ray, out hit, 500))
        {
            if (hit.collider) {
                pool.trMech.enabled = true;
                // The marker tr, drawn by trMech, sits at the hit point up to 500 units away; with
                // no hit it is hidden.
                pool.tr.position = hit.point;
            }
            else
            {
                pool.trMech.enabled = false;
            }
        }
        else
        {
            pool.trMech.enabled = false;
        }
    }

    public void PlayerFire()
    {
         // canFire is set again by Update after the bot's reload.
         if (canFire) {
            canFire = false;
            reloadTimer = 0;
            // Shoots at the point under the camera centre, or straight along the muzzle when
            // nothing within 500 units is hit.
            tempExplosionGO.SetActive(true);
            for (int i = 0; i < tempExplosionParticles.Length; i++) {
                tempExplosionParticles[i].Emit(emitRate);
            }
            RaycastHit fireRay;
            Ray ray = GameController.instance.battlePauseControler.rccCam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.5f));
            Debug.Log("MouseDown");
            if (Physics.Raycast(ray, out fireRay, 500)) {
                if (fireRay.collider) {
                    pool.Shootplayer(weaponEndTransform, fireRay.point);
                }
                else
                {
                    pool.Shoot(weaponEndTransform);
                }
            }
            else
            {
                pool.Shoot(weaponEndTransform);
            }
        }
    }

    /// <summary>
    /// Returns 1 or -1 depending on which side of fwd targetDir lies, relative to up, and 0 when
    /// they are collinear. For example, fwd forward, targetDir right and up up gives 1.
    /// </summary>
    public static float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up) {
        Vector3 perp = Vector3.Cross(fwd, targetDir);
        float dir = Vector3.Dot(perp, up);

        if (dir > 0.0) {
            return 1.0f;
        } else if (dir < 0.0) {
            return -1.0f;
        } else {
            return 0.0f;
        }
    }
}
