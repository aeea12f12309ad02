using UnityEngine;

public class TouchCamera : MonoBehaviour
{
    Vector2?[] oldTouchPositions = { null, null };
    Vector2 oldTouchVector;
    float oldTouchDistance;

    public Camera camera;

    void Update()
    {
        // Fewer than two touches resets the state, so the next two-finger touch starts fresh.
        if (Input.touchCount < 2)
        {
            oldTouchPositions[0] = null;
            oldTouchPositions[1] = null;
        }
        else if (oldTouchPositions[1] == null)
        {
            oldTouchPositions[0] = Input.GetTouch(0).position;
            oldTouchPositions[1] = Input.GetTouch(1).position;
            // The first two-finger frame only records a baseline and does not rotate.
            oldTouchVector = (Vector2)(oldTouchPositions[0] - oldTouchPositions[1]);
            oldTouchDistance = oldTouchVector.magnitude;
        }
        else
        {
            Vector2[] newTouchPositions = {
                        Input.GetTouch(0).position,
                        Input.GetTouch(1).position
                    };
            Vector2 newTouchVector = newTouchPositions[0] - newTouchPositions[1];
            float newTouchDistance = newTouchVector.magnitude;

            // The 2D cross product divided by both lengths is the sine of the angle between the
            // vectors; it is clamped so Asin never gets NaN, and dividing by Deg2Rad turns radians
            // into degrees about Z.
            transform.localRotation *=
                   Quaternion.Euler(new Vector3(0, 0,
                         Mathf.Asin(Mathf.Clamp((oldTouchVector.y * newTouchVector.x - oldTouchVector.x * newTouchVector.y) / oldTouchDistance / newTouchDistance, -1f, 1f)) / Mathf.Deg2Rad));

            oldTouchPositions[0] = newTouchPositions[0];
            oldTouchPositions[1] = newTouchPositions[1];
            oldTouchVector = newTouchVector;
            oldTouchDistance = newTouchDistance;
        }
    }
}
