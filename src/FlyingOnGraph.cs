/*
 * Flies the object around a loop of waypoints, which are the children of path in child order. It
 * moves toward the current child at moveSpeed units per second and advances once within moveCut,
 * wrapping back to the first child. As soon as the current child is within rotationCut, rotation
 * eases toward the next one, so turning starts before arrival.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyingOnGraph : MonoBehaviour {

    [SerializeField]
    private Transform path;

    [SerializeField]
    private float moveSpeed;

    [SerializeField]
    private float rotationSpeed;

    [SerializeField]
    private float moveCut;

    [SerializeField]
    private float rotationCut;

    private int iterator;

    private float currentDistance {

        get {
            return Vector3.Distance(transform.position, path.GetChild(iterator).position);
        }
    }

    private int rotationIterator {

        get {

            if (currentDistance < rotationCut) {

                if (iterator + 1 >= path.childCount)
                    return 0;
                else
                    return iterator + 1;
            }

            return iterator;
        }
    }

    private void Update () {

        transform.position = Vector3.MoveTowards(transform.position, path.GetChild(iterator).position, moveSpeed * Time.deltaTime);

        var rotation = Quaternion.LookRotation(path.GetChild(rotationIterator).position - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, rotationSpeed * Time.deltaTime);

        if (currentDistance <= moveCut) {

            if (++iterator >= path.childCount)
                iterator = 0;
        }
    }
}
