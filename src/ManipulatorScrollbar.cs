using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// The scrollbar springs back to 0.5, the centre, on release, enable and disable, like a
/// self-centring stick.
/// </summary>
public class ManipulatorScrollbar : MonoBehaviour ,IPointerUpHandler,IPointerDownHandler {
    public bool pressed;
    public bool revers;
    public float value=0.5f;
    // Use this for initialization
    void Awake () {
        this.GetComponent<Scrollbar>().value=0.5f;
        value = 0.5f;
        pressed = false;
    }

    // Update is called once per frame
    void Update() {
        if (pressed)
        {
            // value follows the scrollbar only while it is held.
            value=this.GetComponent<Scrollbar>().value;
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        pressed = true;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        pressed = false;
        // Snapping to the centre on release recentres the handle and the value once the finger lifts.
        this.GetComponent<Scrollbar>().value=0.5f;
        value = 0.5f;
    }
    void OnEnable()
    {
        this.GetComponent<Scrollbar>().value=0.5f;
        value = 0.5f;
        pressed = false;
    }

    void OnDisable()
    {
        this.GetComponent<Scrollbar>().value=0.5f;
        value = 0.5f;
        pressed = false;
    }
    public GameObject SelfGO()
    {
        return this.gameObject;
    }
}
