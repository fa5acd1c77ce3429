// Stand-in for Easy Save 3's ES3Type, the base types the project's ES3UserType_* classes derive from,
// the built-in ES3Type_* instances they name, ES3Writer and ES3Reader (written for this project from
// the callers; not the asset's code). Values become JSON tokens; scene objects met inside a saved
// value (GameObjects, components) are written as their id and found again among the objects loaded
// from the same file. The stand-in's instance ids stand for Easy Save's reference ids: a saved
// GameObject whose object is still in the scene (the same id and the saved name) is loaded into
// it, as Easy Save does by reference id; every other one is made new. The example builds the scene
// the same way at each start, so its objects keep their ids from start to start.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using ES3Internal;

public abstract class ES3Type
{
    public Type type;
    // The highest priority wins when two ES3Types are registered for one type.
    public int priority;

    protected ES3Type(Type type) { this.type = type; }

    public abstract void Write(object obj, ES3Writer writer);
    public abstract object Read<T>(ES3Reader reader);
}

public abstract class ES3ObjectType : ES3Type
{
    protected ES3ObjectType(Type type) : base(type) { }
    protected abstract void WriteObject(object obj, ES3Writer writer);
    protected abstract void ReadObject<T>(ES3Reader reader, object obj);
    protected abstract object ReadObject<T>(ES3Reader reader);

    public override void Write(object obj, ES3Writer writer) { writer.token = new JObject(); WriteObject(obj, writer); }
    public override object Read<T>(ES3Reader reader) => ReadObject<T>(reader);
}

public abstract class ES3ComponentType : ES3Type
{
    protected ES3ComponentType(Type type) : base(type) { }
    protected abstract void WriteComponent(object obj, ES3Writer writer);
    protected abstract void ReadComponent<T>(ES3Reader reader, object obj);

    public override void Write(object obj, ES3Writer writer) { writer.token = new JObject(); WriteComponent(obj, writer); }

    // A component loaded on its own gets a new (inactive) GameObject to sit on.
    public override object Read<T>(ES3Reader reader)
    {
        var go = new GameObject(type.Name);
        go.SetActive(false);
        Component c = go.AddComponent(type);
        ReadComponent<T>(reader, c);
        return c;
    }

    internal void ReadInto(ES3Reader reader, JToken token, Component c) { reader.value = token; ReadComponent<object>(reader, c); }
}

// Arrays and lists: a JSON array of the elements.
public class ES3ArrayType : ES3Type
{
    public ES3Type elementType;
    public ES3ArrayType(Type type, ES3Type elementType) : base(type) { this.elementType = elementType; }

    Type Element => type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];

    public override void Write(object obj, ES3Writer writer) =>
        writer.token = new JArray(((IEnumerable)obj).Cast<object>().Select(e => writer.Value(e, elementType)).ToArray());

    public override object Read<T>(ES3Reader reader)
    {
        List<object> items = ((JArray)reader.value).Select(e => reader.Value(e, Element, elementType)).ToList();
        IList list = type.IsArray ? Array.CreateInstance(Element, items.Count) : (IList)Activator.CreateInstance(type);
        for (int i = 0; i < items.Count; i++)
            if (type.IsArray) list[i] = items[i]; else list.Add(items[i]);
        return list;
    }
}

// Dictionaries: a JSON object, one member a key.
public class ES3DictionaryType : ES3Type
{
    public ES3DictionaryType(Type type) : base(type) { }

    Type[] Args => type.GetGenericArguments();

    public override void Write(object obj, ES3Writer writer)
    {
        var o = new JObject();
        foreach (DictionaryEntry e in (IDictionary)obj) o[e.Key.ToString()] = writer.Value(e.Value, ES3TypeMgr.GetOrCreateES3Type(Args[1]));
        writer.token = o;
    }

    public override object Read<T>(ES3Reader reader)
    {
        var d = (IDictionary)Activator.CreateInstance(type);
        foreach (JProperty p in ((JObject)reader.value).Properties().ToList())
            d[Convert.ChangeType(p.Name, Args[0])] = reader.Value(p.Value, Args[1], null);
        return d;
    }
}

// Plain classes and structs (Material_Item, Vector3, Quaternion, Color): their public fields; or,
// for the stand-in's Unity types, the fields or properties named.
public class ES3ReflectedType : ES3ObjectType
{
    readonly string[] members;
    public ES3ReflectedType(Type type, params string[] members) : base(type)
    {
        this.members = members.Length > 0 ? members : type.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name).ToArray();
    }

    internal static void WriteMembers(object obj, ES3Writer writer, string[] names)
    {
        foreach (string n in names)
        {
            MemberInfo m = Member(obj.GetType(), n);
            writer.WriteProperty(n, m is PropertyInfo p ? p.GetValue(obj) : ((FieldInfo)m).GetValue(obj), ES3TypeMgr.GetOrCreateES3Type(TypeOf(m)));
        }
    }

    internal static void ReadMembers(object obj, ES3Reader reader)
    {
        foreach (string n in reader.Properties)
        {
            MemberInfo m = Member(obj.GetType(), n);
            object v = reader.Value(reader.value, TypeOf(m), null);
            if (m is PropertyInfo p) p.SetValue(obj, v); else ((FieldInfo)m).SetValue(obj, v);
        }
    }

    static MemberInfo Member(Type t, string name) => (MemberInfo)t.GetProperty(name) ?? t.GetField(name);
    static Type TypeOf(MemberInfo m) => m is PropertyInfo p ? p.PropertyType : ((FieldInfo)m).FieldType;

    protected override void WriteObject(object obj, ES3Writer writer) => WriteMembers(obj, writer, members);
    protected override void ReadObject<T>(ES3Reader reader, object obj) => ReadMembers(obj, reader);
    protected override object ReadObject<T>(ES3Reader reader)
    {
        object obj = Activator.CreateInstance(type);
        ReadMembers(obj, reader);
        return obj;
    }
}

