/*
 * Pulses the object's scale from minScale to maxScale and back forever with a DOTween yoyo loop,
 * each half lasting duration seconds.
 */
using UnityEngine;
using DG.Tweening;

public class ButtonScaler : MonoBehaviour
{
    public float maxScale = 1.2f;
    public float minScale = 0.9f;
    public float duration = 0.5f;

    void Start()
    {
        RectTransform rect = GetComponent<RectTransform>();
        rect.localScale = Vector3.one * minScale;
        rect.DOScale(maxScale, duration).SetLoops(-1, LoopType.Yoyo);
    }
}
