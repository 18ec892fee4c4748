// Stand-in for Unity's Camera: keeps its settings and projects with a plain pinhole model (vertical fov, Screen or target size), draws nothing; written from this project's callers.

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.SceneObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy)
                        continue;
                    foreach (Camera c in go.GetComponents<Camera>())
                        if (c.enabled)
                            return c;
                }
                return null;
            }
        }

        public int pixelWidth
        {
            // Always the full target or Screen size here; in Unity it is scaled by the camera's
            // viewport rect, which this stub does not have.
            get { return targetTexture != null ? targetTexture.width : Screen.width; }
        }

        public int pixelHeight
        {
            get { return targetTexture != null ? targetTexture.height : Screen.height; }
        }

        // Pixels per unit of camera-space x/z (perspective) or per world unit (orthographic).
        float Focal()
        {
            float half = pixelHeight * 0.5f;
            if (orthographic)
                return half / Mathf.Max(orthographicSize, 1e-6f);
            return half / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float f = Focal();
            float z = local.z;
            float k = orthographic ? f : f / (Mathf.Abs(z) < 1e-6f ? (z < 0f ? -1e-6f : 1e-6f) : z);
            return new Vector3(pixelWidth * 0.5f + local.x * k, pixelHeight * 0.5f + local.y * k, z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float f = Focal();
            float k = orthographic ? 1f / f : position.z / f;
            var local = new Vector3((position.x - pixelWidth * 0.5f) * k, (position.y - pixelHeight * 0.5f) * k, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.forward : origin - transform.position;
            return new Ray(origin, direction);
        }
    }
}
