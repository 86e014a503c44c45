// Stand-in for Unity's camera, physics raycasts, renderer visibility callbacks, textures (decoded and
// encoded through StbImageSharp / StbImageWriteSharp), audio and animation components. Audio, animation
// and rendering are plain: they keep state and draw or play nothing. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        /// <summary>
        /// Of several enabled cameras tagged MainCamera this returns the last one found, where
        /// Unity returns the first.
        /// </summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().Where(c => c.enabled && c.gameObject.tag == "MainCamera").LastOrDefault(); }
        }
        float TanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        public Ray ScreenPointToRay(Vector3 p)
        {
            float nx = p.x / Screen.width * 2 - 1, ny = p.y / Screen.height * 2 - 1;
            Vector3 local = new Vector3(nx * TanHalf * aspect, ny * TanHalf, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float z = l.z == 0 ? 1e-6f : l.z;
            return new Vector3((l.x / (z * TanHalf * aspect) + 1) / 2 * Screen.width, (l.y / (z * TanHalf) + 1) / 2 * Screen.height, l.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 s = WorldToScreenPoint(p);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float nx = p.x / Screen.width * 2 - 1, ny = p.y / Screen.height * 2 - 1;
            return transform.position + transform.rotation * new Vector3(nx * p.z * TanHalf * aspect, ny * p.z * TanHalf, p.z);
        }
        internal bool Sees(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return v.z > nearClipPlane && v.z < farClipPlane && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
        }
    }

    /// <summary>Sends OnBecameVisible/OnBecameInvisible to the scripts beside it as the main camera turns.</summary>
    public class Renderer : Behaviour
    {
        public bool isVisible { get; private set; }
        internal static void CheckAll(float dt)
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            foreach (Renderer r in FindObjectsOfType<Renderer>())
            {
                // Here a renderer counts as seen only when its pivot point lies in the main
                // camera's view, while Unity tests its bounds against every camera.
                bool seen = r.enabled && cam.Sees(r.transform.position);
                if (seen == r.isVisible) continue;
                r.isVisible = seen;
                r.gameObject.SendMessage(seen ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    public class MeshRenderer : Renderer { }

    /// <summary>As in Unity, a ray that starts inside a collider does not hit it.</summary>
    public class Collider : Behaviour
    {
        public Vector3 center;
        /// <summary>
        /// A collider whose type adds no Hit of its own is never struck by a raycast in this stub.
        /// </summary>
        internal virtual bool Hit(Ray ray, out float distance) { distance = 0; return false; }
    }
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override bool Hit(Ray ray, out float distance)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            distance = 0;
            float tmin = 0, tmax = float.MaxValue;
            if (Math.Abs(o.x) < size.x / 2 && Math.Abs(o.y) < size.y / 2 && Math.Abs(o.z) < size.z / 2) return false;
            for (int i = 0; i < 3; i++)
            {
                float half = size[i] / 2, oi = o[i], di = d[i];
                if (Math.Abs(di) < 1e-9f) { if (oi < -half || oi > half) return false; continue; }
                float t1 = (-half - oi) / di, t2 = (half - oi) / di;
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return false;
            }
            distance = Vector3.Distance(ray.origin, transform.TransformPoint(o + d * tmin + center));
            return true;
        }
    }
    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default(RaycastHit);
            float best = maxDistance;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || !c.Hit(ray, out float d) || d > best) continue;
                best = d;
                hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
            }
            return hit.collider != null;
        }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    /// <summary>Pixels kept bottom row first, as Unity does.</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;
        public TextureFormat format { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// Format and mipmap do not change storage: every format keeps alpha and there is one
        /// level, whereas in Unity RGB24 reads alpha as 1.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height; this.format = format;
            pixels = new Color[width * height];
        }
        public bool LoadImage(byte[] data)
        {
            try
            {
                var img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                width = img.Width; height = img.Height;
                pixels = new Color[width * height];
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        int i = ((height - 1 - y) * width + x) * 4;
                        pixels[y * width + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
                    }
                return true;
            }
            catch (Exception)
            {
                width = 8; height = 8; pixels = new Color[64];
                return false;
            }
        }
        byte[] Encode(bool jpg, int quality)
        {
            byte[] raw = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    int i = ((height - 1 - y) * width + x) * 4;
                    raw[i] = B(c.r); raw[i + 1] = B(c.g); raw[i + 2] = B(c.b); raw[i + 3] = B(c.a);
                }
            var w = new StbImageWriteSharp.ImageWriter();
            using (var ms = new MemoryStream())
            {
                if (jpg) w.WriteJpg(raw, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
                else w.WritePng(raw, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }
        static byte B(float f) { return (byte)Mathf.Clamp(Mathf.RoundToInt(f * 255), 0, 255); }
        public byte[] EncodeToJPG() { return Encode(true, 75); }
        public byte[] EncodeToPNG() { return Encode(false, 0); }
        public Color[] GetPixels(int miplevel) { return (Color[])pixels.Clone(); }
        /// <summary>
        /// An array of any length is taken and kept as the pixels, whereas Unity rejects one whose
        /// length is not width times height.
        /// </summary>
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }
        /// <summary>
        /// Coordinates outside the texture are always clamped to the edge, whereas Unity clamps or
        /// repeats them by the wrap mode, which defaults to repeat.
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * width - 0.5f, fy = v * height - 0.5f;
            int x0 = Mathf.FloorToInt(fx), y0 = Mathf.FloorToInt(fy);
            float tx = fx - x0, ty = fy - y0;
            Color a = GetPixel(x0, y0) * (1 - tx) + GetPixel(x0 + 1, y0) * tx;
            Color b = GetPixel(x0, y0 + 1) * (1 - tx) + GetPixel(x0 + 1, y0 + 1) * tx;
            return a * (1 - ty) + b * ty;
        }
        public void Apply() { }
    }

    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        /// <summary>Sounds are blank: a blank clip has ended as soon as it starts.</summary>
        public bool isPlaying { get { return false; } }
        public void Play() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip c) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { }
    }

    public class AnimationClip : Object { }
    public class AnimationState { public float speed = 1f, time; public string name; public bool enabled; }
    /// <summary>Legacy animation: records what plays, draws nothing.</summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip = new AnimationClip { name = "default" };
        public string playing { get; private set; }
        public AnimationState this[string name]
        {
            // An unknown name makes a new state here, where Unity gives null.
            get { if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { name = name }; return s; }
        }
        public bool Play() { return Play(clip.name); }
        /// <summary>
        /// This always gives true, whereas Unity gives false when no animation of that name exists.
        /// </summary>
        public bool Play(string name) { playing = name; this[name].enabled = true; return true; }
    }
    public class Animator : Behaviour
    {
        public string state { get; private set; }
        public void Play(string stateName) { state = stateName; }
    }

    public static class Handheld { public static void Vibrate() { EngineLoop.Print("Handheld.Vibrate"); } }
}

namespace UnityEngine
{
    /// <summary>Immediate-mode GUI: nothing is drawn, so no button is ever pressed.</summary>
    public static class GUI { public static bool Button(Rect position, string text) { return false; } }
}
