/*
 * Orbits the camera around a target transform from drag input, and zooms it with a two-finger
 * pinch or the mouse wheel. A coroutine started in OnEnable repeats every 0.04 seconds of real
 * time. Each pass updates yaw x and pitch y, clamps distance and orthographic size, and places the
 * camera on a sphere around the target raised by heightKoef. The target then takes the camera's
 * yaw with its pitch cleared, so CameraMove's right and forward pan along the view on the ground.
 * CameraController tweens distance from outside, and the same clamp keeps it in range.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CnControls;


public class CameraOrbit : MonoBehaviour
{
    private Camera curCam;
    public Camera camera;
    public Transform target;
    public float distance = 50.0f;

    public float xSpeed = 250.0f;
    public float ySpeed = 120.0f;

    public float yMinLimit = -5;
    public float yMaxLimit = 80;

    private float x = 0.0f;
    private float y = 0.0f;

    private Transform transform;
    private Transform playerTransform;
    private Vector3 angles;

    private Transform startPosition;

    public float heightKoef = 2;

    private Rigidbody playerRigidbody;

    /// <summary>
    /// This is the orthographic size. A pinch changes it together with distance, and it is clamped
    /// to the same minDist..maxDist range.
    /// </summary>
    public float curSize = 15;

    private Quaternion rotation;
    private Vector3 position;

    private bool isFirstTap = false;

    private float xAxis;
    private float yAxis;

    public float minDist = 10;
    public float maxDist = 50;

    private Touch touchZero;
    private Touch touchOne;

    private Vector2 touchZeroPrevPos;
    private Vector2 touchOnePrevPos;

    private Vector2?[] oldTouchPositions = new Vector2?[2];

    private float prevTouchDeltaMag;
    private float touchDeltaMag;

    private float deltaMagnitudeDiff;

    private Vector2 oldTouchVector;

    private float oldTouchDistance;

    public void Awake()
    {
        curCam = GetComponent<Camera>();
        transform = GetComponent<Transform>();
        
        // With angles left at zero, x starts at 0 and y at heightKoef × 20, e.g. 40 for the
        // default 2.
        x = angles.y;
        y = angles.x + (heightKoef * 20);

        // Physics rotation is frozen when a Rigidbody is present, so only the code here turns the
        // camera.
        if (GetComponent<Rigidbody>())
            GetComponent<Rigidbody>().freezeRotation = true;
    }

    private void Start()
    {
        // Start needs target to be set already. It makes the same placement that every later pass
        // computes.
        y = ClampAngle(y, yMinLimit, yMaxLimit);
        rotation = Quaternion.Euler(y, x, 0);

        // The camera sits distance units back along the rotated −z axis, plus heightKoef up. With
        // y 40, x 0 and distance 50, it ends up about 32.1 above and 38.3 behind the target, plus
        // 2 more up.
        position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position + (Vector3.up * heightKoef);
        curCam.orthographicSize = curSize;
        transform.rotation = rotation;
        transform.position = position;

        target.rotation = rotation;
        
        tempV3Rot = target.localEulerAngles;
        tempV3Rot.x = 0;
        target.localEulerAngles = tempV3Rot;
    }

    void OnEnable()
    {
        StartCoroutine(CamRotate());
    }

    IEnumerator CamRotate()
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(0.04f);
            // Nothing is updated while target is null.
            if (target)
            {
                rotation = transform.rotation;
                position = transform.position;


                if (Input.GetMouseButton(0))
                {
                    if (isFirstTap)
                    {
                        isFirstTap = false;
                    }
                    else
                    {
                        // Drag axes are negated and clamped to ±1. At default speeds a full axis
                        // turns yaw by 250 × 0.02 = 5 degrees and pitch by 120 × 0.02 = 2.4
                        // degrees per pass.
                        xAxis = -CnInputManager.GetAxis("Horizontal");
                        yAxis = -CnInputManager.GetAxis("Vertical");

                        xAxis = Mathf.Clamp(xAxis, -1f, 1f);
                        yAxis = Mathf.Clamp(yAxis, -1f, 1f);

                        x += xAxis * xSpeed * 0.02f;
                        y += -yAxis * ySpeed * 0.02f;
                        y = ClampAngle(y, yMinLimit, yMaxLimit);


                        // The pinch sits inside the drag branch, so with two fingers down both
                        // rotation and zoom change.
                        if (Input.touchCount == 2)
                        {
                            // Store both touches.
                            touchZero = Input.GetTouch(0);
                            touchOne = Input.GetTouch(1);

                            // Find the position in the previous frame of each touch.
                            touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                            touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                            // Find the magnitude of the vector (the distance) between the touches in each frame.
                            prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                            touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                            // Find the difference in the distances between each frame.
                            deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
                            // Spreading the fingers gives a negative difference and zooms in. A
                            // 20-pixel spread lowers both distance and curSize by 6.
                            distance += deltaMagnitudeDiff * 0.3f;
                            curSize += deltaMagnitudeDiff * 0.3f;
                        }
                    }
                }

                if (Input.GetMouseButtonUp(0))
                {
                }

                // The clamp runs every pass, so values from the pinch or from CameraController's
                // tweens stay within minDist..maxDist.
                distance = Mathf.Clamp(distance, minDist, maxDist);
                curSize = Mathf.Clamp(curSize, minDist, maxDist);
                if (Input.mouseScrollDelta.y != 0)
                {
                    // One scroll notch changes distance by 4 units, within the range.
                    distance = Mathf.Clamp(distance - Input.mouseScrollDelta.y * 100 * 0.04f, minDist, maxDist);
                }

                rotation = Quaternion.Euler(y, x, 0);
                position =
                    rotation * new Vector3(0.0f, 0.0f, -distance) + target.position + (Vector3.up * heightKoef);

                curCam.orthographicSize = curSize;
                transform.rotation = rotation;
                transform.position = position;

                // The target takes the full camera rotation, then its local pitch is zeroed. This
                // leaves only yaw, so its forward stays level for panning.
                target.rotation = rotation;
                tempV3Rot = target.localEulerAngles;
                tempV3Rot.x = 0;
                target.localEulerAngles = tempV3Rot;
            }
        }
    }

    private Vector3 tempV3Rot;

    private void NewRotation()
    {
    }

    /// <summary>
    /// The angle is wrapped by one turn only beyond ±360, then clamped. For example, 370 becomes 10
    /// and −370 becomes −10 before the min/max clamp.
    /// </summary>
    static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360f) angle += 360f;
        if (angle > 360f) angle -= 360f;
        return Mathf.Clamp(angle, min, max);
    }
}
