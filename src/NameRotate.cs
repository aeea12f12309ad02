/*
 * Turns a vehicle label to face the same way as the game camera and shows either a team tag or a
 * nation flag. SetUp records the mode and team or country index, and StartSelfControl blanks both.
 * StopSelfConrol reapplies the recorded values, which are false and 0 if SetUp never ran.
 * Alignment happens at Start and then every 0.5 to 0.6 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NameRotate : MonoBehaviour
{
    public Transform cameraTransform;
    Transform objectTransform;

    public SpriteRenderer flag;
    public TextMesh mechText;
    public GameObject DriveSprite;

    bool sandbox;
    int commandOrContry;

    public GameController gameManager = GameController.instance;

    void Start()
    {
        mechText = GetComponent<TextMesh>();
        gameManager = GameController.instance;
        cameraTransform = gameManager.cameraController.gameObject.transform;
        objectTransform = transform;
        StartCoroutine(AlignSprite());
        objectTransform.forward = cameraTransform.forward;
    }

    public void StartSelfControl()
    {
        mechText.text = string.Empty;
        flag.gameObject.SetActive(false);
    }

    public void StopSelfConrol()
    {
        SetUp(sandbox, commandOrContry);
    }

    public void SetUp(bool sandbox, int commandOrContry)
    {
        this.sandbox = sandbox;
        this.commandOrContry = commandOrContry;
        if (sandbox)
        {
            flag.gameObject.SetActive(false);
            // Team 0 is labelled "S1" and any other value "S2"; outside sandbox the value indexes
            // GameController.nationflags instead.
            if (commandOrContry == 0)
            {
                mechText.text = "S1";
            }
            else
            {
                mechText.text = "S2";
            }
        }
        else
        {
            flag.gameObject.SetActive(true);
            mechText.text = string.Empty;
            flag.sprite = GameController.instance.nationflags[commandOrContry];
        }

    }

    IEnumerator AlignSprite()
    {
        // The random extra of up to 0.1 s is drawn once per label, which spreads the labels'
        // updates apart.
        WaitForSeconds wfs = new WaitForSeconds(0.5f + Random.Range(0f, 0.1f));
        while (true)
        {
            objectTransform.forward = cameraTransform.forward;
            yield return wfs;
        }
    }
}
