// Stand-in for the CnControls joystick-input library: reads the engine stand-in's named axes,
// which the host sets.
namespace CnControls
{
    public static class CnInputManager
    {
        public static float GetAxis(string axisName) => UnityEngine.Input.GetAxis(axisName);
    }
}
