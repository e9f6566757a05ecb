// Stand-in for Unity's Camera: the projection settings the code reads and writes, Camera.main, and the
// world/screen conversions computed from the transform and the perspective or orthographic projection.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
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
            float halfHeight = orthographic ? orthographicSize : v.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * aspect;
            if (halfHeight == 0f)
            {
                return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, v.z);
            }
            return new Vector3((v.x / halfWidth + 1f) * 0.5f * Screen.width, (v.y / halfHeight + 1f) * 0.5f * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographic ? orthographicSize : position.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * aspect;
            Vector3 v = new Vector3((position.x / Mathf.Max(1, Screen.width) * 2f - 1f) * halfWidth,
                                    (position.y / Mathf.Max(1, Screen.height) * 2f - 1f) * halfHeight, position.z);
            return transform.position + transform.rotation * v;
        }
    }
}
