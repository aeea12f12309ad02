/*
 * Screen-space menu pinned over a selected bot. Its buttons highlight the chosen command and pass
 * move, stay or self-drive orders to the battle pause controller. SetUP sets the target and shows
 * the menu. OnEnable starts a realtime loop that keeps the rect at the target's screen position.
 * MoveButton starts a coroutine that shows a marker where the cursor hits terrain and sends each
 * click's point to MoveBot until the loop is stopped.
 */
using System.Collections;
using UnityEngine;

public class BotMeny : MonoBehaviour
{
    public Transform target;
    public RectTransform rectTransform;
    public GameObject drivebutton;
    public GameObject stayButton;
    public GameObject[] activeNowImages;
    public GameObject targetToMove;
    public bool activeCorutine = false;
    /// <summary>
    /// When set by a second MoveButton press, the running destination loop ends after its current
    /// frame.
    /// </summary>
    private bool setDest = false;
    public void SetUP(Transform target, bool activDriveButton)
    {

        this.target = target;
        drivebutton.SetActive(activDriveButton);
        stayButton.SetActive(activDriveButton);
        this.gameObject.SetActive(true);
        foreach (var image in activeNowImages)
        {
            image.SetActive(false);
        }
    }


    void OnEnable()
    {
        StartCoroutine(Mover());
    }

    IEnumerator Mover()
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(0.01f);
            Move();
        }
    }

    public void Move()
    {
        if (target)
            rectTransform.position = Camera.main.WorldToScreenPoint(target.position);
    }

    
    public void MoveButton()
    {
        Debug.Log(activeCorutine);
        if (!activeCorutine)
        {
            StartCoroutine(SetDestenaniton());
        }
        else
        {
            // A press while the loop is running ends it instead of starting a second one.
            setDest = true;
        }

        foreach (var image in activeNowImages)
        {
            image.SetActive(false);
            
        }
        
        // activeNowImages entries 0, 1 and 2 highlight stay, move and self drive, so the array
        // needs at least three entries.
        activeNowImages[1].SetActive(true);

    }

    IEnumerator SetDestenaniton()
    {
        activeCorutine = true;
        setDest = false;
        
        while (!setDest && this.gameObject.activeInHierarchy)
        {
            // Every frame, so a one-frame mouse-down is never skipped; frames run while timeScale is 0.
            yield return null;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 500))
            {
                // A hit on anything that isn't Terrain hides the marker. A ray that hits nothing
                // leaves the marker where it was.
                if (hit.collider.tag == "Terrain")
                {
                    targetToMove.SetActive(true);
                    targetToMove.transform.position = hit.point;
                    if (Input.GetMouseButtonDown(0))
                    {
                        GameController.instance.battlePauseControler.MoveBot(hit.point);
                        
                    }
                }
                else
                {
                    targetToMove.SetActive(false);
                }
            }
        }

        targetToMove.SetActive(false);
        activeCorutine = false;
    }

    /// <summary>
    /// Deactivating the object stops its coroutines before their cleanup lines run, so this resets
    /// the flags and hides the marker in their place.
    /// </summary>
    public void OnDisable()
    {
        setDest = false;
        targetToMove.SetActive(false);
        activeCorutine = false;
    }

    public void StayButton()
    {
        GameController.instance.battlePauseControler.StopBot();
        foreach (var image in activeNowImages)
        {
            image.SetActive(false);
        }  
        activeNowImages[0].SetActive(true);
    }

    public void SelfDrive()
    {
        GameController.instance.battlePauseControler.SetSelfControlBot();
        foreach (var image in activeNowImages)
        {
            image.SetActive(false);
        }  
        activeNowImages[2].SetActive(true);

    }
}
