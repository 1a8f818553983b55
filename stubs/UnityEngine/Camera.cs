// Stand-in for the engine's Camera: no drawing, only the projection maths between screen, viewport and world
// (orthographic by default, perspective from fieldOfView), from the camera's position and rotation, its viewport
// rect and the Screen size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        float m_Aspect = -1f;

        public Rect rect { get => m_Rect; set => m_Rect = value; }
        public Rect pixelRect
        {
            get => new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height);
            set => m_Rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height);
        }

        // width / height of the view; follows the pixel rect until set.
        public float aspect
        {
            get { if (m_Aspect > 0f) return m_Aspect; Rect r = pixelRect; return r.height > 0f ? r.width / r.height : 1f; }
            set => m_Aspect = value;
        }

        // Enabled cameras on active objects.
        public static Camera[] allCameras
        {
            get
            {
                var list = new List<Camera>();
                foreach (Camera c in Object.FindObjectsOfType<Camera>()) if (c.isActiveAndEnabled) list.Add(c);
                return list.ToArray();
            }
        }

        // Half the view's height and width at distance d in front of the camera.
        float HalfHeight(float d) => orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * d;

        // Screen point (pixels; z = distance in front of the camera) to world.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Rect r = pixelRect;
            float nx = (p.x - r.center.x) / (r.width * 0.5f), ny = (p.y - r.center.y) / (r.height * 0.5f);
            float hh = HalfHeight(p.z);
            return transform.position + transform.rotation * new Vector3(nx * hh * aspect, ny * hh, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            Rect r = pixelRect;
            float hh = HalfHeight(l.z);
            return new Vector3(r.center.x + l.x / (hh * aspect) * r.width * 0.5f, r.center.y + l.y / hh * r.height * 0.5f, l.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 w) => ScreenToViewportPoint(WorldToScreenPoint(w));
        public Vector3 ScreenToViewportPoint(Vector3 p)
        {
            Rect r = pixelRect;
            return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z);
        }

        // The world point under a screen point on the plane z = worldZ (for 2D picking), and its distance along the
        // camera's forward axis; false when the plane is not in front of the camera's view ray.
        internal bool ScreenPointOnPlane(Vector2 screen, float worldZ, out Vector3 world, out float dist)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(screen.x, screen.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(screen.x, screen.y, farClipPlane));
            Vector3 d = far - near;
            world = Vector3.zero; dist = 0f;
            if (Math.Abs(d.z) < 1e-9f) return false;
            float t = (worldZ - near.z) / d.z;
            if (t < 0f || t > 1f) return false;
            world = near + d * t;
            dist = nearClipPlane + (farClipPlane - nearClipPlane) * t;
            return true;
        }
    }
}
