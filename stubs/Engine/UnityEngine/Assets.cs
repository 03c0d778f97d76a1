// Stand-in for Unity's asset classes (Texture, Sprite, Shader, Material, Mesh, AudioClip, AssetBundleManifest): blank data holders, nothing is loaded or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; }
        public int height { get; }
    }
    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        Texture2D tex;
        /// <summary>A sprite always sits on a texture: a blank one named after the sprite.</summary>
        public Texture2D texture { get { return tex ?? (tex = new Texture2D { name = name }); } }
        public Rect rect { get; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { tex = texture, name = texture.name }; }
    }

    public class Shader : Object
    {
        /// <summary>Every shader is "in the build": a blank shader with that name.</summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    /// <summary>Keeps the properties the code sets, by name, as Unity's material does.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Shader shader { get; set; } = new Shader { name = "Standard" };
        public Texture mainTexture { get { return values.TryGetValue("_MainTex", out object t) ? (Texture)t : null; } set { values["_MainTex"] = value; } }
        public void SetFloat(string name, float value) { values[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { values[name + "_ST"] = value; }
        internal Material Copy()
        {
            var copy = new Material { name = name + " (Instance)", shader = shader };
            foreach (var pair in values) copy.values[pair.Key] = pair.Value;
            return copy;
        }
    }

    public class Mesh : Object { public Bounds bounds { get; } }
    public class AudioClip : Object { public float length { get; } }
    /// <summary>Lists the asset bundles of a build; no bundles ship here.</summary>
    public class AssetBundleManifest : Object { public string[] GetAllAssetBundles() { return new string[0]; } }
}
