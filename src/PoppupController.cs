/*
 * Keeps one popup holder across scene loads: the first instance marks itself persistent and
 * becomes instance, and later copies destroy themselves.
 */
using UnityEngine;

public class PoppupController : MonoBehaviour
{
    public static PoppupController instance;

    public Poppup poppup;
    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

    }

    /// <summary>
    /// Editor menu item that shows the popup with an empty message.
    /// </summary>
    [ContextMenu("TEST SHOW")]
    void TestShow()
    {
        poppup.Show(string.Empty);
    }
}
