/*
 * Saves and reloads a layout of placed models as an Easy Save 3 file, using one of two formats
 * chosen by Config.ES3_SAVE. The ".3dl" path clones the whole model hierarchy and stores it by
 * reference. The ".es3" path stores the live hierarchy and adds per-model material, box-collider
 * and tent-mesh entries under composite keys, which loadingSceneEs later looks up with the same
 * keys. Both save paths and deleteFile end by calling loadProjects, which rebuilds one list button
 * per saved file. Each load coroutine rebuilds the room boundaries and hands models to
 * MainController, unless insertIntoCurrentProject is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using Siccity.GLTFUtility;
using UnityEngine.Networking;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

public class LoadSaveController : MonoBehaviour
{
    public InputField projectName;
    public GameObject projetPanel;
    public GameObject mainGameObject;
    public GameObject loadingPanel;
    public GameObject generalUi;
    public NotificationController notification;
    public GameObject homePanel;
    public MainController main;
    public GameObject boundaries;
    public GameObject boundariesMaterials;

    public CameraController camController;
    /// <summary>
    /// Buttons built by loadProjects; they are kept so the next rebuild can destroy them before
    /// creating new ones.
    /// </summary>
    private List<GameObject> botones = new List<GameObject>();

    /// <summary>
    /// When true, loading skips the project id, boundary scale and wall materials, so the loaded
    /// models are added to the current scene.
    /// </summary>
    public bool insertIntoCurrentProject = false;

    public void setInsertIntoCurrentProject(bool i)
    {
        insertIntoCurrentProject = i;
    }

    public void saveProject()
    {
        // An empty name only shows an error notification; no coroutine starts and the loading
        // panel stays hidden.
        if(projectName.text != "")
        {
            loadingPanel.SetActive(true);
            if(Config.ES3_SAVE)
                StartCoroutine(savingSceneEs3(projectName.text));
            else
                StartCoroutine(savingScene(projectName.text));
        }else
            {
                main.notification.showNotification("Error","Debe indicar un nombre para guardar");
            }
    }

    private IEnumerator savingSceneEs3(string file)
    {
        // Waits one frame so the loading panel just enabled in saveProject can be drawn before the
        // saving work starts.
        yield return null;
        // With the Cache location each Save only writes to memory, and StoreCachedFile below
        // writes the whole file to disk at once.
        ES3Settings settings = new ES3Settings(ES3.Location.Cache);
        settings.path = file + ".es3";

        ES3.Save<GameObject>("Models",mainGameObject,settings);
        
        yield return null;
        // Used as a set of keys already written. Models that share an elemento.id and renderer
        // name get one entry, e.g. two models with id "42" and a renderer "Body" both map to
        // "42::Body", and only the first model's materials are saved.
        Dictionary<string,int> keywords = new Dictionary<string,int>();
        List<string> savedGLB = new List<string>();
        ModelController [] models = mainGameObject.GetComponentsInChildren<ModelController>();
        
       
        foreach(ModelController model in models)
        {
            Renderer [] renderers = model.GetComponentsInChildren<Renderer>();

            // Key form is "<id>::boxcollider". loadingSceneEs only adds a collider from it when
            // the model has none.
            if(!keywords.ContainsKey(model.elemento.id+"::boxcollider"))
            {
                BoxCollider bc = model.gameObject.GetComponent<BoxCollider>();

                if(bc!=null)
                {
                    ES3.Save<BoxCollider>(model.elemento.id+"::boxcollider",bc,settings);
                    keywords.Add(model.elemento.id+"::boxcollider",1);
                }
            }

            foreach(Renderer rendered in renderers)
            {
                Debug.Log(rendered.name);
                if(!keywords.ContainsKey(model.elemento.id+"::"+rendered.name))
                {
                    ES3.Save<Material[]>(model.elemento.id+"::"+rendered.name,rendered.materials,settings);
                    keywords.Add(model.elemento.id+"::"+rendered.name,1);
                }
                // Yields after each renderer, which spreads a large save over many frames.
                yield return null;
            }

            // Only models whose link_assets names a .glb file or a measure or label anchor are
            // saved whole, and once per distinct link_assets string.
            if(model.elemento.link_assets.Contains(".glb") 
            || model.elemento.link_assets.Contains("Anchor/measure") 
            || model.elemento.link_assets.Contains("Anchor/label"))
            {
                if(!savedGLB.Contains(model.elemento.link_assets))
                {
                    savedGLB.Add(model.elemento.link_assets);
                    ES3.Save<ModelController>(model.elemento.link_assets,model,settings);
                }
            }

            // For tents, the shared mesh of every renderer in every nested ModelController is
            // stored under "<id>::<renderer name>::mesh". Children with a null id are skipped.
            if(model.isTent)
            {
                foreach(ModelController mdl in model.GetComponentsInChildren<ModelController>())
                {
                    Debug.Log(mdl.elemento.id);
                    foreach(Renderer rdr in mdl.GetComponentsInChildren<Renderer>())
                    {
                        if(mdl.elemento.id!=null)
                        {
                            MeshFilter mf = rdr.gameObject.GetComponent<MeshFilter>();
                            if(!keywords.ContainsKey(mdl.elemento.id+"::"+rdr.name+"::mesh"))
                            {
                                ES3.Save<Mesh>(mdl.elemento.id+"::"+rdr.name+"::mesh",mf.sharedMesh,settings);
                                keywords.Add(mdl.elemento.id+"::"+rdr.name+"::mesh",1);
                            }
                        }
                    }
                }
            }
        }
        yield return null;
        ES3.Save<Vector3>("BoundariesSize",boundaries.transform.localScale,settings);
        ES3.Save<ModelController>("BoundariesMaterials",boundariesMaterials.GetComponent<ModelController>(),settings);
        // Writes the in-memory cache to disk as "<name>.es3"; nothing reaches the file before this
        // call.
        ES3.StoreCachedFile(file+".es3");
        notification.showNotification("Project Saved","Saved");
        loadingPanel.SetActive(false);
        // Refreshes the project list so the new or overwritten file appears.
        loadProjects();
    } 

    private IEnumerator savingScene(string file)
    {
       
        yield return null;

        // Works on a copy so that pruning objects and rewriting material data leaves the live
        // scene untouched.
        GameObject cloneMain = Instantiate(mainGameObject);
        cloneMain.name = "Models";
        Transform[] completeGameObject = cloneMain.GetComponentsInChildren<Transform>();
        
        // Each Transform of the clone is visited. Objects without a ModelController are destroyed,
        // and the root is kept because its name was set to "Models" above.
        foreach(Transform trans in completeGameObject)
        {
            ModelController model = trans.gameObject.GetComponent<ModelController>();
            if(model==null && trans.gameObject.name != cloneMain.name)
            {
                // Destroy takes effect at the end of the frame, so the pruned objects are gone by
                // the time the clone is saved after the yield below.
                Destroy(trans.gameObject);
            }else if(trans.gameObject.name != cloneMain.name)
            {
                model.elemento.relatedObject = trans.gameObject;
                // appliedmateriales is rebuilt from its JSON string, so the saved object carries
                // the dictionary form.
                model.elemento.appliedmateriales = JsonConvert.DeserializeObject<Dictionary<string,Material_Item>>(model.elemento.appliedmaterialsjson);

                if(model.elemento.appliedmateriales!=null)
                {
                    if(model.elemento.appliedmateriales.ContainsKey("BACKGROUND_IMAGE"))
                    {
                        Renderer rend = model.gameObject.GetComponent<Renderer>();
                        
                        // The background texture is saved as a separate image named after the
                        // transform's instance id, e.g. "12345_texture.jpg", and image_url is
                        // pointed at that file name.
                        model.elemento.appliedmateriales["BACKGROUND_IMAGE"].image_url = model.gameObject.transform.GetInstanceID().ToString()+"_texture.jpg";
                        ES3.SaveImage((Texture2D)rend.material.mainTexture,model.gameObject.transform.GetInstanceID().ToString()+"_texture.jpg");
                    }  
                }
            }
        }

        ES3Settings settings = new ES3Settings(ES3.Location.Cache);
        // ByRef makes member references point at saved objects rather than copying them inline.
        settings.memberReferenceMode = ES3.ReferenceMode.ByRef;
        settings.path = file+".3dl";
        yield return null;
        ES3.Save<GameObject>("Models",cloneMain,settings);
        ES3.Save<Vector3>("BoundariesSize",boundaries.transform.localScale,settings);
        ES3.Save<ModelController>("BoundariesMaterials",boundariesMaterials.GetComponent<ModelController>(),settings);
        // The clone exists only for serialization and is removed once it has been written to the
        // cache.
        Destroy(cloneMain);
        yield return null;
        yield return null;
        ES3.StoreCachedFile(file+".3dl");
        loadProjects();
        notification.showNotification("Proyecto Guardado","Guardado");
        loadingPanel.SetActive(false);
    } 

    public void loadProjects()
    {
        // Lists files in Easy Save's default location; only names containing ".3dl" or ".es3"
        // produce a button.
        string[] files = ES3.GetFiles();

        foreach(GameObject btn in botones)
            Destroy(btn);

        botones.Clear();
        
        foreach(string projectPath in files)
        {
            if(projectPath.Contains(".3dl"))
            {
                // Each button is a copy of the projetPanel template, placed under the same parent
                // and activated because the template may be hidden.
                GameObject project = Instantiate(projetPanel,projetPanel.transform.parent);
                
                project.GetComponentInChildren<Text>().text = projectPath.Replace(".3dl","");
                
                project.SetActive(true);

                // Child 0 is the load button and child 1 the delete button. Each lambda captures
                // this iteration's path.
                project.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(()=>loadProject(projectPath));
                project.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(()=>deleteFile(projectPath));
                botones.Add(project);
            }

            // Files in the second format open through loadProjectEs instead of loadProject.
            if(projectPath.Contains(".es3"))
            {
                GameObject project = Instantiate(projetPanel,projetPanel.transform.parent);
                
                project.GetComponentInChildren<Text>().text = projectPath.Replace(".es3","");
                
                project.SetActive(true);

                project.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(()=>loadProjectEs(projectPath));
                project.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(()=>deleteFile(projectPath));
                botones.Add(project);
            }
            
        }
    }

    public void deleteFile(string file)
    {
        // Deletes the file, then rebuilds the list so its button disappears.
        ES3.DeleteFile(file);
        loadProjects();
    }

    public void loadProject(string pathProject)
    {
        loadingPanel.SetActive(true); 

        // The input field is filled with the project name without its extension, so a later save
        // writes back to the same name.
        if(projectName!=null)
        projectName.text = pathProject.Replace(".3dl","");

        StartCoroutine(loadingScene(pathProject));
    }

    private IEnumerator loadingScene(string file)
    {   
        // Yielding the string only defers the work by one frame.
        yield return file;
        Debug.Log(file);
        ES3Settings settings = new ES3Settings(ES3.Location.Cache);
        settings.path = file;
        // Reads the file from disk into the cache; the Cache-location loads below read from it.
        ES3.CacheFile(settings);
        
        // The loaded "Models" root becomes a temporary container. Its children are reparented or
        // handed to MainController, and the container itself is destroyed at the end.
        GameObject capa = ES3.Load<GameObject>("Models",settings);        

        if(!insertIntoCurrentProject)
        {
            proyectData pd = capa.GetComponent<proyectData>();
            if(pd !=null)
            {
                proyectData currentPd = mainGameObject.GetComponent<proyectData>();
                if(currentPd !=null)
                {
                    // Only the project id is copied onto the existing proyectData; the loaded
                    // component stays on the temporary container.
                    currentPd.projectId = pd.projectId;
                }
                
            }

            // Vector3.one is used when the file has no boundary size entry.
            Vector3 boundariesSize = ES3.Load<Vector3>("BoundariesSize",Vector3.one,settings);
            ModelController walls = ES3.Load<ModelController>("BoundariesMaterials",new ModelController(),settings);
            Debug.Log(boundariesSize);
            boundaries.transform.localScale = boundariesSize;

            // Wall materials are rebuilt only when the loaded controller has at least one applied
            // material. A new ModelController on boundariesMaterials takes the loaded data, and
            // each material is applied through changeTextureTag.
            if(walls!=null && walls.elemento.appliedmateriales.Count > 0)
            {
                ModelController mc = boundariesMaterials.AddComponent<ModelController>();

                mc.elemento = walls.elemento;
                main.walls = boundariesMaterials;
                main.configWalls(mc.elemento.id);

                foreach(Material_Item material in mc.elemento.appliedmateriales.Values)
                {
                    mc.changeTextureTag(material,false);
                }
            }
            boundariesMaterials.transform.parent = boundaries.transform;
            // Removes the loaded temporary wall controller; its data now lives on the component
            // added above.
            Destroy(walls);
        }
        Debug.Log(capa.GetComponentsInChildren<Transform>().Length);
        ModelController lastModelController = null;

        // Each Transform under the container that has a ModelController is visited, except the
        // root, which is recognized by its name.
        foreach(Transform trans in capa.GetComponentsInChildren<Transform>())
        {   
            Debug.Log(trans.gameObject.name);
            ModelController model = trans.gameObject.GetComponent<ModelController>();
            if(model!=null && trans.gameObject.name !=capa.name)
            {
                // Objects tagged "Player" are moved under mainGameObject before their data is
                // passed on.
                if(trans.tag=="Player")
                {
                    trans.parent = mainGameObject.transform;
                }

                model.elemento.relatedObject = trans.gameObject;
                // Remembers the most recent model so the wait below has an object to watch.
                lastModelController = model;

                main.cargarProductoDesdeUrl(model.elemento);
                Debug.Log(capa.GetComponentsInChildren<Transform>().Length);
               
            }
            loadingPanel.SetActive(true);
        }
        
        Debug.Log(capa.GetComponentsInChildren<Transform>().Length);
        // A destroyed Unity object compares equal to null, so this waits until that last model's
        // object is destroyed. If no model was found it is already null and the wait ends at once.
        yield return new WaitUntil(()=>lastModelController==null);
        Destroy(capa);
        loadingPanel.SetActive(false);
        homePanel.SetActive(false);
        camController.switchCameraState("top");
        Camera.main.transform.position = new Vector3(0,10,0);
        camController.controlSetEnable(true);
        camController.top.GetComponent<PanZoom>().enabled=true;
        // Hides this controller's own object, with its load and save UI, and shows the general UI
        // with a top camera at (0, 10, 0).
        gameObject.SetActive(false);
        generalUi.SetActive(true);

        yield return null;
    } 

    public void loadProjectEs(string pathProject)
    {
        loadingPanel.SetActive(true); 

        if(projectName!=null)
        projectName.text = pathProject.Replace(".es3","");

        StartCoroutine(loadingSceneEs(pathProject));
    }

    private IEnumerator loadingSceneEs(string file)
    {   
        // Defers the load by one frame, as in loadingScene.
        yield return file;
        Debug.Log(file);
        ES3Settings settings = new ES3Settings(ES3.Location.Cache);
        settings.path = file;
        ES3.CacheFile(settings);
        
        GameObject capa = ES3.Load<GameObject>("Models",settings);        

        if(!insertIntoCurrentProject)
        {
            Vector3 boundariesSize = ES3.Load<Vector3>("BoundariesSize",Vector3.one,settings);
            ModelController walls = ES3.Load<ModelController>("BoundariesMaterials",new ModelController(),settings);
            
            Debug.Log(boundariesSize);

            boundaries.transform.localScale = boundariesSize;
            if(walls!=null && walls.elemento.appliedmateriales.Count > 0)
            {
                ModelController mc = boundariesMaterials.AddComponent<ModelController>();

                mc.elemento = walls.elemento;
                main.walls = boundariesMaterials;
                main.configWalls(mc.elemento.id);

                foreach(Material_Item material in mc.elemento.appliedmateriales.Values)
                {
                    mc.changeTextureTag(material,false);
                }
            }
            boundariesMaterials.transform.parent = boundaries.transform;
            Destroy(walls);
        }
        // Unlike loadingScene, this path keeps the loaded hierarchy and patches every
        // ModelController in place, using the keys written by savingSceneEs3.
        ModelController[] models = capa.GetComponentsInChildren<ModelController>();

        foreach(ModelController model in models)
        {
            Renderer [] renderers = model.GetComponentsInChildren<Renderer>();

            foreach(Renderer rendered in renderers)
            {
                // Materials are restored per renderer from "<id>::<renderer name>". Renderers
                // without a saved entry keep what the loaded object already has.
                if(ES3.KeyExists(model.elemento.id+"::"+rendered.name, settings))
                {
                    Material [] matArray = ES3.Load<Material[]>(model.elemento.id+"::"+rendered.name, settings);
                    rendered.materials = matArray;
                }

                // This check sits inside the renderer loop, but the GetComponent test adds the
                // collider at most once. A model with no renderers never reaches it.
                if(ES3.KeyExists(model.elemento.id+"::boxcollider",settings))
                {
                    if(model.gameObject.GetComponent<BoxCollider>()==null)
                    {
                        BoxCollider bc = ES3.Load<BoxCollider>(model.elemento.id+"::boxcollider",settings);
                    
                        BoxCollider newBc = model.gameObject.AddComponent<BoxCollider>();

                        // The restored collider is always a trigger, and only its size and center
                        // are copied from the saved one.
                        newBc.isTrigger = true;

                        newBc.size = bc.size;
                        newBc.center = bc.center;
                    }
                }

                // Yields after each renderer to spread the restore over frames.
                yield return null;
            }

            // The same link_assets test as in saving: these models are reparented if tagged
            // "Player" and then passed to MainController for loading.
            if (model.elemento.link_assets.Contains(".glb") 
                || model.elemento.link_assets.Contains("Anchor/measure") 
                || model.elemento.link_assets.Contains("Anchor/label"))
            {
                if(model.gameObject.tag=="Player")
                {
                    model.gameObject.transform.parent = mainGameObject.transform;
                }

                model.elemento.relatedObject = model.gameObject;
                main.cargarProductoDesdeUrl(model.elemento);
            }

            // For tents, each saved shared mesh is put back on the matching renderer's MeshFilter.
            if(model.isTent)
            {
                foreach(ModelController mdl in model.GetComponentsInChildren<ModelController>())
                {
                    if(mdl.elemento.id!=null)
                    {
                        foreach(Renderer rdr in mdl.GetComponentsInChildren<Renderer>())
                        {
                            if(ES3.KeyExists(mdl.elemento.id+"::"+rdr.name+"::mesh",settings))
                            {
                                MeshFilter mf = rdr.gameObject.GetComponent<MeshFilter>();
                                Mesh m = ES3.Load<Mesh>(mdl.elemento.id+"::"+rdr.name+"::mesh",settings);
                                mf.sharedMesh = m;
                            }
                        }
                    }
                }
            }
        }
        homePanel.SetActive(false);
        camController.switchCameraState("top");
        Camera.main.transform.position = new Vector3(0,10,0);
        camController.controlSetEnable(true);
        camController.top.GetComponent<PanZoom>().enabled=true;
        gameObject.SetActive(false);
        generalUi.SetActive(true);
        loadingPanel.SetActive(false);

        yield return null;
    }  
} 
