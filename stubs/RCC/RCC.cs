// Stand-in for the RCC vehicle-physics asset: plain components with the members the scripts call
// (enabled, playerCar); the asset's driving physics and camera following are not rebuilt.
public class RCCCarControllerV2 : UnityEngine.MonoBehaviour
{
}

public class RCCCarCamera : UnityEngine.MonoBehaviour
{
    public UnityEngine.Transform playerCar;
}
