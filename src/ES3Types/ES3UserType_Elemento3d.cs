/*
 * Saves and loads Elemento3d objects, and arrays of them, with the ES3 save system. WriteObject
 * stores twenty-one members by value, each under its own key with a fixed serializer, and
 * relatedObject by reference. ReadObject walks whatever keys the saved data holds and assigns the
 * matching field, so the key order in the file does not matter. The creating ReadObject overload
 * builds an empty Elemento3d and fills it through the same switch. The static Instance field lets
 * other serializers reuse this one, such as the array type here and the ModelController
 * serializer.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ES3Types
{
[UnityEngine.Scripting.Preserve]
[ES3PropertiesAttribute("id", "referencia", "nombre", "categoria", "categoria_id", "subcategoria", "link_imagen", "largo", "ancho", "alto", "materiales", "appliedmateriales", "link_assets", "link_assets_mat", "precio", "config", "id_empresa", "activa", "isLocked", "isGroup", "parameters", "relatedObject")]
public class ES3UserType_Elemento3d : ES3ObjectType
{
	/// <summary>
	/// Set by the constructor so other serializers can reach this one; as a static reference it
	/// stays null until an instance has been constructed.
	/// </summary>
	public static ES3Type Instance;

	public ES3UserType_Elemento3d() : base(typeof(Elemento3d))
	{ 
		Instance = this;
		priority = 1;
	}

	protected override void WriteObject(object obj, ES3Writer writer)
	{
		// The cast throws InvalidCastException if anything other than an Elemento3d is passed in.
		Elemento3d instance = (Elemento3d)obj;
writer.WriteProperty("id", instance.id, ES3Type_string.Instance);
	writer.WriteProperty("referencia", instance.referencia, ES3Type_string.Instance);
	writer.WriteProperty("nombre", instance.nombre, ES3Type_string.Instance);
	writer.WriteProperty("categoria", instance.categoria, ES3Type_string.Instance);
	writer.WriteProperty("categoria_id", instance.categoria_id, ES3Type_string.Instance);
	writer.WriteProperty("subcategoria", instance.subcategoria, ES3Type_string.Instance);
	writer.WriteProperty("link_imagen", instance.link_imagen, ES3Type_string.Instance);
	writer.WriteProperty("largo", instance.largo, ES3Type_float.Instance);
	writer.WriteProperty("ancho", instance.ancho, ES3Type_float.Instance);
	writer.WriteProperty("alto", instance.alto, ES3Type_float.Instance);
	// Collection members get their serializer from the type manager for the exact generic type,
	// and ReadObject must read the same List and Dictionary types back for the data to match.
	writer.WriteProperty("materiales", instance.materiales, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(List<Material_Item>), true));
	writer.WriteProperty("appliedmateriales", instance.appliedmateriales, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(Dictionary<string, Material_Item>), true));
	writer.WriteProperty("link_assets", instance.link_assets, ES3Type_string.Instance);
	writer.WriteProperty("link_assets_mat", instance.link_assets_mat, ES3Type_string.Instance);
	writer.WriteProperty("precio", instance.precio, ES3Type_float.Instance);
	writer.WriteProperty("config", instance.config, ES3Type_string.Instance);
	writer.WriteProperty("id_empresa", instance.id_empresa, ES3Type_int.Instance);
	writer.WriteProperty("activa", instance.activa, ES3Type_int.Instance);
	writer.WriteProperty("isLocked", instance.isLocked, ES3Type_bool.Instance);
	writer.WriteProperty("isGroup", instance.isGroup, ES3Type_bool.Instance);
	writer.WriteProperty("parameters", instance.parameters, ES3Type_string.Instance);
	// Unlike every other member here, relatedObject is written as a reference rather than by
	// value.
	writer.WritePropertyByRef("relatedObject", instance.relatedObject);
	}

	/// <summary>
	/// Fills an existing Elemento3d from the reader. Members whose keys are absent keep their
	/// current values, and a key that appears twice is assigned twice, so the last value is kept.
	/// </summary>
	protected override void ReadObject<T>(ES3Reader reader, object obj)
	{
		Elemento3d instance = (Elemento3d)obj;
		foreach(string propertyName in reader.Properties)
		{
			switch(propertyName)
			{	
				case "id":
					instance.id = reader.Read<System.String>(ES3Type_string.Instance);
					break;
				case "referencia":
					instance.referencia = reader.Read<System.String>(ES3Type_string.Instance);
					break;
				case "nombre":
					instance.nombre = reader.Read<System.String>(ES3Type_string.Instance);
					break;
				case "categoria":
					instance.categoria = reader.Read<System.String>(ES3Type_string.Instance);
					break;
				case "categoria_id":
					instance.categoria_id = reader.Read<System.String>(ES3Type_string.Instance);
					break;
				case "subcategoria":
					instance.subcategoria = reader.Read<System.String>(ES3Type_string.Instance);
					break;
				case "link_imagen":
					instance.link_imagen = reader.Read<System.String>(ES3Type_string.Instance);
					break;
				case "largo":
					instance.largo = reader.Read<System.Single>(ES3Type_float.Instance);
					break;
				case "ancho":
					instance.ancho = reader.Read<System.Single>(ES3Type_float.Instance);
					break;
				case "alto":
					instance.alto = reader.Read<System.Single>(ES3Type_float.Instance);
					break;
				case "materiales":
					instance.materiales = reader.Read<System.Collections.Generic.List<Material_Item>>();
					break;
				case "appliedmateriales":
					instance.appliedmateriales = reader.Read<System.Collections.Generic.Dictionary<System.String, Material_Item>>();
					break;
				case "link_assets":
					instance.link_assets = reader.Read<System.String>(ES3Type_string.Instance);
					break;
				case "link_assets_mat":
					instance.link_assets_mat = reader.Read<System.String>(ES3Type_string.Instance);
					break;
				case "precio":
					instance.precio = reader.Read<System.Single>(ES3Type_float.Instance);
					break;
				case "config":
					instance.config = reader.Read<System.String>(ES3Type_string.Instance);
					break;
				case "id_empresa":
					instance.id_empresa = reader.Read<System.Int32>(ES3Type_int.Instance);
					break;
				case "activa":
					instance.activa = reader.Read<System.Int32>(ES3Type_int.Instance);
					break;
				case "isLocked":
					instance.isLocked = reader.Read<System.Boolean>(ES3Type_bool.Instance);
					break;
				case "isGroup":
					instance.isGroup = reader.Read<System.Boolean>(ES3Type_bool.Instance);
					break;
				case "parameters":
					instance.parameters = reader.Read<System.String>(ES3Type_string.Instance);
					break;
				case "relatedObject":
					instance.relatedObject = reader.Read<UnityEngine.GameObject>(ES3Type_GameObject.Instance);
					break;
				// Keys not listed in this switch are skipped instead of failing the load; Skip
				// consumes the unread value so the next key lines up.
				default:
					reader.Skip();
					break;
			}
		}
	}

	/// <summary>
	/// Creates a fresh Elemento3d with its constructor defaults and delegates to the overload
	/// above, so both load paths share one property switch.
	/// </summary>
	protected override object ReadObject<T>(ES3Reader reader)
	{
		Elemento3d instance = new Elemento3d();
		ReadObject<T>(reader, instance);
		return instance;
	}
}

/// <summary>
/// Serializer for Elemento3d[] that handles each element with ES3UserType_Elemento3d.Instance.
/// </summary>
public class ES3UserType_Elemento3dArray : ES3ArrayType
{
	public static ES3Type Instance;

	/// <summary>
	/// The element serializer is captured when this constructor runs; if ES3UserType_Elemento3d has
	/// not been constructed yet, null is passed to the base.
	/// </summary>
	public ES3UserType_Elemento3dArray() : base(typeof(Elemento3d[]), ES3UserType_Elemento3d.Instance)
	{
		Instance = this;
	}
}
}
