/*
 * Switches a vehicle between driving by the car controller with physics on, and movement by an
 * optional NavMeshAgent with the Rigidbody kinematic.
 */
using UnityEngine;
using UnityEngine.AI;

public class InBotSelfControler : MonoBehaviour {

    RCCCarControllerV2 rcc;
    Rigidbody rb;
    NavMeshAgent nav;

    void Start() {
        rcc = GetComponent<RCCCarControllerV2>();
        rb = GetComponent<Rigidbody>();
        nav = GetComponent<NavMeshAgent>();
    }

    public void StartRCCPlay() {
        rcc.enabled = true;
        rb.isKinematic = false;
        // The agent is turned off while physics drives, so the two do not both move the body.
        if (nav) {
            nav.enabled = false;
        }
    }

    public void OffRCC() {
        rcc.enabled = false;
        rb.isKinematic = true;
        if (nav) {
            nav.enabled = true;
        }
    }
}
