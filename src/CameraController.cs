/*
 * Drives the opening camera flight for a battle by moving the CameraMove target with DOTween while
 * CameraOrbit keeps the camera around it. GameController calls SetCameraStartPosition first, then
 * one of the SetCameraTargetObject methods, then optionally MoveCameraToStartPosition. The flight
 * zooms the orbit out to maxDist and back to minDist + 30 while the target travels. When it
 * completes, free panning is enabled and the army menu opens. MoveCameraToFirstObsevPosition later
 * glides the target to the ground point seen from the stored start transform.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;


public class CameraController : MonoBehaviour
{
    public Transform target;
    private Transform transform;
    public CameraOrbit cameraOrbit;
    public CameraMove cameraMove;
    public float moveSpeed = 10;
    public float distance = 10;
    public float minDist = 10;
    public float maxDist = 60;
    public float distanceChangeSpeed = 100;

    private Camera mainCamera;
    private Transform firstObsevPositionTransform;

    private float moveToStartPositionDuration = 6;
    public float delayBeforeStartMoveCamera = 2;

    private void Awake()
    {
        transform = GetComponent<Transform>();
        mainCamera = GetComponent<Camera>();
    }
    
    public void SetCameraStartPosition(Transform t)
    {
        // Kept so that MoveCameraToFirstObsevPosition can cast its ray from this transform later.
        firstObsevPositionTransform = t;
        transform.position = t.position;
        transform.rotation = t.rotation;
    }

    public void SetCameraTargetObject(Transform t, Vector3 startPos)
    {
        cameraOrbit.target = t;
        cameraMove.SetTarget(t, startPos);
        // The orbit starts 30 units beyond its minimum, e.g. minDist 10 gives distance 40. The
        // flight in MoveCamera ends at this same value.
        cameraOrbit.distance = cameraOrbit.minDist + 30;
    }
    
    public void SetCameraTargetObject_v2(Transform t, Vector3 startPos)
    {
        cameraOrbit.target = t;
        cameraMove.SetTarget(t, startPos);
        cameraOrbit.distance = cameraOrbit.minDist + 30;
        // Unlike SetCameraTargetObject, this also moves the look target to startPos at once. The
        // Sandbox setup relies on this and needs no flight.
        t.position = startPos;
    }

    public void MoveCameraToStartPosition(Vector3 startPosition, bool withDelay = true)
    {
        if (withDelay)
        {
            StartCoroutine(MoveCamera(startPosition,delayBeforeStartMoveCamera));
        }
        else
        {
            StartCoroutine(MoveCamera(startPosition,0));
        }
    }

    IEnumerator MoveCamera(Vector3 startPosition, float delayBeforeStartMoveCamera)
    {
        yield return new WaitForSeconds(delayBeforeStartMoveCamera);
        // The zoom is split into two halves of the move duration. With the 6-second default, it
        // spends 3 seconds going out to maxDist and 3 seconds coming back to minDist + 30, so it
        // ends together with the move.
        cameraMove.target.DOMove(startPosition, moveToStartPositionDuration).OnStart(() =>
            {
                DOTween.To(() => { return cameraOrbit.distance; }, x => { cameraOrbit.distance = x; }, cameraOrbit.maxDist,
                    moveToStartPositionDuration * 0.5f).OnComplete(() =>
                {
                    DOTween.To(() => { return cameraOrbit.distance; }, x => { cameraOrbit.distance = x; },
                        cameraOrbit.minDist + 30, moveToStartPositionDuration * 0.5f);
                });
            })
            .OnComplete(() =>
            {
                // Panning is switched on only when the move has completed, so CameraMove does not
                // fight the tween.
                cameraMove.isCanMove = true;
                GameController.instance.gameMenu.ActivatedChooseArmyMenu();
            });
    }

    public void MoveCameraToFirstObsevPosition()
    {
        // The joystick is hidden for the glide and shown again in OnComplete.
        GameController.instance.gameMenu.SetActiveCameraControlJoystick(false);
        RaycastHit hit;
        // The ray reaches up to 1000 units along the start transform's forward. Its hit point
        // becomes the target's destination, so SetCameraStartPosition must have run.
        Physics.Raycast(firstObsevPositionTransform.position, firstObsevPositionTransform.forward, out hit, 1000);

        cameraMove.target.DOMove(hit.point, moveToStartPositionDuration * 0.5f).OnStart(() =>
        {
            // Only one zoom tween runs here, out to maxDist - 10 (40 with the orbit's default 50).
            // It lasts as long as the 3-second move.
            DOTween.To(() => { return cameraOrbit.distance; }, x => { cameraOrbit.distance = x; },
                cameraOrbit.maxDist - 10,
                moveToStartPositionDuration * 0.5f);
        }).OnComplete(() => GameController.instance.gameMenu.SetActiveCameraControlJoystick(true));
    }
}
