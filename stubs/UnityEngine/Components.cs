// Stand-in for Unity's built-in components and assets: Camera, Rigidbody, colliders, Collision,
// audio, particles, Animator, renderers, Material, Sprite, Texture2D. They hold their state and
// nothing more: physics is not simulated (the host delivers collisions), nothing is drawn or heard;
// an AudioSource stops once its clip's length has passed (a placeholder clip is 0 s long).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Live())
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }
        /// <summary>The UI is a screen-space overlay here: screen and world points coincide.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        /// <summary>Forces are not simulated.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }
    public class MeshCollider : Collider { }
    public class BoxCollider : Collider { }
    public class SphereCollider : Collider { }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    /// <summary>What a host builds to deliver OnCollisionEnter.</summary>
    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts = new ContactPoint[0];
        public Transform transform { get { return collider.transform; } }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public class AudioClip : Object
    {
        public float length;
        public bool LoadAudioData() { return true; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        float startedAt = -1f;
        public bool isPlaying
        {
            get { return startedAt >= 0 && (loop || clip != null && Time.unscaledTime - startedAt < clip.length); }
        }
        public void Play() { startedAt = Time.unscaledTime; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string name, bool value) { parameters[name] = value; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material() { }
        public Material(Material source) { color = source.color; foreach (var kv in source.colors) colors[kv.Key] = kv.Value; }
        public Color color = Color.white;
        public void SetColor(string name, Color value) { if (name == "_Color") color = value; else colors[name] = value; }
    }

    public class Renderer : Component
    {
        [System.NonSerialized] bool owned;
        public Material sharedMaterial;
        /// <summary>Like Unity, reading material gives this renderer its own copy of the shared one.</summary>
        public Material material
        {
            get
            {
                if (!owned)
                {
                    sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    owned = true;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; owned = true; }
        }
    }
    public class MeshRenderer : Renderer { }

    public class Texture2D : Object
    {
        public int width = 1;
        public int height = 1;
        public Texture2D() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture == null ? "" : texture.name };
        }
    }
}
