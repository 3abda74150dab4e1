// Stand-in for taecg Mobile Fast Shadow: a projected shadow that follows the camera it was started with; nothing is drawn.
using UnityEngine;

namespace taecg.tools.mobileFastShadow
{
    public class MobileFastShadow : MonoBehaviour
    {
        Camera targetCamera;

        public void Started(Camera camera)
        {
            targetCamera = camera;
        }
    }
}
