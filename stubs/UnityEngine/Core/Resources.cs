// Stand-in for Unity's Resources and TextAsset (engine stand-in, written for this project; not
// Unity's code). Reads src/Resources, copied beside the build: `<path>.prefab.json` gives a
// GameObject hierarchy (see PrefabLoader), `<path>.mat.json` a Material, images a Texture2D or
// Sprite, other files a TextAsset. Loaded assets are kept, as Unity keeps them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            string key = path + "|" + type.Name;
            if (cache.TryGetValue(key, out Object found) && found) return found;
            string file = Directory.Exists(Path.GetDirectoryName(Path.Combine(Root, path)))
                ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Root, path)), Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault()
                : null;
            if (file == null) return null;
            Object asset = Read(file, type);
            if (asset != null) { asset.name = Path.GetFileName(path); cache[key] = asset; }
            return asset;
        }

        static Object Read(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (file.EndsWith(".prefab.json")) return PrefabLoader.Load(JObject.Parse(File.ReadAllText(file)));
            if (file.EndsWith(".mat.json"))
            {
                JObject m = JObject.Parse(File.ReadAllText(file));
                var material = new Material(Shader.Find("Standard"));
                if (m["color"] != null) material.color = m["color"].ToObject<Color>();
                return material;
            }
            if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(File.ReadAllBytes(file));
                if (type != typeof(Sprite)) return tex;
                return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            return new TextAsset(File.ReadAllBytes(file));
        }

        public static AsyncOperation UnloadUnusedAssets() { cache.Clear(); return new AsyncOperation(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        // The roots that DontDestroyOnLoad does not keep: Unity keeps those apart.
        public GameObject[] GetRootGameObjects() { return Engine.RootObjects().Where(g => !g.keepOnLoad).ToArray(); }
    }

    // Unity's scene files cannot be read by the engine stand-in: a scene is one that a loaded asset
    // bundle holds in the stand-in's text form (see AssetBundle).
    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = "Main" }; }

        /// <summary>
        /// Single: removes the roots that DontDestroyOnLoad does not keep, builds the bundle's roots
        /// (as *.prefab.json), then every behaviour gets OnLevelWasLoaded with the scene's build
        /// index, -1 for a scene of an asset bundle.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            AssetBundle bundle = AssetBundle.loaded.LastOrDefault(b => b.scene == sceneName)
                ?? throw new NotSupportedException("No loaded asset bundle holds the scene " + sceneName);
            if (mode == LoadSceneMode.Single)
                foreach (GameObject go in GetActiveScene().GetRootGameObjects()) Object.DestroyImmediate(go);
            foreach (JObject json in bundle.roots)
                Object.Instantiate(PrefabLoader.Load(json)).name = (string)json["name"] ?? "";
            foreach (Component b in Engine.Behaviours()) Engine.Call(b, "OnLevelWasLoaded", -1);
        }
    }
}
