// Stand-in for the Unity engine (UnityEngine): Camera, a perspective projection on Screen.width x Screen.height (nothing is drawn).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        float TanHalf
        {
            get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f); }
        }

        // Direction in camera space through a screen point, at depth 1.
        Vector3 CameraDir(Vector3 screen)
        {
            float nx = screen.x / Screen.width * 2f - 1f;
            float ny = screen.y / Screen.height * 2f - 1f;
            return new Vector3(nx * TanHalf * aspect, ny * TanHalf, 1f);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 d = transform.rotation * CameraDir(position);
            return new Ray(transform.position + d * nearClipPlane, d);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * (CameraDir(position) * position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (Math.Abs(local.z) < 1e-6f)
                return new Vector3(0f, 0f, local.z);
            float nx = local.x / (local.z * TanHalf * aspect);
            float ny = local.y / (local.z * TanHalf);
            return new Vector3((nx + 1f) / 2f * Screen.width, (ny + 1f) / 2f * Screen.height, local.z);
        }
    }
}
