using UnityEngine;

/// <summary>
/// A vehicle's explosion effects; ChangeMaterial switches fire on when the vehicle is destroyed.
/// </summary>
public class Explosions : MonoBehaviour
{
    public GameObject fire;
}
