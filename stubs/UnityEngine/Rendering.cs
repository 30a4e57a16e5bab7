// Stand-in for UnityEngine: Screen, Camera, Physics and colliders, renderers, sprites, materials,
// textures (real pixels, PNG/JPEG through StbImageSharp) and TextMesh. Nothing is drawn.
using System;
using System.Collections.Generic;
using StbImageSharp;

namespace UnityEngine
{
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3 }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1136 by 640 in this stub, where Unity reports the real display
        /// size.
        /// </summary>
        public static int width { get { return 1136; } }
        public static int height { get { return 640; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    /// <summary>Orthographic camera looking along +z; with size 3.2 one world unit is 100 screen pixels.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 3.2f;
        public float nearClipPlane = 0.3f;

        /// <summary>The first live camera tagged MainCamera; one is made when the scene has none.</summary>
        public static Camera main { get { return Engine.MainCamera(); } }

        private float HalfHeight { get { return orthographicSize; } }
        private float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x * 2 - 1) * HalfWidth, c.y + (v.y * 2 - 1) * HalfHeight, c.z + v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3(((w.x - c.x) / HalfWidth + 1) / 2, ((w.y - c.y) / HalfHeight + 1) / 2, w.z - c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 v = WorldToViewportPoint(w);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), Vector3.forward);
        }
    }

    public static class Physics
    {
        /// <summary>Nearest hit among active, enabled BoxColliders (axis-aligned in world space).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (BoxCollider box in Engine.Live<BoxCollider>())
            {
                if (!box.enabled || !box.gameObject.activeInHierarchy) continue;
                float t;
                if (box.Intersect(ray, out t) && t <= maxDistance && (!found || t < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { collider = box, distance = t, point = ray.GetPoint(t) };
                }
            }
            return found;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal bool Intersect(Ray ray, out float distance)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.TransformPoint(center);
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] mid = { c.x, c.y, c.z }, half = { Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2, Math.Abs(size.z * s.z) / 2 };
            // Because tmin starts at 0, a ray that starts inside a box hits it at distance 0;
            // Unity's Raycast does not detect a collider that contains the ray's origin.
            float tmin = 0, tmax = float.PositiveInfinity;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                float lo = mid[i] - half[i], hi = mid[i] + half[i];
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo || o[i] > hi) return false;
                    continue;
                }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            distance = tmin;
            return true;
        }
    }

    public class Renderer : Component
    {
        private Material shared;
        private bool instanced;

        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        /// <summary>As in Unity, drawn by the camera: enabled, active and (by its position) in the main camera's view.</summary>
        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return false;
                Vector3 v = Camera.main.WorldToViewportPoint(transform.position);
                return v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
            }
        }

        public Material sharedMaterial { get { return shared; } set { shared = value; instanced = false; } }

        /// <summary>As in Unity: the first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                // The copy keeps the shared material's name, where Unity appends " (Instance)" to
                // it.
                if (!instanced) { shared = shared == null ? new Material((Shader)null) : new Material(shared); instanced = true; }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture == null ? "" : texture.name };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, where Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
        public int renderQueue { get; set; } = 2000;
        public Shader shader { get; set; }

        public Material(Shader shader) { this.shader = shader; name = "Default-Material"; }
        public Material(Material source)
        {
            name = source.name; mainTexture = source.mainTexture; color = source.color;
            renderQueue = source.renderQueue; shader = source.shader;
        }
    }

    public enum TextureFormat { ARGB32 = 5 }

    public abstract class Texture : Object
    {
        public abstract int width { get; }
        public abstract int height { get; }
    }

    /// <summary>Pixels are kept bottom row first, as Unity keeps them.</summary>
    public class Texture2D : Texture
    {
        private Color[] pixels;
        private int w, h;

        public Texture2D(int width, int height) { Reset(width, height); }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Reset(width, height); }

        public override int width { get { return w; } }
        public override int height { get { return h; } }

        private void Reset(int width, int height)
        {
            w = Math.Max(0, width); h = Math.Max(0, height);
            pixels = new Color[w * h];
        }

        /// <summary>Decodes PNG/JPEG bytes; on bad data the texture becomes Unity's 8x8 placeholder and false is returned.</summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult img = null;
            try { if (data != null && data.Length > 0) img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { img = null; }
            if (img == null)
            {
                Reset(8, 8);
                for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.red;
                return false;
            }
            Reset(img.Width, img.Height);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int s = ((h - 1 - y) * w + x) * 4;
                    pixels[y * w + x] = new Color(img.Data[s] / 255f, img.Data[s + 1] / 255f, img.Data[s + 2] / 255f, img.Data[s + 3] / 255f);
                }
            return true;
        }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, pixels, pixels.Length);
        }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = c; }
        public bool Resize(int width, int height) { Reset(width, height); return true; }

        /// <summary>Nothing is rendered: the screen reads back as opaque black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
        }

        /// <summary>
        /// Apply does nothing here because pixels are read straight from the array; in Unity it
        /// uploads the changes to the graphics card.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;
        public TextAsset(byte[] data) { this.data = data; }
        public string text
        {
            get
            {
                bool bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF;
                return bom ? System.Text.Encoding.UTF8.GetString(data, 3, data.Length - 3) : System.Text.Encoding.UTF8.GetString(data);
            }
        }
        public byte[] bytes { get { return data; } }
    }
}
