// Stand-in for Unity's devices and renderers (Animator, ParticleSystem, AudioSource, Camera, renderers, colliders, Input,
// Screen, WWW): plain components and statics that keep the state the code sets; nothing is drawn or played, no touch is reported.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Every state runs for one simulated second from its Play (the default state from the first query).</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] string state;
        [NonSerialized] float start = float.NaN;
        public void Play(string stateName) { state = stateName; start = Time.time; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (float.IsNaN(start)) start = Time.time;
            return new AnimatorStateInfo(state, Time.time - start);
        }
        public bool IsInTransition(int layerIndex) { return false; }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state, float elapsed) { this.state = state; normalizedTime = elapsed; }
        public float normalizedTime { get; }
        public float length { get { return 1f; } }
        public bool IsName(string name) { return name == state; }
    }

    public class ParticleSystem : Component
    {
        public float duration { get; } = 1f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void Simulate(float t, bool withChildren, bool restart) { }
    }

    public class Renderer : Component
    {
        Material shared;
        [NonSerialized] bool instanced;
        public bool enabled { get; set; } = true;
        /// <summary>A renderer on a placeholder holds a blank material, as the prefab's renderer would hold one.</summary>
        public Material sharedMaterial
        {
            get { if (shared == null && gameObject != null && gameObject.placeholder) shared = new Material { name = name }; return shared; }
            set { shared = value; instanced = false; }
        }
        /// <summary>The renderer's own copy of its shared material, made on first use as in Unity.</summary>
        public Material material
        {
            get { if (!instanced) { shared = sharedMaterial?.Copy() ?? new Material { name = name }; instanced = true; } return shared; }
            set { shared = value; instanced = true; }
        }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite { get; set; } }

    public class MeshFilter : Component
    {
        Mesh mesh;
        /// <summary>A mesh filter on a placeholder holds a blank mesh, as the prefab's would.</summary>
        public Mesh sharedMesh
        {
            get { if (mesh == null && gameObject != null && gameObject.placeholder) mesh = new Mesh { name = name }; return mesh; }
            set { mesh = value; }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
    public class BoxCollider : Collider { public Vector3 center { get; set; } public Vector3 size { get; set; } = Vector3.one; }

    public class AudioSource : Behaviour
    {
        AudioClip clipValue;
        /// <summary>A source on a placeholder holds a blank clip named after its object, as the prefab's would.</summary>
        public AudioClip clip
        {
            get { if (clipValue == null && gameObject != null && gameObject.placeholder) clipValue = new AudioClip { name = name }; return clipValue; }
            set { clipValue = value; }
        }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public void Play() { }
        public void PlayDelayed(float delay) { }
        public void Pause() { }
        public void Stop() { }
    }

    /// <summary>Screen and world share one space here: the points map to themselves.</summary>
    public class Camera : Behaviour
    {
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); } }
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }

    public struct Touch { public Vector2 position { get; set; } }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static bool GetMouseButtonDown(int button) { return false; }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    /// <summary>Nothing is downloaded: a download reports itself done.</summary>
    public class WWW
    {
        public float progress { get { return 1f; } }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
    }
}
