/*
 * Keeps this object facing the same way as the game camera, snapping at Start and then every 0.5
 * to 0.6 s. The random part of that interval is chosen once per object, so many objects do not all
 * update together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TextRotator : MonoBehaviour
{
    Transform cameraTransform;
    Transform objectTransform;

    GameController gameManager = GameController.instance;

    void Start()
    {
        gameManager = GameController.instance;
        cameraTransform = gameManager.cameraController.gameObject.transform;
        objectTransform = transform;
        StartCoroutine(AlignSprite());
        objectTransform.forward = cameraTransform.forward; 
    }

    IEnumerator AlignSprite()
    {
        WaitForSeconds wfs = new WaitForSeconds(0.5f + Random.Range(0f, 0.1f));
        while (true)
        {
            objectTransform.forward = cameraTransform.forward;
            yield return wfs;
        }
    }
}
