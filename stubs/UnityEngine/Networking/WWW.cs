// Stand-in for Unity's WWW and AssetBundle (engine stand-in, written for this project; not Unity's
// code). WWW downloads through UnityWebRequest (finished when made). Unity's asset bundles cannot
// be read here: an asset bundle is the stand-in's text form, {"scene": "<name>", "roots": [objects
// as in *.prefab.json]}, which holds that scene; any other bytes hold no scene and no assets.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }

        public string url { get { return request.url; } }
        public bool isDone { get { return request.isDone; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return request.error; } }
        public byte[] bytes { get { return request.downloadHandler.data ?? new byte[0]; } }
        public string text { get { return request.downloadHandler.text; } }
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }
        public AssetBundle assetBundle { get { return error == null ? AssetBundle.LoadFromMemory(bytes) : null; } }
        public void Dispose() { request.Dispose(); }
    }

    public class AssetBundle : Object
    {
        // The bundles loaded and not unloaded: SceneManager.LoadScene builds a scene from them.
        internal static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        internal string scene;
        internal JArray roots;

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            var bundle = new AssetBundle();
            try
            {
                JObject json = JObject.Parse(Encoding.UTF8.GetString(binary));
                bundle.scene = (string)json["scene"];
                bundle.roots = json["roots"] as JArray ?? new JArray();
            }
            catch (JsonException) { }
            loaded.Add(bundle);
            return bundle;
        }
        public bool isStreamedSceneAssetBundle { get { return scene != null; } }
        public string[] GetAllScenePaths() { return scene != null ? new[] { "Assets/" + scene + ".unity" } : new string[0]; }
        public void Unload(bool unloadAllLoadedObjects) { loaded.Remove(this); DestroyImmediate(this); }
    }
}
