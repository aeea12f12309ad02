/*
 * Each time the object is enabled it emits 20 particles, then deactivates itself once the system's
 * duration has passed, so it can be enabled again later.
 */
using UnityEngine;

public class DestroyParticles : MonoBehaviour
{
    private float lifeTime;

    private ParticleSystem ps;

    private void Awake()
    {
        ps = GetComponent<ParticleSystem>();
        lifeTime = ps.duration;
    }

    private void OnEnable()
    {
        ps.Emit(20);
        Invoke("Deactivate", lifeTime);
    }

    private void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
