// Stand-in for Unity's Camera (engine stand-in, written for this project; not Unity's code).
// Nothing is drawn: the camera only does the maths between screen, viewport and world.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float depth;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
        public RenderTexture targetTexture;
        float aspectValue;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main =>
            Enabled().FirstOrDefault(c => c.gameObject.CompareTag("MainCamera"));

        static System.Collections.Generic.IEnumerable<Camera> Enabled() =>
            Engine.SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled);

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        public float aspect
        {
            get => aspectValue > 0f ? aspectValue : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;
            set => aspectValue = value;
        }

        // Half the view's height at distance z in front of the camera.
        float HalfHeight(float z) => orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfHeight(v.z);
            Vector3 local = new Vector3((v.x * 2f - 1f) * h * aspect, (v.y * 2f - 1f) * h, v.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));

        // From the near plane, along the view (orthographic) or away from the eye (perspective).
        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));

        // Nothing is drawn: the target is only cleared to the background colour.
        public void Render()
        {
            if (targetTexture != null)
                targetTexture.clearColor = clearFlags == CameraClearFlags.SolidColor ? backgroundColor : Color.black;
        }
    }
}
