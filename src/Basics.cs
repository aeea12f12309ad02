using UnityEngine;
using DG.Tweening;

/// <summary>
/// Moves the controlled cubes back and forth in endless relative loops.
/// </summary>
public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;

    // Use this for initialization
    void Start()
    {
        // Recycling is off, safe mode is on, and only errors are logged. SetRelative makes
        // (-2,2,0) an offset from each cube's start, and Yoyo with -1 loops moves it there and
        // back forever.
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // First cube moved with the shortcut extension
        cubeA.DOMove(new Vector3(-2f, 2f, 0f), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);

        // Second cube moved with the equivalent generic tween
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2f, 2f, 0f), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
