// Stand-in for Unity's JsonUtility (engine stand-in, written for this project; not Unity's code):
// the public and [SerializeField] fields of [Serializable] classes, through Newtonsoft.Json.
// Dictionaries, properties and references to engine objects are not serialised, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => Cloner.IsSerialized(f) && !typeof(Object).IsAssignableFrom(f.FieldType)
                                && !typeof(IDictionary).IsAssignableFrom(f.FieldType))
                    .Cast<MemberInfo>().ToList();
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        /// <summary>
        /// A top-level JSON array is read here too; Unity's FromJson only takes an object.
        /// </summary>
        public static object FromJson(string json, Type type) { return JsonConvert.DeserializeObject(json, type, settings); }
    }
}
