using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Sits on every product placed in the scene (and on the walls and tent groups): keeps the
/// product, its optional parts and positions, applies materials, and switches between the 3D view
/// and the outline drawn on the floor.
/// </summary>
public class ModelController : MonoBehaviour
{
    public Elemento3d elemento = new Elemento3d();
    public bool selected;
    public bool isTent;
    public bool isOutlined;
    public bool materialModified;
    // Optional parts (tags starting with "opcional"), grouped by name.
    public Dictionary<string, List<GameObject>> configs = new Dictionary<string, List<GameObject>>();
    // Positions tagged localizador_elemento, localizador_elemento2 and localizador_elemento3.
    public List<GameObject> objectPositions = new List<GameObject>();
    public List<GameObject> objectPositions2 = new List<GameObject>();
    public List<GameObject> objectPositions3 = new List<GameObject>();
    public LineRenderer LineRenderer;
    public LoadingController loadingController;

    public void init(Elemento3d elemento)
    {
        this.elemento = elemento;
        // A saved project keeps only the dictionary, null for a model with no material yet: a
        // loaded model gets an empty one and the JSON form that the next save reads.
        if (elemento.appliedmateriales == null) elemento.appliedmateriales = new Dictionary<string, Material_Item>();
        if (string.IsNullOrEmpty(elemento.appliedmaterialsjson)) elemento.appliedmaterialsjson = JsonConvert.SerializeObject(elemento.appliedmateriales);
        configs = new Dictionary<string, List<GameObject>>();
        objectPositions = new List<GameObject>();
        objectPositions2 = new List<GameObject>();
        objectPositions3 = new List<GameObject>();
        foreach (Transform child in GetComponentsInChildren<Transform>(true))
        {
            string tag = child.tag;
            if (tag.StartsWith("opcional"))
            {
                if (!configs.ContainsKey(child.name))
                {
                    configs.Add(child.name, new List<GameObject>());
                }
                configs[child.name].Add(child.gameObject);
            }
            else if (tag == "localizador_elemento")
                objectPositions.Add(child.gameObject);
            else if (tag == "localizador_elemento2")
                objectPositions2.Add(child.gameObject);
            else if (tag == "localizador_elemento3")
                objectPositions3.Add(child.gameObject);
        }
    }

    public bool optionalIsEnabled(string name)
    {
        return configs[name].Exists(part => part.activeSelf);
    }

    public void optionalEnable(bool enable, string name)
    {
        foreach (GameObject part in configs[name])
        {
            part.SetActive(enable);
        }
    }

    /// <summary>
    /// Loads the material's texture on every part whose tag is the material's tag or whose name
    /// contains it; with save, records it in appliedmateriales under its aplicacion (its tag when
    /// that is empty), so the same material applied again replaces its entry. An image that a
    /// project's save wrote in persistentDataPath is put on the parts from that file.
    /// </summary>
    public void changeTextureTag(Material_Item material, bool save)
    {
        MainController main = GameObject.Find("UIController").GetComponent<MainController>();
        string tag = material.tag ?? "";
        string saved = Path.Combine(Application.persistentDataPath, material.image_url ?? "");
        foreach (Renderer part in parts(true))
        {
            if (part.tag == tag || part.name.Contains(tag))
            {
                if (File.Exists(saved))
                {
                    var image = new Texture2D(2, 2);
                    image.LoadImage(File.ReadAllBytes(saved));
                    part.material.mainTexture = image;
                }
                else
                {
                    main.StartCoroutine(main.loadTextureFromUrl(material, part.gameObject, "material" + material.id));
                }
            }
        }
        if (save)
        {
            elemento.appliedmateriales[string.IsNullOrEmpty(material.aplicacion) ? tag : material.aplicacion] = material;
            elemento.appliedmaterialsjson = JsonConvert.SerializeObject(elemento.appliedmateriales);
            materialModified = true;
        }
    }

    /// <summary>
    /// Hides the model and draws the outline of its bounds at its base, in its own space so the
    /// outline follows it when it is moved.
    /// </summary>
    public void modelToOutlines()
    {
        List<Renderer> renderers = parts(false);
        Bounds bounds = renderers.Count > 0 ? renderers[0].bounds : new Bounds(transform.position, Vector3.zero);
        foreach (Renderer r in renderers)
        {
            bounds.Encapsulate(r.bounds);
            r.enabled = false;
        }
        if (LineRenderer == null)
        {
            GameObject outline = new GameObject("outline");
            outline.transform.SetParent(transform, false);
            LineRenderer = outline.AddComponent<LineRenderer>();
            LineRenderer.useWorldSpace = false;
            LineRenderer.startWidth = LineRenderer.endWidth = 0.05f;
        }
        Vector3 min = bounds.min;
        Vector3 max = bounds.max;
        Vector3[] corners = { min, new Vector3(max.x, min.y, min.z), new Vector3(max.x, min.y, max.z), new Vector3(min.x, min.y, max.z), min };
        LineRenderer.positionCount = corners.Length;
        for (int i = 0; i < corners.Length; i++)
        {
            LineRenderer.SetPosition(i, LineRenderer.transform.InverseTransformPoint(corners[i]));
        }
        LineRenderer.enabled = true;
        isOutlined = true;
    }

    public void modelTo3d()
    {
        foreach (Renderer r in parts(false))
        {
            r.enabled = true;
        }
        if (LineRenderer != null)
        {
            LineRenderer.enabled = false;
        }
        isOutlined = false;
    }

    public void unlockModel()
    {
        elemento.isLocked = false;
    }

    /// <summary>
    /// Removes the cameras and lights that a loaded scene brought in with the model.
    /// </summary>
    public void clearModel()
    {
        foreach (Camera c in GetComponentsInChildren<Camera>(true))
        {
            Destroy(c);
        }
        foreach (Light l in GetComponentsInChildren<Light>(true))
        {
            Destroy(l);
        }
    }

    // The model's renderers, without the lines (its outline, measuring lines).
    List<Renderer> parts(bool includeInactive)
    {
        return GetComponentsInChildren<Renderer>(includeInactive).Where(r => !(r is LineRenderer)).ToList();
    }
}
