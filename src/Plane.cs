/*
 * Flies a plane bot. Every frame it spins the propellers. While the bot has a target, the plane
 * flies level at its own height straight at the target until it is within 5 units. After that it
 * circles, banked at a fixed roll, in a randomly chosen direction. Nothing here clears
 * isGetTarget, so the plane keeps circling even if the target moves away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Plane : MonoBehaviour {

    public float speed = 20;
    Bot bot;
    new Transform transform;
    int rotateModif;
    public Transform[] propellerTransforms;
    Vector3[] propellerRotations;
    public Vector3 propellerRotationVector;

    Vector3 tempV3;

    public bool isGetTarget;
    Vector3 getedTargetRotation = new Vector3(0, 0, -20);
    Vector3 rotationE;

    WaitForSeconds checkDelay = new WaitForSeconds(1);

    private void Awake() {
        transform = GetComponent<Transform>();
        bot = GetComponent<Bot>();
        // Yields -1 or 1, since the integer upper bound of Random.Range is exclusive. This sign
        // sets both the turn direction and the bank side.
        rotateModif = Random.Range(0, 2) == 0 ? -1 : 1;

        propellerRotations = new Vector3[propellerTransforms.Length];
        for (int i = 0; i < propellerRotations.Length; i++) {
            propellerRotations[i] = propellerTransforms[i].localEulerAngles;
        }
    }

    private void Start() {
    }

    private void Update() {
        RotatePropellers();
        if (bot.target) {

            if (!isGetTarget) {

                tempV3 = bot.target.position;
                // Setting the aim point to the plane's own height keeps the flight level and makes
                // the 5-unit check horizontal.
                tempV3.y = transform.position.y;
                transform.position += (tempV3 - transform.position).normalized * speed * Time.deltaTime;
                transform.LookAt(tempV3);

                if ((transform.position - tempV3).magnitude < 5) {
                    isGetTarget = true;
                }               
            }
            else {
                transform.position += transform.forward * speed * Time.deltaTime;
                rotationE = transform.eulerAngles;
                rotationE.x = 0;
                // The roll is plus or minus 20 degrees, on the same side as the turn.
                rotationE.z = rotateModif * getedTargetRotation.z;
                // The yaw rate in degrees per second equals speed; for example, speed 20 turns 20
                // degrees per second, a full circle in 18 s.
                rotationE.y += rotateModif * speed * Time.deltaTime;
                rotationE.y = ClampAngle(rotationE.y);
                transform.eulerAngles = rotationE;
            }
        }
    }

    IEnumerator CheckObstacle() {
        while (bot.enabled) {

            yield return checkDelay;
        }
    }

    /// <summary>
    /// Wraps by a single turn only, which is enough for the small per-frame steps added to a yaw
    /// read back in the 0 to 360 range.
    /// </summary>
    float ClampAngle(float a) {
        if (a > 360) {
            return a - 360;
        }
        else if (a < -360) {
            return a + 360;
        }
        else {
            return a;
        }
    }

    void RotatePropellers() {
        for (int i = 0; i < propellerRotations.Length; i++) {
            // The step is added once per frame, not scaled by Time.deltaTime, and it grows with
            // speed.
            propellerRotations[i] += propellerRotationVector * speed;
            propellerTransforms[i].localEulerAngles = propellerRotations[i];
        }
        
    }
}
