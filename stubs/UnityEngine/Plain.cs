// Stand-in for Unity's engine (UnityEngine): renderers, audio, animation, physics, cameras, textures, shaders,
// materials, meshes and particles as plain objects holding their values (nothing is drawn or played).
using System;

namespace UnityEngine
{
    // A blank clip stands for a sound of one second (silent).
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, minDistance = 1f, maxDistance = 500f, dopplerLevel = 1f;
        public int priority = 128;
        public bool loop;
        public AudioRolloffMode rolloffMode;
        bool playing;

        public void Play() { playing = clip != null; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class AudioListener : Behaviour { }

    public class Renderer : Component
    {
        Material[] mats = { new Material((Shader)null) };

        public bool enabled = true, castShadows = true, receiveShadows = true;
        public Material material { get { return mats.Length > 0 ? mats[0] : null; } set { mats = new[] { value }; } }
        public Material[] materials { get { return mats; } set { mats = value ?? new Material[0]; } }
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public bool updateWhenOffscreen;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public bool useWorldSpace = true;
        float startWidth, endWidth;
        Color startColor = Color.white, endColor = Color.white;

        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        // Only a box has a shape here: rays hit nothing else.
        public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = default(RaycastHit); return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        // The ray against the box (center, size) in the object's own space: where it enters, or its origin when inside.
        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = default(RaycastHit);
            Vector3 from = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 step = transform.InverseTransformPoint(ray.origin + ray.direction) - center - from;
            float[] o = { from.x, from.y, from.z }, d = { step.x, step.y, step.z }, half = { size.x * 0.5f, size.y * 0.5f, size.z * 0.5f };
            float near = 0f, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0f)
                {
                    if (o[i] < -half[i] || o[i] > half[i]) return false;
                    continue;
                }
                float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || near > distance) return false;
            hitInfo = new RaycastHit { collider = this, point = ray.origin + ray.direction * near, distance = near };
            return true;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray, out hitInfo); }
        public static RaycastHit[] RaycastAll(Ray ray, float distance) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) { return new RaycastHit[0]; }
    }

    public struct LayerMask
    {
        // Unity's built-in layers, then the project's own layer that the scripts name.
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Focused" };

        public int value;

        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    // A camera computes its projections for real from its transform, field of view and screen rectangle.
    public class Camera : Behaviour
    {
        const float nearClipPlane = 0.3f;

        public float fieldOfView = 60f, depth, orthographicSize = 5f;
        public bool orthographic;
        public int cullingMask = -1;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture;
        float? aspectSet;

        public static Camera main
        {
            get
            {
                foreach (Object o in EngineHost.Find(typeof(Camera), false, false))
                    if (((Camera)o).enabled && ((Camera)o).tag == "MainCamera") return (Camera)o;
                return null;
            }
        }
        public static Camera current { get { return null; } }

        public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
        public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
        public float pixelWidth { get { return pixelRect.width; } }
        float pixelHeight { get { return pixelRect.height; } }
        public float aspect { get { return aspectSet ?? pixelWidth / pixelHeight; } set { aspectSet = value; } }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = orthographic ? orthographicSize : v.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (h == 0f) h = 1e-6f;
            return new Vector3(0.5f + v.x / (h * aspect) * 0.5f, 0.5f + v.y / h * 0.5f, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            float h = orthographic ? orthographicSize : p.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 v = new Vector3((p.x - 0.5f) * 2f * h * aspect, (p.y - 0.5f) * 2f * h, p.z);
            return transform.position + transform.rotation * v;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Rect r = pixelRect;
            return ViewportToWorldPoint(new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z));
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, object> properties = new System.Collections.Generic.Dictionary<string, object>();

        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;

        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            foreach (var p in source.properties) properties[p.Key] = p.Value;
        }

        public void SetColor(string propertyName, Color value) { properties[propertyName] = value; if (propertyName == "_Color") color = value; }
        public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444, RGB24, RGBA32, ARGB32 }

    public class Texture2D : Texture
    {
        byte[] encoded = new byte[0];

        Texture2D() { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }

        // Keeps the image bytes as given; nothing is decoded.
        public bool LoadImage(byte[] data) { encoded = data ?? new byte[0]; return encoded.Length > 0; }
        public byte[] EncodeToPNG() { return encoded; }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class RenderTexture : Texture
    {
        RenderTexture() { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];

        public void RecalculateNormals() { normals = new Vector3[vertices.Length]; }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class ParticleSystem : Component
    {
        float playTime = -1f;

        public bool loop = true, enableEmission = true;
        public float duration = 5f, playbackSpeed = 1f;
        bool isPlaying { get { return playTime >= 0f && (loop || Time.time - playTime < duration / Math.Max(playbackSpeed, 1e-6f)); } }

        public void Play() { playTime = Time.time; }
        public void Play(bool withChildren) { foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) p.Play(); }
        public void Stop() { playTime = -1f; }
        public void Clear() { }
        public bool IsAlive() { return isPlaying; }
    }

    public class Animation : Behaviour
    {
        string playing;

        public bool Play(string animation) { playing = animation; return true; }
    }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name; }
    }

    public class Animator : Behaviour
    {
        readonly System.Collections.Generic.Dictionary<string, int> ints = new System.Collections.Generic.Dictionary<string, int>();
        string state = "";

        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;

        public void Play(string stateName) { state = stateName; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state }; }
    }

    public class AnimationCurve
    {
        readonly float t0, v0, t1, v1;

        AnimationCurve(float t0, float v0, float t1, float v1) { this.t0 = t0; this.v0 = v0; this.t1 = t1; this.v1 = v1; }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(timeStart, valueStart, timeEnd, valueEnd);
        }

        public float Evaluate(float time)
        {
            return t1 == t0 ? v0 : v0 + (v1 - v0) * Mathf.Clamp01((time - t0) / (t1 - t0));
        }
    }
}
