// Stand-in for Unity Standard Assets Cameras: ProtectCameraFromWallClip (keeps the camera out of walls; nothing to do here).
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public class ProtectCameraFromWallClip : MonoBehaviour
    {
    }
}
