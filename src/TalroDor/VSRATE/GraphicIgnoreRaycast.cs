/*
 * Makes the attached graphic reject every canvas raycast, so pointer input passes through to what
 * lies beneath; each check prints the screen point.
 */
namespace TalroDor.VSRATE
{
    using UnityEngine;

    public class GraphicIgnoreRaycast : MonoBehaviour,ICanvasRaycastFilter
    {
        public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            print("screenPoint = " + screenPoint);
            return false;
        }
    }
}
