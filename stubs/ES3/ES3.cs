// Stand-in for Easy Save 3's ES3, ES3Settings, ES3Internal.ES3TypeMgr and ES3PropertiesAttribute
// (written for this project from its callers; not the asset's code). A file is a JSON object of
// keys in Application.persistentDataPath; Save writes to the cache until StoreCachedFile, CacheFile
// reads a file into it, Load reads from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ES3
{
    public enum Location { Cache }
    public enum ReferenceMode { ByRef, ByValue, ByRefAndValue }

    // A file's keys, and the objects loaded from it by the id they were saved under.
    internal class Data
    {
        public JObject keys = new JObject();
        public Dictionary<long, UnityEngine.Object> refs = new Dictionary<long, UnityEngine.Object>();
    }

    static readonly Dictionary<string, Data> cache = new Dictionary<string, Data>();

    static string FullPath(string path) => Path.Combine(Application.persistentDataPath, path);

    static Data Cached(string path)
    {
        string full = FullPath(path);
        if (!cache.TryGetValue(full, out Data data)) cache[full] = data = new Data();
        return data;
    }

    // GameObjects and components given here are saved by value; inside them, by reference.
    public static void Save<T>(string key, T value, ES3Settings settings)
    {
        Data data = Cached(settings.path);
        data.keys[key] = new ES3Writer(data).Value(value, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(T)), true);
    }

    public static T Load<T>(string key, ES3Settings settings)
    {
        Data data = Cached(settings.path);
        JToken token = data.keys[key] ?? throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + settings.path + "\"");
        return (T)new ES3Reader(data).Value(token, typeof(T), null);
    }

    public static T Load<T>(string key, T defaultValue, ES3Settings settings) =>
        KeyExists(key, settings) ? Load<T>(key, settings) : defaultValue;

    public static bool KeyExists(string key, ES3Settings settings) => Cached(settings.path).keys.ContainsKey(key);

    public static void CacheFile(ES3Settings settings)
    {
        cache[FullPath(settings.path)] = new Data { keys = JObject.Parse(File.ReadAllText(FullPath(settings.path))) };
    }

    public static void StoreCachedFile(string filePath) => File.WriteAllText(FullPath(filePath), Cached(filePath).keys.ToString());

    // The names of the files in the save folder.
    public static string[] GetFiles() => Directory.GetFiles(Application.persistentDataPath).Select(Path.GetFileName).ToArray();

    public static void DeleteFile(string filePath)
    {
        File.Delete(FullPath(filePath));
        cache.Remove(FullPath(filePath));
    }

    // The callers name .jpg files: the texture is written as a JPG beside the saves.
    public static void SaveImage(Texture2D texture, string imagePath) => File.WriteAllBytes(FullPath(imagePath), texture.EncodeToJPG());
}

public class ES3Settings
{
    public string path = "SaveFile.es3";
    // Members that are scene objects are always saved by reference here.
    public ES3.ReferenceMode memberReferenceMode = ES3.ReferenceMode.ByRef;

    public ES3Settings(ES3.Location location) { }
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
        static List<ES3Type> types;

        // The stand-in's own types, then the project's ES3Types (element types before their arrays),
        // whose constructors set their Instance.
        static void Init()
        {
            if (types != null) return;
            types = new List<ES3Type> { ES3Type_string.Instance, ES3Type_int.Instance, ES3Type_float.Instance, ES3Type_bool.Instance,
                ES3Type_GameObject.Instance, ES3Type_Mesh.Instance, ES3Type_Material.Instance, ES3Type_MaterialArray.Instance, ES3Type_BoxCollider.Instance };
            foreach (Type t in typeof(ES3Type).Assembly.GetTypes()
                .Where(t => t.Namespace == "ES3Types" && t.IsSubclassOf(typeof(ES3Type))).OrderBy(t => t.IsSubclassOf(typeof(ES3ArrayType))))
                types.Add((ES3Type)Activator.CreateInstance(t));
        }

        // A component takes the type of its nearest base that has one (MeshRenderer: Renderer's);
        // lists, arrays, dictionaries and plain classes or structs get one made on first use.
        public static ES3Type GetOrCreateES3Type(Type type, bool throwException = true)
        {
            Init();
            for (Type t = type; t != null && (t == type || typeof(Component).IsAssignableFrom(t)); t = t.BaseType)
            {
                ES3Type found = types.Where(x => x.type == t).MaxBy(x => x.priority);
                if (found != null) return found;
            }
            ES3Type made = type.IsArray ? new ES3ArrayType(type, GetOrCreateES3Type(type.GetElementType()))
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? new ES3ArrayType(type, GetOrCreateES3Type(type.GetGenericArguments()[0]))
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>) ? new ES3DictionaryType(type)
                : typeof(UnityEngine.Object).IsAssignableFrom(type) ? null
                : new ES3ReflectedType(type);
            if (made == null && throwException) throw new NotSupportedException("Easy Save 3 stand-in: no ES3Type for " + type);
            if (made != null) types.Add(made);
            return made;
        }
    }
}
