/*
 * Saves and restores the projectId string of proyectData components, and arrays of them, with ES3.
 */
using UnityEngine;

namespace ES3Types
{
[UnityEngine.Scripting.Preserve]
[ES3PropertiesAttribute("projectId")]
public class ES3UserType_proyectData : ES3ComponentType
{
	public static ES3Type Instance;

	public ES3UserType_proyectData() : base(typeof(proyectData))
	{ 
		Instance = this;
		priority = 1;
	}

	protected override void WriteComponent(object obj, ES3Writer writer)
	{
		var instance = (proyectData)obj;
writer.WriteProperty("projectId", instance.projectId, ES3Type_string.Instance);
	}

	protected override void ReadComponent<T>(ES3Reader reader, object obj)
	{
		var instance = (proyectData)obj;
		foreach(string propertyName in reader.Properties)
		{
			switch(propertyName)
			{	
				// A missing projectId key leaves the component's current value untouched, and any
				// other key is skipped.
				case "projectId":
					instance.projectId = reader.Read<System.String>(ES3Type_string.Instance);
					break;
				default:
					reader.Skip();
					break;
			}
		}
	}
}

public class ES3UserType_proyectDataArray : ES3ArrayType
{
	public static ES3Type Instance;

	/// <summary>
	/// ES3UserType_proyectData.Instance is captured at construction, so that serializer has to
	/// exist first.
	/// </summary>
	public ES3UserType_proyectDataArray() : base(typeof(proyectData[]), ES3UserType_proyectData.Instance)
	{
		Instance = this;
	}
}
}
