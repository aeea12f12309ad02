/*
 * From the editor context menu, moves this object under the child at index nearTragetId of its
 * current parent.
 */
using UnityEngine;

public class MoveSceneObjectHierarchy : MonoBehaviour
{
    public int nearTragetId;

    [ContextMenu("Move")]
    void Move()
    {
        transform.SetParent(transform.parent.GetChild(nearTragetId));
    }
}
