/*
 * Switches a vehicle between physics driving and navmesh steering: StartRCCPlay enables the car
 * controller and non-kinematic physics and disables the NavMeshAgent, and OffRCC reverses all
 * three.
 */
using UnityEngine;
using UnityEngine.AI;

public class BotRccControll : MonoBehaviour
{
    private RCCCarControllerV2 rcc;
    private Rigidbody rb;
    private NavMeshAgent nav;

    private void Start()
    {
        rcc = GetComponent<RCCCarControllerV2>();
        rb = GetComponent<Rigidbody>();
        nav = GetComponent<NavMeshAgent>();
    }

    public void StartRCCPlay()
    {
        rcc.enabled = true;
        rb.isKinematic = false;
        nav.enabled = false;
    }

    public void OffRCC()
    {
        rcc.enabled = false;
        rb.isKinematic = true;
        nav.enabled = true;
    }
}
