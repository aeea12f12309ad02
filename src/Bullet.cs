/*
 * Simulates a shot or bomb whose outcome is decided up front. On each enable it casts along its
 * whole path and damages the first enemy bot hit, or every enemy in the blast sphere for a bomb,
 * after the flight time. It also schedules its own deactivation for when it would arrive. Update
 * only moves the visual along the chosen direction, and Deactivate shows the explosion and
 * disables the object.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public int teamId;
    public float speed = 50.0f;
    public float range = 100.0f;
    public float bombRadius = 5.0f;
    public GameObject[] explosions;
    public int emitRate = 3;
    [HideInInspector] public float damage;
    private Transform transform;
    public bool isBomb;
    private RaycastHit hit;
    private RaycastHit[] hits;
    private Bot hitedBot;
    private Vector3 forwardDirection;
    private Transform tempExplosionTransform;
    private GameObject tempExplosionGO;
    private ParticleSystem[] tempExplosionParticles;

    private void Awake()
    {
        transform = GetComponent<Transform>();
        // One explosion object is made per bullet and reused on every deactivation.
        tempExplosionGO = Instantiate(explosions[Random.Range(0, explosions.Length)]);
        tempExplosionTransform = tempExplosionGO.transform;
        tempExplosionParticles = tempExplosionGO.GetComponentsInChildren<ParticleSystem>();
        tempExplosionGO.SetActive(false);
    }

    private void OnEnable()
    {
        forwardDirection = transform.forward;
        if(isBomb)
        {
            // A bomb falls steeply: forward (0,0,1) gives (0,-7,1) normalised, about
            // (0,-0.99,0.14).
            forwardDirection = (transform.forward + Vector3.down * 7).normalized;
        }

        if(!isBomb)
        {
            // Shots see only colliders on the Bot and BotPlane layers, so destroyed bots, moved to
            // DestroyedBot, are passed through.
            hits = Physics.RaycastAll(transform.position, forwardDirection, range,
            1 << LayerMask.NameToLayer("Bot") | 1 << LayerMask.NameToLayer("BotPlane")
            );
            // RaycastAll gives its hits in no order; nearest first, so the shot stops at the first bot.
            System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
        }
        else
        {
            // A bomb that finds nothing within range bursts where its flight ends.
            if (!Physics.Raycast(transform.position, forwardDirection, out hit, range))
            {
                hit.point = transform.position + forwardDirection * range;
            }
            // Catches Bot-layer colliders within bombRadius of the impact point over a one-unit
            // sweep; BotPlane is not in this mask.
            hits = Physics.SphereCastAll(hit.point, bombRadius, Vector3.one, 1.0f,
            1 << LayerMask.NameToLayer("Bot")
            );
        }
       

        float distanceToTarget;
        float timeToDestroyTarget;
        if (hits.Length > 0)
        {
            for (int i = 0; i < hits.Length; i++)
            {
                hitedBot = hits[i].collider.GetComponentInParent<Bot>();

                // Same-team hits are skipped. If the last hit is friendly, the bullet flies its
                // full range, or to the impact point for a bomb, before deactivating.
                if (hitedBot.teamId == teamId)
                {
                    if (i == hits.Length - 1)
                    {
                        if(!isBomb)
                        {
                            distanceToTarget = range;
                        }
                        else
                        {
                            distanceToTarget = (transform.position - hit.point).magnitude;
                        }

                        timeToDestroyTarget = distanceToTarget / speed;
                        Invoke("Deactivate", timeToDestroyTarget);
                    }
                    continue;
                }

                if(!isBomb)
                {
                    distanceToTarget = (transform.position - hits[i].point).magnitude;
                }
                else
                {
                    distanceToTarget = (transform.position - hit.point).magnitude;
                }               

                // Travel time delays the damage: 50 units at speed 50 takes 1 second. A shot stops
                // at its first enemy, while a bomb damages each one.
                timeToDestroyTarget = distanceToTarget / speed;
                DamagetTarget(hitedBot, timeToDestroyTarget);
                if(!isBomb)
                    break;
            }
        }
        else
        {
            if(!isBomb)
            {
                distanceToTarget = range;
            }
            else
            {
                distanceToTarget = (transform.position - hit.point).magnitude;
            }

            timeToDestroyTarget = distanceToTarget / speed;
            Invoke("Deactivate", timeToDestroyTarget);
        }
    }

    void Update()
    {
        transform.position += forwardDirection * Time.deltaTime * speed;
    }

    /// <summary>
    /// Damage lands through Bot.AddArmor after the delay, which is where defence is applied.
    /// </summary>
    void DamagetTarget(Bot enemyBot, float destroyTime)
    {
        Invoke("Deactivate", destroyTime);        
        enemyBot.AddArmor(-damage, destroyTime);
    }

    /// <summary>
    /// Called by Invoke; it emits emitRate particles from each explosion system at the bullet's
    /// position.
    /// </summary>
    void Deactivate()
    {
        tempExplosionGO.SetActive(true);
        tempExplosionTransform.position = transform.position;
        for (int i = 0; i < tempExplosionParticles.Length; i++)
        {
            tempExplosionParticles[i].Emit(emitRate);
        }
        gameObject.SetActive(false);
    }
}
