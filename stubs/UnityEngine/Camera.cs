// Stand-in for UnityEngine.Camera: projection between the 1080x1920 screen and the world.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        /// <summary>
        /// Read-only screen width over height; Unity's aspect can be set.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects)
                {
                    if (go == null || !go.activeInHierarchy || go.tag != "MainCamera")
                        continue;
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled)
                        return cam;
                }
                return null;
            }
        }

        float HalfHeight { get { return orthographic ? orthographicSize : MathF.Tan(fieldOfView * MathF.PI / 360f); } }

        /// <summary>
        /// A perspective ray here starts at the camera's position, while Unity's starts on the near
        /// clip plane; the whole screen serves as the viewport.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
            Quaternion q = transform.rotation;
            Vector3 right = q * Vector3.right, up = q * Vector3.up, forward = q * Vector3.forward;
            float h = HalfHeight, w = h * aspect;
            if (orthographic)
                return new Ray(transform.position + right * (nx * w) + up * (ny * h), forward);
            return new Ray(transform.position, (forward + right * (nx * w) + up * (ny * h)).normalized);
        }

        /// <summary>Screen pixels (x, y) and the depth along the view direction (z).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Quaternion q = transform.rotation;
            Vector3 d = position - transform.position;
            float x = Dot(d, q * Vector3.right), y = Dot(d, q * Vector3.up), z = Dot(d, q * Vector3.forward);
            float h = HalfHeight * (orthographic ? 1f : z), w = h * aspect;
            return new Vector3((x / w + 1f) * 0.5f * Screen.width, (y / h + 1f) * 0.5f * Screen.height, z);
        }

        static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }
    }
}
