/*
 * Shows a message on a panel and hides it again after autoHideTime seconds, unless Hide runs
 * first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Poppup : MonoBehaviour
{
    public GameObject poppupGO;
    public Text messageText;

    public float autoHideTime = 2;

    private Coroutine coroutine;

    public void Show(string text)
    {
        messageText.text = text;
        poppupGO.SetActive(true);
        // Stops the timer left by an earlier Show, so an old countdown cannot hide this newer
        // message early. Each Show starts a full autoHideTime again.
        KillCoroutine();
        coroutine = StartCoroutine(AutoHide());
    }

    public void Hide()
    {
        KillCoroutine();

        poppupGO.SetActive(false);
    }

    void KillCoroutine()
    {
        if (coroutine != null)
            StopCoroutine(coroutine);
    }

    IEnumerator AutoHide()
    {
        yield return new WaitForSeconds(autoHideTime);

        Hide();
    }
}
