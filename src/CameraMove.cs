/*
 * Pans the camera's look target across the ground from touch axes, about 50 times per second of
 * real time. The target is kept inside a box around a start position. CameraController supplies
 * the target and start position and switches isCanMove. CameraOrbit then places the camera around
 * wherever the target has moved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 using CnControls;


public class CameraMove : MonoBehaviour
{
    public CameraOrbit cameraOrbit;
    public Transform target;
    private Transform transform;
    public float speed = 15;
    private float h;
    private float v;

    public float maxHRMove = 10;
    public float maxHLMove = 40;
    public float maxVUMove = 20;
    public float maxVDMove = 10;

    private Vector3 startPosition;

    private Vector3 tempPosition;

    public bool isCanMove = false;

    public float lerpSpeed;

    public void SetTarget(Transform t, Vector3 startPos)
    {
        target = t;
        // The loop uses startPosition as the centre of the allowed box, so SetTarget has to run
        // before isCanMove is set.
        transform = GetComponent<Transform>();
        startPosition = startPos;
    }


    void OnEnable()
    {
        StartCoroutine(CamMove());
    }

    IEnumerator CamMove()
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(0.02f);

            // Two or more touches are left to CameraOrbit's pinch zoom, so panning pauses during a
            // pinch.
            if (isCanMove && Input.touchCount < 2)
            {
                h = -CnInputManager.GetAxis("HorizontalTouch");
                v = -CnInputManager.GetAxis("VerticalTouch");

                h = Mathf.Clamp(h, -1f, 1f);
                v = Mathf.Clamp(v, -1f, 1f);

                // Pan speed scales with zoom. At distance 25 of maxDist 50, a full axis moves 0.02
                // × 15 × 0.5 = 0.15 units per step.
                target.position += target.right * h * 0.02f * speed * (cameraOrbit.distance / cameraOrbit.maxDist);
                target.position += target.forward * v * 0.02f * speed * (cameraOrbit.distance / cameraOrbit.maxDist);
                tempPosition = target.position;

                // The box is uneven. With the default limits it allows +10/−40 on x and +20/−10 on
                // z around startPosition.
                if (target.position.x > startPosition.x + maxHRMove)
                {
                    tempPosition.x = startPosition.x + maxHRMove;
                }

                if (target.position.x < startPosition.x - maxHLMove)
                {
                    tempPosition.x = startPosition.x - maxHLMove;
                }

                if (target.position.z > startPosition.z + maxVUMove)
                {
                    tempPosition.z = startPosition.z + maxVUMove;
                }

                if (target.position.z < startPosition.z - maxVDMove)
                {
                    tempPosition.z = startPosition.z - maxVDMove;
                }

                // The target is not snapped back. It eases toward the clamped spot by lerpSpeed ×
                // 0.2 per step, e.g. a fifth of the way when lerpSpeed is 1.
                target.position = Vector3.Lerp(target.position, tempPosition, lerpSpeed * 0.2f);
            }
        }
    }
}
