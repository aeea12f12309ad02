using UnityEngine;

/// <summary>
/// Has no members in use; Start and Update do nothing.
/// </summary>
public class Artillery : MonoBehaviour
{
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
