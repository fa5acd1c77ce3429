/*
 * Saves and restores the material arrays of Unity Renderer components, and arrays of renderers,
 * with ES3. Both materials and sharedMaterials pass through the material-array serializer when
 * written and when read.
 */
using UnityEngine;

namespace ES3Types
{
[UnityEngine.Scripting.Preserve]
[ES3PropertiesAttribute("materials", "sharedMaterials")]
public class ES3UserType_Renderer : ES3ComponentType
{
	public static ES3Type Instance;

	public ES3UserType_Renderer() : base(typeof(UnityEngine.Renderer))
	{ 
		Instance = this;
		priority = 1;
	}

	protected override void WriteComponent(object obj, ES3Writer writer)
	{
		var instance = (UnityEngine.Renderer)obj;
writer.WriteProperty("materials", instance.materials, ES3Type_MaterialArray.Instance);
	writer.WriteProperty("sharedMaterials", instance.sharedMaterials, ES3Type_MaterialArray.Instance);
	}

	protected override void ReadComponent<T>(ES3Reader reader, object obj)
	{
		var instance = (UnityEngine.Renderer)obj;
		foreach(string propertyName in reader.Properties)
		{
			switch(propertyName)
			{	
				// Both cases set the renderer's material slots, so when a file holds both keys,
				// the one read last wins. With the write order above, that is sharedMaterials.
				case "materials":
					instance.materials = reader.Read<UnityEngine.Material[]>(ES3Type_MaterialArray.Instance);
					break;
				case "sharedMaterials":
					instance.sharedMaterials = reader.Read<UnityEngine.Material[]>(ES3Type_MaterialArray.Instance);
					break;
				default:
					reader.Skip();
					break;
			}
		}
	}
}

public class ES3UserType_RendererArray : ES3ArrayType
{
	public static ES3Type Instance;

	public ES3UserType_RendererArray() : base(typeof(UnityEngine.Renderer[]), ES3UserType_Renderer.Instance)
	{
		Instance = this;
	}
}
}
