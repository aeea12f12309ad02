/*
 * Editor context-menu tool for a parent holding tree objects. Change places a random prefab copy
 * at each child's position, rotation and scale, DeleteOld removes the original children, and
 * ScaleTree gives every child a random uniform scale. Change must run before DeleteOld, because
 * DeleteOld uses the count that Change stored.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeTrees : MonoBehaviour
{
    private List<Transform> childTransforms;

    public GameObject[] prefabs;
    private int count;
    public float maxScale = 0.5f, minScale = 1;

    [ContextMenu("Change")]
    public void Change()
    {
        // The count is taken before the loop, so the copies appended below are not themselves
        // iterated and replaced.
        count = transform.childCount;

        for (int i = 0; i < count; i++)
        {
            int rnd = Random.Range(0, prefabs.Length);
            GameObject tree = Instantiate(prefabs[rnd], transform.GetChild(i).position, transform.GetChild(i).rotation, transform);
            tree.transform.localScale = transform.GetChild(i).localScale;
        }
    }

    [ContextMenu("DeleteOld")]
    public void DeleteOld()
    {
        // Change appends the copies after the originals. With 3 children, the originals sit at
        // 0..2 and the copies at 3..5. Walking down from index 2 removes only the originals, and
        // because DestroyImmediate removes each one at once, the lower indices stay valid.
        for (int i = count-1; i >= 0 ; i--)
        {
            DestroyImmediate(transform.GetChild(i).gameObject);
        }
    }

    [ContextMenu("ScaleTree")]
    public void ScaleTree()
    {
        // A count of its own, so DeleteOld still removes only the trees Change replaced.
        int count = transform.childCount;

        for (int i = 0; i < count; i++)
        {
            transform.GetChild(i).localScale = Random.Range(minScale, maxScale) * Vector3.one;
        }
    }
}
