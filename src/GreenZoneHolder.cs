/*
 * Shows or hides a destination marker and a dotted line of path markers running from this object
 * toward a target point. Shown markers are reparented under the GameController, so they stay where
 * they were placed when this object moves.
 */
using UnityEngine;

public class GreenZoneHolder : MonoBehaviour {

    public GameObject greenZone;
    public GameObject[] greenWayZone;

    public void SetUpWay(bool active, Vector3 targetToMove, Bot bot) {
        if (active) {
            greenZone.transform.parent = GameController.instance.transform;
            greenZone.transform.position = targetToMove;
            greenZone.SetActive(true);
            float distance = Vector3.Distance(targetToMove, transform.position);
            Debug.Log(targetToMove);
            Debug.Log(transform.position);
            // Places one marker every 12 units, the first at this object's position. For example,
            // a distance of 30 gives i = 0, 1, 2 (30/12 = 2.5); any steps beyond the array length
            // place nothing.
            for (int i = 0; i < distance / 12; i++) {
                Debug.Log(i);
                if (i < greenWayZone.Length) {
                    greenWayZone[i].transform.parent = GameController.instance.transform;
                    greenWayZone[i].transform.position = transform.position + (Vector3.Normalize(targetToMove - transform.position) * i * 12);
                    greenWayZone[i].SetActive(true);
                    greenWayZone[i].transform.LookAt(targetToMove);
                }
            }
        } else {
            // Hiding only deactivates the markers; they stay parented under the GameController.
            greenZone.SetActive(false);
            foreach (GameObject obj in greenWayZone)
                obj.SetActive(false);
        }
    }
}
