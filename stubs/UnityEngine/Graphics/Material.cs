// Stand-in for Unity's Material and Shader (engine stand-in, written for this project; not
// Unity's code). A material holds its shader and property values; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        internal readonly HashSet<string> colors = new HashSet<string>(), floats = new HashSet<string>(), textures = new HashSet<string>();

        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

        Shader() { }

        static Shader()
        {
            // Only these five shaders exist here, each with only the properties listed, so
            // HasProperty answers false for properties that Unity's shaders of the same name also
            // have, such as _Parallax or _DetailAlbedoMap on Standard.
            Add("Standard", "_Color _EmissionColor", "_Metallic _Glossiness _Cutoff _BumpScale _OcclusionStrength _Mode",
                "_MainTex _BumpMap _MetallicGlossMap _OcclusionMap _EmissionMap");
            Add("Unlit/Color", "_Color", "", "");
            Add("Unlit/Texture", "", "", "_MainTex");
            Add("Sprites/Default", "_Color", "", "_MainTex");
            Add("UI/Default", "_Color", "", "_MainTex");
        }

        static void Add(string name, string colors, string floats, string textures)
        {
            var s = new Shader { name = name };
            char[] sp = { ' ' };
            s.colors.UnionWith(colors.Split(sp, StringSplitOptions.RemoveEmptyEntries));
            s.floats.UnionWith(floats.Split(sp, StringSplitOptions.RemoveEmptyEntries));
            s.textures.UnionWith(textures.Split(sp, StringSplitOptions.RemoveEmptyEntries));
            known[name] = s;
        }

        // The stand-in's shaders by name; null for a name it does not have, as Unity.
        public static Shader Find(string name) => name != null && known.TryGetValue(name, out Shader s) ? s : null;

        internal bool Has(string property) => colors.Contains(property) || floats.Contains(property) || textures.Contains(property);

        internal static Color DefaultColor(string property) =>
            property == "_EmissionColor" ? Color.black : Color.white;

        internal static float DefaultFloat(string property) =>
            property == "_Glossiness" || property == "_Cutoff" ? 0.5f :
            property == "_BumpScale" || property == "_OcclusionStrength" ? 1f : 0f;
    }

    public class Material : Object
    {
        Shader m_Shader;
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(Shader shader)
        {
            if (shader == null) throw new ArgumentNullException(nameof(shader));
            this.shader = shader;
        }

        // A copy of source: same name, shader and property values.
        public Material(Material source)
        {
            name = source.name;
            m_Shader = source.m_Shader;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        protected override Object CloneAsset() => new Material(this);

        // Setting a shader adds its properties with their defaults; values already set are kept.
        public Shader shader
        {
            get => m_Shader;
            set
            {
                m_Shader = value;
                if (value == null) return;
                foreach (string p in value.colors) if (!colors.ContainsKey(p)) colors[p] = Shader.DefaultColor(p);
                foreach (string p in value.floats) if (!floats.ContainsKey(p)) floats[p] = Shader.DefaultFloat(p);
                foreach (string p in value.textures) if (!textures.ContainsKey(p)) textures[p] = null;
            }
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public bool HasProperty(string name) => m_Shader != null && m_Shader.Has(name);

        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default;
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture t) ? t : null;
    }
}
