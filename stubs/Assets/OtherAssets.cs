// Stand-ins for the FPS input, tank input, orbit camera, car skidmarks, spline and sign-in assets:
// only the members the game uses.
using UnityEngine;

public class FP_Lookpad : MonoBehaviour { }

public class FP_MobileInputs
{
    public FP_Lookpad lookPad;
}

public class FP_Input : MonoBehaviour
{
    public bool UseMobileInput;
    public FP_MobileInputs mobileInputs = new FP_MobileInputs();
    public Vector2 LookInput() { return new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y")); }
    public Vector2 ShotInput() { return Vector2.zero; }
    public bool Shoot() { return Input.GetMouseButton(0); }
}

public class TA_Input : MonoBehaviour { }
public class bl_CameraOrbit : MonoBehaviour { }
public class bl_OrbitTouchPad : MonoBehaviour { }
public class RCCSkidmarks : MonoBehaviour { }
public class SplineNode : MonoBehaviour { }

namespace GooglePlayGames
{
    public class PlayGamesPlatform { }
}
