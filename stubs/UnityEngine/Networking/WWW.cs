// Stand-in for Unity's WWW and AssetBundle (engine stand-in, written for this project; not Unity's
// code). WWW downloads through UnityWebRequest (finished when made). Unity's asset bundles cannot
// be read here: an AssetBundle made from any bytes holds no scene and no assets.
using System;
using System.Net;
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
        public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle(); }
        public bool isStreamedSceneAssetBundle { get { return false; } }
        public string[] GetAllScenePaths() { return new string[0]; }
        public void Unload(bool unloadAllLoadedObjects) { DestroyImmediate(this); }
    }
}
