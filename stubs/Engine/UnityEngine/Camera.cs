// Stand-in for UnityEngine.Screen and Camera: a 720x1280 portrait screen ((0,0) at the bottom-left)
// and orthographic cameras that map screen and viewport points to the world along their view.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
    }

    /// <summary>Always orthographic.</summary>
    public class Camera : Behaviour
    {
        const float NearClip = 0.3f;

        [SerializeField] float m_orthographicSize = 10f;
        [SerializeField] Color m_backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        /// <summary>Half the view's height in world units.</summary>
        public float orthographicSize { get => m_orthographicSize; set => m_orthographicSize = value; }
        public Color backgroundColor { get => m_backgroundColor; set => m_backgroundColor = value; }
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineLoop.AllGameObjects())
                {
                    if (!go.activeInHierarchy || !go.CompareTag("MainCamera")) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        /// <summary>Viewport (0..1 across the view, z = distance along the view) to world.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Transform t = transform;
            float h = m_orthographicSize;
            return t.position + t.right * ((v.x - 0.5f) * 2f * h * aspect) + t.up * ((v.y - 0.5f) * 2f * h) + t.forward * v.z;
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Transform t = transform;
            Vector3 d = p - t.position;
            float h = m_orthographicSize;
            return new Vector3(Vector3.Dot(d, t.right) / (2f * h * aspect) + 0.5f, Vector3.Dot(d, t.up) / (2f * h) + 0.5f, Vector3.Dot(d, t.forward));
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) =>
            ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        /// <summary>A ray along the view from the near plane at that screen point.</summary>
        public Ray ScreenPointToRay(Vector3 s) =>
            new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, NearClip)), transform.forward);
    }
}
