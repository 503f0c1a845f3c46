// Stand-in for UnityEngine.Camera: the values the code sets and reads, and world/screen/viewport conversions from a
// plain model (camera looks along its local +z; orthographic half-height orthographicSize, or perspective fieldOfView;
// pixel rect = rect * Screen size). Nothing is rendered.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        [SerializeField] float m_aspect = -1f;
        public float depth { get; set; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public Rect pixelRect
        {
            get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }
        /// Width/height of the pixel rect unless set.
        public float aspect
        {
            get { if (m_aspect > 0f) return m_aspect; Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; }
            set { m_aspect = value; }
        }

        /// Camera-space point to viewport (0..1) with z = distance along the view.
        Vector3 ViewToViewport(Vector3 v)
        {
            float h = orthographic ? orthographicSize : v.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (h == 0f) h = 1e-6f;
            return new Vector3(v.x / (h * aspect) * 0.5f + 0.5f, v.y / h * 0.5f + 0.5f, v.z);
        }
        Vector3 ViewportToView(Vector3 p)
        {
            float h = orthographic ? orthographicSize : p.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((p.x - 0.5f) * 2f * h * aspect, (p.y - 0.5f) * 2f * h, p.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position) { return ViewToViewport(transform.InverseTransformPoint(position)); }
        public Vector3 ViewportToWorldPoint(Vector3 position) { return transform.TransformPoint(ViewportToView(position)); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Ray ViewportPointToRay(Vector3 p)
        {
            if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
            Vector3 far = ViewportToWorldPoint(new Vector3(p.x, p.y, 1f));
            // For a perspective camera the ray starts at the camera position, while Unity's ray
            // starts on the near clip plane.
            return new Ray(transform.position, far - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }


        /// The first enabled camera tagged "MainCamera".
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.tag == "MainCamera"); } }
        /// <summary>
        /// This is always null here; in Unity it is the camera that is rendering during render
        /// callbacks, and null otherwise.
        /// </summary>
        public static Camera current { get { return null; } }
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }
    }
}
