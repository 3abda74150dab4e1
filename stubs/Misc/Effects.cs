// Stand-in for small camera and weapon effect scripts (MeleeWeaponTrail, FXAA, EnableCameraDepthInForward); nothing is drawn.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
}

public class FXAA : MonoBehaviour
{
}

public class EnableCameraDepthInForward : MonoBehaviour
{
}
