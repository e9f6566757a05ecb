// Stand-in for Unity's Camera: the projection settings the code reads and writes, Camera.main, and the
// world-to-screen conversion computed from the transform and the perspective projection.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public DepthTextureMode depthTextureMode;

        [System.NonSerialized] float aspectValue = -1f;

        public float aspect
        {
            get { return aspectValue > 0f ? aspectValue : (float)Screen.width / Mathf.Max(1, Screen.height); }
            set { aspectValue = value; }
        }

        // The first enabled camera tagged "MainCamera" on an active object.
        public static Camera main
        {
            get
            {
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = v.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * aspect;
            if (halfHeight == 0f)
            {
                return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, v.z);
            }
            return new Vector3((v.x / halfWidth + 1f) * 0.5f * Screen.width, (v.y / halfHeight + 1f) * 0.5f * Screen.height, v.z);
        }
    }
}