// Strings, numbers and booleans: the JSON value itself.
public class ES3ValueType : ES3Type
{
    public ES3ValueType(Type type) : base(type) { }
    public override void Write(object obj, ES3Writer writer) => writer.token = new JValue(obj);
    public override object Read<T>(ES3Reader reader) => reader.value.ToObject(type);
}

public class ES3Type_string : ES3ValueType { public static ES3Type Instance = new ES3Type_string(); public ES3Type_string() : base(typeof(string)) { } }
public class ES3Type_int : ES3ValueType { public static ES3Type Instance = new ES3Type_int(); public ES3Type_int() : base(typeof(int)) { } }
public class ES3Type_float : ES3ValueType { public static ES3Type Instance = new ES3Type_float(); public ES3Type_float() : base(typeof(float)) { } }
public class ES3Type_bool : ES3ValueType { public static ES3Type Instance = new ES3Type_bool(); public ES3Type_bool() : base(typeof(bool)) { } }

public class ES3Type_Mesh : ES3ReflectedType
{
    public static ES3Type Instance = new ES3Type_Mesh();
    public ES3Type_Mesh() : base(typeof(Mesh), "name", "vertices", "normals", "uv", "triangles") { }
}

public class ES3Type_BoxCollider : ES3ComponentType
{
    public static ES3Type Instance = new ES3Type_BoxCollider();
    public ES3Type_BoxCollider() : base(typeof(BoxCollider)) { }
    protected override void WriteComponent(object obj, ES3Writer writer) => ES3ReflectedType.WriteMembers(obj, writer, new[] { "center", "size", "isTrigger", "enabled" });
    protected override void ReadComponent<T>(ES3Reader reader, object obj) => ES3ReflectedType.ReadMembers(obj, reader);
}

// A material by value: name, shader, and the shader's colours, floats and textures (as PNG).
public class ES3Type_Material : ES3Type
{
    public static ES3Type Instance = new ES3Type_Material();
    public ES3Type_Material() : base(typeof(Material)) { }

    public override void Write(object obj, ES3Writer writer)
    {
        var m = (Material)obj;
        var o = new JObject { ["name"] = m.name, ["shader"] = m.shader.name };
        foreach (string p in m.shader.colors) o[p] = writer.Value(m.GetColor(p), ES3TypeMgr.GetOrCreateES3Type(typeof(Color)));
        foreach (string p in m.shader.floats) o[p] = m.GetFloat(p);
        foreach (string p in m.shader.textures) if (m.GetTexture(p) is Texture2D t) o[p] = Convert.ToBase64String(t.EncodeToPNG());
        writer.token = o;
    }

    public override object Read<T>(ES3Reader reader)
    {
        var o = (JObject)reader.value;
        var m = new Material(Shader.Find((string)o["shader"])) { name = (string)o["name"] };
        foreach (string p in m.shader.colors) if (o[p] != null) m.SetColor(p, (Color)reader.Value(o[p], typeof(Color), null));
        foreach (string p in m.shader.floats) if (o[p] != null) m.SetFloat(p, (float)o[p]);
        foreach (string p in m.shader.textures)
            if (o[p] != null)
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(Convert.FromBase64String((string)o[p]));
                m.SetTexture(p, t);
            }
        return m;
    }
}

public class ES3Type_MaterialArray : ES3ArrayType
{
    public static ES3Type Instance = new ES3Type_MaterialArray();
    public ES3Type_MaterialArray() : base(typeof(Material[]), ES3Type_Material.Instance) { }
}

// A GameObject by value: name, tag, layer, active, local transform, the components that have an
// ES3Type, and its children, each with the id references to it were saved under.
public class ES3Type_GameObject : ES3Type
{
    public static ES3Type Instance = new ES3Type_GameObject();
    public ES3Type_GameObject() : base(typeof(GameObject)) { }

