// Stand-in for Easy Save 3's ES3, ES3Settings, ES3Internal.ES3TypeMgr and ES3PropertiesAttribute
// (written for this project from its callers; not the asset's code). For now it only compiles:
// saving and loading throw until they are written.
using System;
using UnityEngine;

public static class ES3
{
    public enum Location { File, Cache }
    public enum ReferenceMode { ByRef, ByValue, ByRefAndValue }

    internal static NotSupportedException Missing(string what) =>
        new NotSupportedException("Easy Save 3 stand-in: " + what + " is not written yet");

    public static void Save<T>(string key, T value, ES3Settings settings) => throw Missing("ES3.Save");
    public static T Load<T>(string key, ES3Settings settings) => throw Missing("ES3.Load");
    public static T Load<T>(string key, T defaultValue, ES3Settings settings) => throw Missing("ES3.Load");
    public static bool KeyExists(string key, ES3Settings settings) => throw Missing("ES3.KeyExists");
    public static void CacheFile(ES3Settings settings) => throw Missing("ES3.CacheFile");
    public static void StoreCachedFile(string filePath) => throw Missing("ES3.StoreCachedFile");
    public static string[] GetFiles() => throw Missing("ES3.GetFiles");
    public static void DeleteFile(string filePath) => throw Missing("ES3.DeleteFile");
    public static void SaveImage(Texture2D texture, string imagePath) => throw Missing("ES3.SaveImage");
}

public class ES3Settings
{
    public ES3.Location location;
    public string path = "SaveFile.es3";
    public ES3.ReferenceMode memberReferenceMode = ES3.ReferenceMode.ByRef;

    public ES3Settings(ES3.Location location) { this.location = location; }
}

[AttributeUsage(AttributeTargets.Class)]
public class ES3PropertiesAttribute : Attribute
{
    public readonly string[] members;
    public ES3PropertiesAttribute(params string[] members) { this.members = members; }
}

namespace ES3Internal
{
    public static class ES3TypeMgr
    {
        public static ES3Type GetOrCreateES3Type(Type type, bool throwException = true) => throw ES3.Missing("ES3TypeMgr.GetOrCreateES3Type");
    }
}
