// Stand-in for Easy Save 3's ES3Type, the base types the project's ES3UserType_* classes derive from,
// the built-in ES3Type_* instances they name, ES3Writer and ES3Reader (written for this project from
// the callers; not the asset's code). For now they only compile: reading and writing throw.
using System;
using System.Collections.Generic;

public abstract class ES3Type
{
    public Type type;
    // The highest priority wins when two ES3Types are registered for one type.
    public int priority;

    protected ES3Type(Type type) { this.type = type; }

    public virtual void Write(object obj, ES3Writer writer) => throw ES3.Missing(GetType().Name + ".Write");
    public virtual object Read<T>(ES3Reader reader) => throw ES3.Missing(GetType().Name + ".Read");
}

public abstract class ES3ObjectType : ES3Type
{
    protected ES3ObjectType(Type type) : base(type) { }
    protected abstract void WriteObject(object obj, ES3Writer writer);
    protected abstract void ReadObject<T>(ES3Reader reader, object obj);
    protected abstract object ReadObject<T>(ES3Reader reader);
}

public abstract class ES3ComponentType : ES3Type
{
    protected ES3ComponentType(Type type) : base(type) { }
    protected abstract void WriteComponent(object obj, ES3Writer writer);
    protected abstract void ReadComponent<T>(ES3Reader reader, object obj);
}

public class ES3ArrayType : ES3Type
{
    public ES3Type elementType;
    public ES3ArrayType(Type type, ES3Type elementType) : base(type) { this.elementType = elementType; }
}

public class ES3Type_string : ES3Type { public static ES3Type Instance = new ES3Type_string(); public ES3Type_string() : base(typeof(string)) { } }
public class ES3Type_int : ES3Type { public static ES3Type Instance = new ES3Type_int(); public ES3Type_int() : base(typeof(int)) { } }
public class ES3Type_float : ES3Type { public static ES3Type Instance = new ES3Type_float(); public ES3Type_float() : base(typeof(float)) { } }
public class ES3Type_bool : ES3Type { public static ES3Type Instance = new ES3Type_bool(); public ES3Type_bool() : base(typeof(bool)) { } }
public class ES3Type_GameObject : ES3Type { public static ES3Type Instance = new ES3Type_GameObject(); public ES3Type_GameObject() : base(typeof(UnityEngine.GameObject)) { } }
public class ES3Type_Mesh : ES3Type { public static ES3Type Instance = new ES3Type_Mesh(); public ES3Type_Mesh() : base(typeof(UnityEngine.Mesh)) { } }
public class ES3Type_MaterialArray : ES3Type { public static ES3Type Instance = new ES3Type_MaterialArray(); public ES3Type_MaterialArray() : base(typeof(UnityEngine.Material[])) { } }

public class ES3Writer
{
    public void WriteProperty(string name, object value, ES3Type type) => throw ES3.Missing("ES3Writer.WriteProperty");
    public void WritePropertyByRef(string name, UnityEngine.Object value) => throw ES3.Missing("ES3Writer.WritePropertyByRef");
}

public class ES3Reader
{
    public IEnumerable<string> Properties => throw ES3.Missing("ES3Reader.Properties");
    public T Read<T>() => throw ES3.Missing("ES3Reader.Read");
    public T Read<T>(ES3Type type) => throw ES3.Missing("ES3Reader.Read");
    public void Skip() => throw ES3.Missing("ES3Reader.Skip");
}
