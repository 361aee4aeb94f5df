// Stand-in for the engine's camera: a view 1920 world units high centred on 0.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float depth;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var g in Engine.objects)
                    if (!g.destroyed && g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() != null) return g.GetComponent<Camera>();
                return null;
            }
        }

        public float aspect { get { return Screen.width / (float)Screen.height; } }

        /// <summary>
        /// Ignores the camera's own position and size, unlike Unity, which maps through its
        /// transform and projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return new Vector3((p.x / Screen.width - 0.5f) * 1920f * aspect, (p.y / Screen.height - 0.5f) * 1920f, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            return new Vector3((p.x / (1920f * aspect) + 0.5f) * Screen.width, (p.y / 1920f + 0.5f) * Screen.height, p.z);
        }
    }
}
