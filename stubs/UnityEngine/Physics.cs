// Stand-in for UnityEngine's colliders, Physics (no simulation: a raycast hits nothing) and Input (no device: idle; the host sets the
// tilt through Input.acceleration, as Screen's size).
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_enabled = true;
        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        /// <summary>
        /// This is always a zero-size box at the transform's position, unlike Unity, which gives
        /// the collider's world-space bounds. BoxCollider hides it with new, so a BoxCollider read
        /// through a Collider reference also gets the zero-size box.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public sealed class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_size = Vector3.one;
        [SerializeField] Vector3 m_center;
        public Vector3 size { get { return m_size; } set { m_size = value; } }
        public Vector3 center { get { return m_center; } set { m_center = value; } }
        public new Bounds bounds
        {
            get
            {
                Bounds b = new Bounds(transform.TransformPoint(m_center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(m_center + Vector3.Scale(m_size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
    }

    public sealed class MeshCollider : Collider { }

    public static class Physics
    {
        /// No physics simulation here: nothing is hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new System.ArgumentException("Index out of bounds."); }
        public static Vector3 acceleration { get; set; } = new Vector3(0f, 0f, -1f);
    }

}
