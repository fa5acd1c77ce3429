/*
 * Saves and loads ListaElementos objects, and arrays of them, with ES3 by storing the single items
 * member. The whole list goes through the serializer the type manager provides for
 * List<Elemento3d>. The creating read builds an empty ListaElementos and then fills it through the
 * same property switch.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ES3Types
{
[UnityEngine.Scripting.Preserve]
[ES3PropertiesAttribute("items")]
public class ES3UserType_ListaElementos : ES3ObjectType
{
	public static ES3Type Instance;

	public ES3UserType_ListaElementos() : base(typeof(ListaElementos))
	{ 
		Instance = this;
		priority = 1;
	}

	protected override void WriteObject(object obj, ES3Writer writer)
	{
		ListaElementos instance = (ListaElementos)obj;
writer.WriteProperty("items", instance.items, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(List<Elemento3d>), true));
	}

	protected override void ReadObject<T>(ES3Reader reader, object obj)
	{
		ListaElementos instance = (ListaElementos)obj;
		foreach(string propertyName in reader.Properties)
		{
			switch(propertyName)
			{	
				case "items":
					// A saved items list replaces the existing list reference entirely; if the key
					// is absent, items keeps the value it had after construction.
					instance.items = reader.Read<System.Collections.Generic.List<Elemento3d>>();
					break;
				// Any other key is skipped so its value does not shift the reader.
				default:
					reader.Skip();
					break;
			}
		}
	}

	protected override object ReadObject<T>(ES3Reader reader)
	{
		ListaElementos instance = new ListaElementos();
		ReadObject<T>(reader, instance);
		return instance;
	}
}

public class ES3UserType_ListaElementosArray : ES3ArrayType
{
	public static ES3Type Instance;

	public ES3UserType_ListaElementosArray() : base(typeof(ListaElementos[]), ES3UserType_ListaElementos.Instance)
	{
		Instance = this;
	}
}
}
