using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pulses a UI element's scale between minScale and maxScale and, when blinced is set, cycles its
/// Image alpha; both run on real time, so they keep going while Time.timeScale is zero.
/// </summary>
public class AutoScaleButton : MonoBehaviour
{
    [SerializeField]
    private float maxScale = 1f;
    [SerializeField]
    private float minScale = 0.9f;
    [SerializeField]
    private float scaleSpeed = 0.03f;
    [SerializeField]
    private float scalePeriodRealTime = 0.03f;

    private Image selfImage;

    public bool scale;
    public bool blinced;

    float timer;
    private void Start()
    {
        selfImage = GetComponent<Image>();
    }
    /// <summary>
    /// Public so menus can re-run it after changing scale or blinced; each call stops the running
    /// pulse and blink and snaps the element back to maxScale and full alpha first.
    /// </summary>
    public void OnEnable()
    {
        // A repeated call restarts the pulse and blink instead of running them twice.
        StopAllCoroutines();
        ResetScale();
        SetZero();
        // Started by name because ScaleUp and ScaleDown stop each other by name; a coroutine
        // started by reference could not be stopped that way.
        if(scale)
            StartCoroutine("ScaleDown");
        if (blinced)
            StartCoroutine(timerUpdate());
    }

    IEnumerator ScaleUp()
    {
        StopCoroutine("ScaleDown");
        // Compares squared lengths, so this holds only for uniform scale; each step adds
        // scaleSpeed to every axis, e.g. 0.9 to 1.0 at 0.03 takes four steps and ends near 1.02.
        while (transform.localScale.sqrMagnitude < (Vector3.one * maxScale).sqrMagnitude)
        {
            yield return new WaitForSecondsRealtime(scalePeriodRealTime);
            transform.localScale += Vector3.one * scaleSpeed;
        }
        StartCoroutine("ScaleDown");
    }

    IEnumerator ScaleDown()
    {
        StopCoroutine("ScaleUp");
        // The loop may undershoot minScale by up to one scaleSpeed step before ScaleUp takes over.
        while (transform.localScale.sqrMagnitude > (Vector3.one * minScale).sqrMagnitude)
        {
            yield return new WaitForSecondsRealtime(scalePeriodRealTime);
            transform.localScale -= Vector3.one * scaleSpeed;
        }
        StartCoroutine("ScaleUp");
    }

    /// <summary>
    /// One cycle lasts 2 s in 0.05 s ticks: alpha falls from 1 to 1/(timer+1), about 0.5, over the
    /// first second, jumps to about 0.5 and rises to 1 over the second, then resets.
    /// </summary>
    IEnumerator timerUpdate()
    {
        while (gameObject.active)
        {
            yield return new WaitForSecondsRealtime(0.05f);

            timer += 0.05f;

            if (timer < 1f)
            {
                selfImage.color = new Color(selfImage.color.r, selfImage.color.g, selfImage.color.b, 1f / (timer + 1));
            }
            else if(timer < 2f)
            {
                var alfa = timer / 2f;
                if (alfa > 1f)
                    alfa = 1f;
                selfImage.color = new Color(selfImage.color.r, selfImage.color.g, selfImage.color.b, alfa);
            }
            else
            {
                SetZero();
            }
        }
        yield return null;
    }
    private void SetZero()
    {
        timer = 0;
        // Fetched again here because OnEnable can run before Start has cached the Image.
        selfImage = GetComponent<Image>();
        // An element that only scales may have no Image.
        if (selfImage)
            selfImage.color = new Color(selfImage.color.r, selfImage.color.g, selfImage.color.b, 1);
        transform.localScale = Vector3.one * maxScale;
    }
    private void ResetScale()
    {
        transform.localScale = Vector3.one * maxScale;
    }
}
