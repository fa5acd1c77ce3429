/*
 * Saves and loads the state of ModelController components with ES3. The elemento member is written
 * through the Elemento3d serializer, and the GameObject lists and the dictionary of lists through
 * type-manager serializers. LineRenderer is written as a reference. Loading writes each saved key
 * back onto an existing component and skips keys it does not know. Because elemento uses
 * ES3UserType_Elemento3d.Instance directly, that serializer must already be constructed when this
 * one writes or reads.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ES3Types
{
[UnityEngine.Scripting.Preserve]
[ES3PropertiesAttribute("elemento", "selected", "isTent", "configs", "objectPositions", "objectPositions2", "objectPositions3", "materialModified", "LineRenderer")]
public class ES3UserType_ModelController : ES3ComponentType
{
	public static ES3Type Instance;

	public ES3UserType_ModelController() : base(typeof(ModelController))
	{ 
		Instance = this;
		priority = 1;
	}

	protected override void WriteComponent(object obj, ES3Writer writer)
	{
		var instance = (ModelController)obj;
writer.WriteProperty("elemento", instance.elemento, ES3UserType_Elemento3d.Instance);
	writer.WriteProperty("selected", instance.selected, ES3Type_bool.Instance);
	writer.WriteProperty("isTent", instance.isTent, ES3Type_bool.Instance);
	// configs maps each string key to a list of GameObjects; the configs case below must read back
	// this same dictionary type.
	writer.WriteProperty("configs", instance.configs, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(Dictionary<string, List<GameObject>>), true));
	writer.WriteProperty("objectPositions", instance.objectPositions, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(List<GameObject>), true));
	writer.WriteProperty("objectPositions2", instance.objectPositions2, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(List<GameObject>), true));
	writer.WriteProperty("objectPositions3", instance.objectPositions3, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(List<GameObject>), true));
	writer.WriteProperty("materialModified", instance.materialModified, ES3Type_bool.Instance);
	// Only a reference to the line renderer is stored, not its settings.
	writer.WritePropertyByRef("LineRenderer", instance.LineRenderer);
	}

	protected override void ReadComponent<T>(ES3Reader reader, object obj)
	{
		var instance = (ModelController)obj;
		foreach(string propertyName in reader.Properties)
		{
			switch(propertyName)
			{	
				case "elemento":
					// The assignment replaces the whole elemento object rather than updating the
					// fields of the current one.
					instance.elemento = reader.Read<Elemento3d>(ES3UserType_Elemento3d.Instance);
					break;
				case "selected":
					instance.selected = reader.Read<System.Boolean>(ES3Type_bool.Instance);
					break;
				case "isTent":
					instance.isTent = reader.Read<System.Boolean>(ES3Type_bool.Instance);
					break;
				case "configs":
					instance.configs = reader.Read<System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.List<UnityEngine.GameObject>>>();
					break;
				case "objectPositions":
					instance.objectPositions = reader.Read<System.Collections.Generic.List<UnityEngine.GameObject>>();
					break;
				case "objectPositions2":
					instance.objectPositions2 = reader.Read<System.Collections.Generic.List<UnityEngine.GameObject>>();
					break;
				case "objectPositions3":
					instance.objectPositions3 = reader.Read<System.Collections.Generic.List<UnityEngine.GameObject>>();
					break;
				case "materialModified":
					instance.materialModified = reader.Read<System.Boolean>(ES3Type_bool.Instance);
					break;
				// This member is read without an explicit serializer, so ES3 resolves one for
				// LineRenderer from the generic argument.
				case "LineRenderer":
					instance.LineRenderer = reader.Read<UnityEngine.LineRenderer>();
					break;
				// Unknown keys are skipped so the remaining properties still load.
				default:
					reader.Skip();
					break;
			}
		}
	}
}

public class ES3UserType_ModelControllerArray : ES3ArrayType
{
	public static ES3Type Instance;

	public ES3UserType_ModelControllerArray() : base(typeof(ModelController[]), ES3UserType_ModelController.Instance)
	{
		Instance = this;
	}
}
}
