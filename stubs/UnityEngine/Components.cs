// Stand-in for Unity's built-in components: Camera (perspective ScreenPointToRay), Collider and BoxCollider
// (ray hits on the box), Renderer (bounds of a unit mesh scaled by the transform), Material, Sprite,
// Animator (parameters kept and readable), AudioSource and AudioClip (play state only, no sound), Canvas,
// CanvasGroup, and Social (the leaderboard service, never signed in). Nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                GameObject g = GameObject.FindGameObjectWithTag("MainCamera");
                return g ? g.GetComponent<Camera>() : null;
            }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        /// <summary>The camera looks along +z; a screen point maps to a ray through the view frustum.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            // The camera's rotation is ignored here: every ray starts at its position and leans
            // away from +z, unlike Unity, where the ray follows the camera's own forward axis.
            float tanHalf = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float aspect = (float)pixelWidth / pixelHeight;
            float nx = 2f * pos.x / pixelWidth - 1f;
            float ny = 2f * pos.y / pixelHeight - 1f;
            return new Ray(transform.position, new Vector3(nx * tanHalf * aspect, ny * tanHalf, 1f));
        }
    }

    public class Collider : Component
    {
        public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            // The box here is axis-aligned and centred on the transform's position, ignoring
            // rotation, unlike Unity's BoxCollider, which turns with the transform and has a
            // center offset.
            Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            Vector3 c = transform.position;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { c.x - Math.Abs(half.x), c.y - Math.Abs(half.y), c.z - Math.Abs(half.z) };
            float[] max = { c.x + Math.Abs(half.x), c.y + Math.Abs(half.y), c.z + Math.Abs(half.z) };
            float tMin = 0f, tMax = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                        return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax)
                    return false;
            }
            hitInfo.point = ray.GetPoint(tMin);
            return true;
        }
    }

    public class Renderer : Component
    {
        public Material material;

        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Material : Object
    {
        public Color color = Color.white;
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material(string name) { this.name = name; }

        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 v;
            return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool b && b; }
        public void SetFloat(string name, float value) { parameters[name] = value; }

        /// <summary>A trigger stays set (GetBool reads true) until a clip would consume it.</summary>
        public void SetTrigger(string name) { parameters[name] = true; }

        internal void ResetParameters() { parameters.Clear(); }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false once a non-looping
        /// clip has played to its end.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    /// <summary>The leaderboard service: nobody is ever signed in, so every report answers false.</summary>
    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            callback(false);
        }
    }
}
