/*
 * Keeps a UI marker on the screen position of the transform from GameController.GreenSpavnZone,
 * moving it every 0.01 s from a coroutine started on each enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArrowToMap : MonoBehaviour
{
    public Transform greenBattelfildZone;
    public RectTransform rectTransform;

    void OnEnable ()
    {
        greenBattelfildZone = GameController.instance.GreenSpavnZone();
        StartCoroutine(Mover());
    }

    IEnumerator Mover()
    {
        while (true)
        {
            // Realtime waits ignore Time.timeScale, so the marker keeps tracking even while the
            // game is paused at scale 0.
            yield return new WaitForSecondsRealtime(0.01f);
            Move();
        }
    }

    public void Move()
    {
        if (greenBattelfildZone)
        {
            rectTransform.position = Camera.main.WorldToScreenPoint(greenBattelfildZone.position);
        }
    }
}