    public override void Write(object obj, ES3Writer writer)
    {
        var go = (GameObject)obj;
        Transform t = go.transform;
        ES3Type v3 = ES3TypeMgr.GetOrCreateES3Type(typeof(Vector3));
        var o = new JObject
        {
            ["id"] = go.GetInstanceID(), ["name"] = go.name, ["tag"] = go.tag, ["layer"] = go.layer, ["active"] = go.activeSelf,
            ["position"] = writer.Value(t.localPosition, v3), ["scale"] = writer.Value(t.localScale, v3),
            ["rotation"] = writer.Value(t.localRotation, ES3TypeMgr.GetOrCreateES3Type(typeof(Quaternion))),
        };
        var components = new JArray();
        foreach (Component c in go.GetComponents<Component>())
            if (ES3TypeMgr.GetOrCreateES3Type(c.GetType(), false) is ES3ComponentType ct)
                components.Add(new JObject { ["type"] = c.GetType().FullName, ["id"] = c.GetInstanceID(), ["value"] = writer.Value(c, ct, true) });
        o["components"] = components;
        o["children"] = new JArray(t.Cast<Transform>().Select(c => writer.Value(c.gameObject, this, true)).ToArray());
        writer.token = o;
    }

    // Every object of the hierarchy is found in the scene or made first, then the components are
    // read, so references among them resolve; each object takes its saved active state last.
    public override object Read<T>(ES3Reader reader)
    {
        var fill = new List<Action>();
        var scene = Engine.SceneObjects().ToDictionary(g => (long)g.GetInstanceID());
        GameObject go = Build((JObject)reader.value, null, reader, fill, scene);
        foreach (Action a in fill) a();
        return go;
    }

    static GameObject Build(JObject o, Transform parent, ES3Reader reader, List<Action> fill, Dictionary<long, GameObject> scene)
    {
        if (!scene.TryGetValue((long)o["id"], out GameObject go) || go.name != (string)o["name"])
        {
            go = new GameObject((string)o["name"]);
            go.SetActive(false);
        }
        go.tag = (string)o["tag"];
        go.layer = (int)o["layer"];
        reader.data.refs[(long)o["id"]] = go;
        if (parent != null && go.transform.parent != parent) go.transform.SetParent(parent, false);
        go.transform.localPosition = (Vector3)reader.Value(o["position"], typeof(Vector3), null);
        go.transform.localRotation = (Quaternion)reader.Value(o["rotation"], typeof(Quaternion), null);
        go.transform.localScale = (Vector3)reader.Value(o["scale"], typeof(Vector3), null);
        // A saved component is read into one of its type that the object has and no other saved
        // component took, else into a new one.
        var taken = new List<Component>();
        foreach (JObject c in o["components"])
        {
            Type type = typeof(ES3).Assembly.GetType((string)c["type"]);
            Component component = go.components.FirstOrDefault(x => x.GetType() == type && !taken.Contains(x)) ?? go.AddComponent(type);
            taken.Add(component);
            reader.data.refs[(long)c["id"]] = component;
            fill.Add(() => ((ES3ComponentType)ES3TypeMgr.GetOrCreateES3Type(type)).ReadInto(reader, c["value"], component));
        }
        foreach (JObject child in o["children"]) Build(child, go.transform, reader, fill, scene);
        fill.Add(() => go.SetActive((bool)o["active"]));
        return go;
    }
}

public class ES3Writer
{
    internal readonly ES3.Data data;
    internal JToken token;

    internal ES3Writer(ES3.Data data) { this.data = data; }

    public void WriteProperty(string name, object value, ES3Type type) => ((JObject)token)[name] = Value(value, type);

    public void WritePropertyByRef(string name, UnityEngine.Object value) =>
        ((JObject)token)[name] = value == null ? JValue.CreateNull() : new JValue(value.GetInstanceID());

    // A value's token; a GameObject or component not given by value is written as its id.
    internal JToken Value(object value, ES3Type type, bool byValue = false)
    {
        if (value == null || value is UnityEngine.Object o && o == null) return JValue.CreateNull();
        if (!byValue && (value is GameObject || value is Component)) return new JValue(((UnityEngine.Object)value).GetInstanceID());
        var writer = new ES3Writer(data);
        type.Write(value, writer);
        return writer.token;
    }
}

public class ES3Reader
{
    internal readonly ES3.Data data;
    // The value being read: an object while its Properties are walked, then each property's value.
    internal JToken value;

    internal ES3Reader(ES3.Data data) { this.data = data; }

    public IEnumerable<string> Properties
    {
        get
        {
            foreach (JProperty p in ((JObject)value).Properties().ToList())
            {
                value = p.Value;
                yield return p.Name;
            }
        }
    }

    public T Read<T>() => (T)Value(value, typeof(T), null);
    public T Read<T>(ES3Type type) => (T)Value(value, typeof(T), type);
    // The value of a property nobody reads is left as it is.
    public void Skip() { }

    // A saved id stands for the object loaded from this file under that id (null when there is none).
    internal object Value(JToken token, Type t, ES3Type type)
    {
        value = token;
        if (token.Type == JTokenType.Null) return null;
        if (token.Type == JTokenType.Integer && typeof(UnityEngine.Object).IsAssignableFrom(t))
            return data.refs.TryGetValue((long)token, out UnityEngine.Object o) ? o : null;
        return (type ?? ES3TypeMgr.GetOrCreateES3Type(t)).Read<object>(this);
    }
}
