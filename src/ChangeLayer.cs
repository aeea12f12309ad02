/*
 * Moves every collider cached from the object's children at Awake onto the given layer.
 */
using UnityEngine;

public class ChangeLayer : MonoBehaviour
{
    private Collider[] colliders;

    private void Awake()
    {
        colliders = GetComponentsInChildren<Collider>();
    }

    public void Change(int value)
    {
        for(int i = 0; i < colliders.Length; i++)
        {
            colliders[i].gameObject.layer = value;
        }
    }
}
