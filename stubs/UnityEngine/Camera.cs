// Plain stand-in of Unity's Camera, Screen and RectTransformUtility: a simple projection between screen and world.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Looks along its transform's forward: orthographic (size = half height) or perspective (fieldOfView).</summary>
    public sealed class Camera : Behaviour
    {
        [field: SerializeField] public bool orthographic { get; set; }
        [field: SerializeField] public float orthographicSize { get; set; } = 5f;
        [field: SerializeField] public float fieldOfView { get; set; } = 60f;
        public float aspect { get { return Screen.width / (float)Screen.height; } }

        /// <summary>The first live enabled camera.</summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled); }
        }

        /// <summary>Half height and half width of the view at distance 1 (perspective) or in world units (orthographic).</summary>
        private Vector2 HalfView
        {
            get
            {
                float h = orthographic ? orthographicSize : MathF.Tan(fieldOfView * MathF.PI / 360f);
                return new Vector2(h * aspect, h);
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector2 half = HalfView;
            float x = (position.x / Screen.width * 2f - 1f) * half.x, y = (position.y / Screen.height * 2f - 1f) * half.y;
            Quaternion q = transform.rotation;
            Vector3 right = q * Vector3.right, up = q * Vector3.up, forward = q * Vector3.forward;
            return orthographic
                ? new Ray(transform.position + right * x + up * y, forward)
                : new Ray(transform.position, (forward + right * x + up * y).normalized);
        }

        /// <summary>Screen pixels, with z the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Quaternion q = transform.rotation;
            Vector3 d = position - transform.position;
            float x = Vector3.Dot(d, q * Vector3.right), y = Vector3.Dot(d, q * Vector3.up), z = Vector3.Dot(d, q * Vector3.forward);
            Vector2 half = HalfView;
            float depth = orthographic ? 1f : z;
            return new Vector3((x / (depth * half.x) + 1f) * 0.5f * Screen.width, (y / (depth * half.y) + 1f) * 0.5f * Screen.height, z);
        }
    }

    public static class Screen
    {
        /// <summary>Width in pixels; the setter is stand-in only (default 1280).</summary>
        public static int width { get; set; } = 1280;

        /// <summary>Height in pixels; the setter is stand-in only (default 720).</summary>
        public static int height { get; set; } = 720;

        public static float dpi { get { return 160f; } }

        internal static void ResetSize()
        {
            width = 1280;
            height = 720;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>Through the camera; without one (an overlay canvas) the world point is the screen point.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam != null ? (Vector2)cam.WorldToScreenPoint(worldPoint) : (Vector2)worldPoint;
        }

        /// <summary>The rect's screen area is its rect placed at its position's screen point (scale ignored).</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
        {
            Vector2 at = WorldToScreenPoint(cam, rect.position);
            Rect r = rect.rect;
            float x = screenPoint.x - at.x, y = screenPoint.y - at.y;
            return x >= r.x && x <= r.x + r.width && y >= r.y && y <= r.y + r.height;
        }
    }
}
