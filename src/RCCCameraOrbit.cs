/*
 * Orbits a camera around a target in LateUpdate using one-finger drag and a two-finger pinch. Init
 * must be called once target is set. It seeds yaw and pitch from the target's rotation and creates
 * a hidden child object facing the target, whose rotation serves as a rest view. When both touch
 * axes stay within 0.1, SetPosition may lerp the camera toward that rest view while
 * isSetPositionNow holds. Each frame the camera is finally placed distance units behind the
 * rotated view, raised by heightKoef.
 */
using UnityEngine;
using CnControls;

public class RCCCameraOrbit : MonoBehaviour
{
    public Transform target;
    public float distance = 10.0f;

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
    
    private Quaternion rotation;
    private Vector3 position;

    /// <summary>
    /// Skips the first held frame of a drag, so the axis value at the press itself is not turned
    /// into rotation. It is set true again whenever input is idle.
    /// </summary>
    private bool isFirstTap = true;
    /// <summary>
    /// Guards the 5-second Invoke, so only one is scheduled per idle spell. Input above the
    /// threshold re-arms it.
    /// </summary>
    private bool isCanSetPosition = true;
    /// <summary>
    /// Starts true and is cleared by any touch-axis input above 0.1, which stops the easing in
    /// SetPosition.
    /// </summary>
    private bool isSetPositionNow = true;
    
    private float xAxis;
    private float yAxis;

    public float minDist = 10;
    public float maxDist = 50;

    private Touch touchZero;
    private Touch touchOne;

    private Vector2 touchZeroPrevPos;
    private Vector2 touchOnePrevPos;

    private float prevTouchDeltaMag;
    private float touchDeltaMag;

    private float deltaMagnitudeDiff;

    private int xK;
    private int yK;  

    /// <summary>
    /// Lerp rate for SetPosition. With k 1, each frame covers Time.deltaTime of the remaining gap,
    /// about 1/60 at 60 fps.
    /// </summary>
    public float k = 1;
   
    private void Awake()
    {
        transform = GetComponent<Transform>();
    }

    public void Init()
    {
        // The camera orbits the target it was given.
        playerTransform = target;
        angles = playerTransform.rotation.eulerAngles;
        x = angles.y;
        // Adds heightKoef × 8 to the target's pitch, 16 degrees with the default 2, tilting the
        // view further down.
        y = angles.x + heightKoef * 8;

        if (GetComponent<Rigidbody>())
            GetComponent<Rigidbody>().freezeRotation = true;
        
        CreateStartPositionObject();
        Invoke("SaveStartPosition", 1);
    }

    private void CreateStartPositionObject()
    {
        // The cube only carries a transform. Its renderer and collider are disabled so it is
        // neither drawn nor hit.
        startPosition = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
        startPosition.GetComponent<MeshRenderer>().enabled = false;
        startPosition.GetComponent<Collider>().enabled = false;
        // Parenting it to the target makes the rest view move and turn with the target.
        startPosition.SetParent(playerTransform);
        startPosition.LookAt(playerTransform);
        startPosition.name = "CamStartPosition";
        
    }
    
    private void SaveStartPosition()
    {
    }


    private void LateUpdate()
    {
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
                    // One finger rotates the view. Here the axes are used without negation, unlike
                    // CameraOrbit.
                    if (Input.touchCount < 2)
                    {
                        xAxis = CnInputManager.GetAxis("HorizontalTouch");
                        yAxis = CnInputManager.GetAxis("VerticalTouch");
                        xAxis = Mathf.Clamp(xAxis, -1f, 1f);
                        yAxis = Mathf.Clamp(yAxis, -1f, 1f);
                        // The step is per frame, not per second. At default speeds a full axis
                        // turns yaw by 5 degrees and pitch by 2.4 degrees each LateUpdate.
                        x += xAxis * xSpeed * 0.02f;
                        y += -yAxis * ySpeed * 0.02f;
                        y = ClampAngle(y, yMinLimit, yMaxLimit);
                    }
                    else
                    {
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
                            // Pinching in raises distance: fingers moving 10 pixels closer add 5
                            // before the clamp.
                            distance += deltaMagnitudeDiff * 0.5f;
                        }
                    }
                }
            }
            else
            {
            }

            if (Input.GetMouseButtonUp(0))
            {
            }

            distance = Mathf.Clamp(distance, minDist, maxDist);

            // Idle means both touch axes are within ±0.1. The rest-view easing then runs, and the
            // next drag again skips its first frame.
            if (Mathf.Abs(CnInputManager.GetAxis("HorizontalTouch")) <= 0.1f && Mathf.Abs(CnInputManager.GetAxis("VerticalTouch")) <= 0.1f )
            {
                SetPosition();
                
                isFirstTap = true;
                if (isCanSetPosition)
                {
                    isCanSetPosition = false;
                    Invoke("StartSetPosition", 5);
                }
            }
            else
            {
                // Active input cancels the easing toward the rest view and allows a new Invoke on
                // the next idle frame.
                isSetPositionNow = false;
                isCanSetPosition = true;
            }


            rotation = Quaternion.Euler(y, x, 0);
            // The same placement as CameraOrbit: distance units back along the rotated −z axis,
            // plus heightKoef up.
            position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position + (Vector3.up * heightKoef);

            transform.rotation = rotation;
            transform.position = position;
        }
    }

    private void StartSetPosition()
    {
        // Reschedules itself, so once started it repeats every 5 seconds.
        Invoke("StartSetPosition",5);
    }

    private void SetPosition()
    {
        if (isSetPositionNow)
        {
            // The transform is fetched again if it is not yet cached.
            if (!transform)
            {
                transform = GetComponent<Transform>();
            }

            // Each frame moves a fraction of the remaining angle toward the rest rotation. x is
            // read back so the next LateUpdate rebuilds this same rotation.
            transform.rotation = Quaternion.Lerp(transform.rotation,startPosition.rotation, Time.deltaTime * k);
            x = transform.rotation.eulerAngles.y;
            // Pitch as a signed angle, so a slightly raised view reads -5, not 355, for ClampAngle.
            y = Mathf.DeltaAngle(0f, transform.rotation.eulerAngles.x);
        }
    }

    /// <summary>
    /// Same single-wrap clamp as in CameraOrbit: beyond ±360 one turn is removed, then the value is
    /// clamped to min..max.
    /// </summary>
    static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360f) angle += 360f;
        if (angle > 360f) angle -= 360f;
        return Mathf.Clamp(angle, min, max);
    }
}
