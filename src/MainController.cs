using Newtonsoft.Json;
using Proyecto26;
using RuntimeGizmos;
using SFB;
using Siccity.GLTFUtility;
using SimpleFileBrowser;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainController : MonoBehaviour
{
    // Esta variable cambia si el catalogo esta en modo 3D o en modo dibujo.
    bool mode3d = true;
    // esta variable hace referencia a las posiciones del localizador escogido, este localizador indica una posicionse hace referencoa a un elemento con tag; 
    public List<GameObject> locations = new List<GameObject>();
    // esta variable determina si luego de colocar el producto, sobre la posicion se elimina la posicion del optien
    public bool locateOnce = true;

    // Elemento del menu estatico, este item se utiliza como referencia para construir los demas elementos del menu dinamico
    public GameObject menuItem;
    // Elemento del menu estatico, hace referencia al menu que controla los menus para cargar fotos y oobjetos superpuestos como el menu de ubicacion del take a photo.
    public GameObject menuPhotoItem;
    // Controlador del panel de opciones del modelo
    public OptionsModelController optionsModel;

    // Lista de botones que coresponden al menu dinamico de las opciones
    private List<GameObject> photoButtons = new List<GameObject>();
    // Lista de botones que coresponden a los materiales disponibles en un modelo en escena.
    private Dictionary<string, GameObject> materialButtons = new Dictionary<string, GameObject>();
    // lista de materiales
    public List<Material_Item> items = new List<Material_Item>();

    // lista de opciones del modelo actualmente seleccionado
    private List<GameObject> btnOptions = new List<GameObject>();
    // Lista de elementos del menu principal, el cual esta conpelpuesto de acciones, y globos interactivos que llevan a algo
    public ListaNavegacion main_navigation_list;
    // Lista de productos asociados al menu principal
    public ListaElementos main_product_list;
    // lista de todos los modelos que estan actualmente en el proyecto
    public List<Elemento3d> modelsInProyect;
    // Historial de navegacion del menu, esta variable se utiliza para saber a donde volver cada vez que se utilice un boton de volver
    private List<Navegacion> menu_navigation = new List<Navegacion>();
    // Elemento padre de todos los modelos
    public GameObject menuCatalogue;
    // Elemento padre del menu de fotos
    public GameObject menuPhotoCatalogue;
    // botones dinamicos en pantalla
    private List<GameObject> buttons = new List<GameObject>();
    // Controlador del loader
    public LoadingController loadingController;
    // Elemento del menu que se esta cargando
    public Elemento3d elementoCargado;
    // Elemento que contiene todos los elementos  insertados en la escena, este elemento es el unico que se contempla a la hora de crear cotizaicones o exportar proyectos.
    public GameObject modelsGroup;
    // Origen de luz de la escena
    public Light sun;
    // Controlador de las camaras y posiciones
    public CameraController cameraController;
    // Controllador de las notificaciones
    public NotificationController notification;
    // Controlador del idioma
    public LanguageController lang;
    // Boton de bloqueo del viewport
    public GameObject lockBtn;
    // Ultimo modelo abierto en pantalla
    public ModelController lastModelOpened;
    // Capacidad del dispositivo para abrir AR
    public bool arCapableDevice;
    // template del limite de cada cuadro de espacio
    public GameObject boundaries;
    // bandera para saber si el modelo cargado proviene de una escena json
    private bool isScene;
    // bandera para saber si ya se escogio una imagen de fondo
    private bool imagePicked;
    // boton del menu de materiales dinamico
    public GameObject menuMaterialButton;
    // panel del menu de materiales
    public GameObject menuMaterialPanel;
    // Label de campo de texto de la foto
    FollowCameraUI labelcontroller;
    // Text entry de la foto
    public InputField labelText;
    // decsripcion de fotoentrada
    public Text productDescText;
    // Controlador de los muros
    public wallBuilder wallOptions;
    // Controlador del tamaño de los modelos
    public ModelSizeController modelSizeController;
    // Pared actual del cuarto
    public GameObject walls;
    // Menu de botones de opciones en la parte inferior del menu en la pantalla.
    public GameObject bntOptions;
    // Boton de los materiales en el las opciones inferiores.
    public GameObject btnMaterials;
    // Boton de texto dinamico en el las opciones inferiores.
    public GameObject btnText;
    // Descripcion en pantalla del modelo seleccionado, en el simulador de antes y despues.
    public Text modelDesc;
    
    public GameObject enable3dbtn;
    public GameObject disable3dbtn;

    Navegacion lastMenuLoaded;

    private IEnumerator coroutine;
    
    private AssetBundle assetBundleAsset;
    
    private AssetBundle assetBundle;
    private Vector3 _startPos;

    // Notificacion de salida de la aplicacion
    public NotificationController exitNotification;
    private string categoriaSelected;

    // Opciones de tamaño para las carpas
    public Dropdown widthSelect;
    public Dropdown heightSelect;
    public GameObject sizePanel;
    public GameObject tentButton;
    public GameObject tentGroup;

    // Metodo que carga el menu, en el comienza si aun nada ha sucedido es un punto de reinicio por lo que elimina el historial de navegacion
    // This method is loaded for each first item of the menu, that is why it is loaded with and id_father of 0.
    public void loadMenu(int id_padre)
    {
        if (id_padre == 0)
        {
            menu_navigation.Clear();
        }

        foreach (GameObject go in GameObject.FindGameObjectsWithTag("btn_dynamic"))
        {
            Destroy(go);
        }

        // global variable where ther is a lst of all the "id_padre" cachesd in the app
        foreach (Navegacion menu_item in main_navigation_list.navegacion)
        {
            // if the padre reference is correct (Meaning it matches the id_padre that is send, then the menu containt is loaded
            if (menu_item.id_padre == id_padre)
            {
                
                if (cameraController.activeCamera == "catalogue" && !menu_item.ref3.Contains("NO_CATALOG") || cameraController.activeCamera != "catalogue")
                {
                    // a new object is instantied
                    GameObject data = Instantiate(menuItem);
                    // the Name of the object is set
                    data.name = "btn_" + menu_item.id.ToString();
                    // the object is visible
                    data.SetActive(true);
                    // The tag of all the buttons dinamic are set to identify and remove them in the future
                    data.tag = "btn_dynamic";
                    // The button is childs
                    data.transform.SetParent(menuItem.transform.parent);
                    data.transform.localScale = Vector3.one;
                    // The text of the button is sett
                    data.transform.GetChild(0).GetComponent<Text>().text = menu_item.nombre.ToUpper();
                    // onclick beahivure on the button is added, the action is send in the paramters.
                    data.GetComponent<Button>().onClick.AddListener(() => accionMenuDinamico(menu_item));
                    // the rotation the item is rotated.
                    data.transform.rotation = new Quaternion(0, 0, 0, 0);
                }
            }
        }
    }
    

    private void Start()
    {
        sun = RenderSettings.sun;
        
    }

    // main function to load background scenario
    private void OnLevelWasLoaded(int level)
    {
        loadingController.showLoader();

        RenderSettings.skybox = Resources.Load("Sky_8", typeof(Material)) as Material;
        RenderSettings.sun = sun;

        GameObject player;
        Scene scene = SceneManager.GetActiveScene();

        GameObject[] objetos = scene.GetRootGameObjects();
        player = null;
        foreach (GameObject element in objetos)
        {
            if (element.tag != "Player")
            {
                Destroy(element);
            }
            else
            {
                player = element;
            }
        }

        if (player != null)
        {
            isScene = true;
            processNewModel(player);
        }

        loadingController.hideLoader();
    }

    public void setImagePicked(bool status)
    {
        imagePicked = status;
    }
    public void simulationOverPhoto()
    {
        if (imagePicked == false)
        {
            imagePicked = true;
            PickImage(2000);
        }
        
		GetComponent<ScenePlaneController>().showBaseGrid(false);
        cameraController.photo.GetComponent<PhotoCameraController>().setEnablePhotoMode(true);
        cameraController.switchPhotoCamera(true);
        notification.showCameraInteraction();
    }

    // metodo que abre imagenes del sistema, en base a un tamaño maximo permitido.
    private void PickImage(int maxSize)
    {
        var extensions = new[] {
            new ExtensionFilter("Image", "png", "jpg", "jpeg"), };

        // Abrir archivo
        StandaloneFileBrowser.OpenFilePanelAsync(lang.translate("Seleccionar fondo"), "", extensions, false, (paths) =>
        {
            if (paths == null || paths.Length == 0)
            {
                return;
            }
            byte[] bytes = FileBrowserHelpers.ReadBytesFromFile(paths[0]);
            Texture2D image = new Texture2D(2, 2);

            image.LoadImage(bytes);

            cameraController.photo.GetComponent<PhotoCameraController>().changeImageBackground(image);
        });

        
    }

    // Cargar Fondo
    private void loadBackground(GameObject toObject)
    {
        var extensions = new[] {
            new ExtensionFilter("Image", "png", "jpg", "jpeg"), };


        // Abrir archivo
        TransformGizmo tr = cameraController.currentCamera.gameObject.GetComponent<RuntimeGizmos.TransformGizmo>();
        if (tr != null)
        {
            tr.isEnabled = true;
        }
        StandaloneFileBrowser.OpenFilePanelAsync(lang.translate("Seleccionar fondo"), "", extensions, false, (paths) =>
        {
            if (paths == null || paths.Length == 0)
            {
                return;
            }
            byte[] bytes = FileBrowserHelpers.ReadBytesFromFile(paths[0]);
            Texture2D image = new Texture2D(2, 2);

            image.LoadImage(bytes);

            toObject.GetComponent<Renderer>().material.mainTexture = image;
            saveLoadedMaterial(toObject, paths[0]);
        });
    }

    private IEnumerator loadFileCoroutine(GameObject toObject)
    {
        yield return SimpleFileBrowser.FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.Files, false, null, null, "Select Background", "Load");

        Debug.Log(SimpleFileBrowser.FileBrowser.Success);

        if (SimpleFileBrowser.FileBrowser.Success)
        {
            // Print paths of the selected files
            for (int i = 0; i < SimpleFileBrowser.FileBrowser.Result.Length; i++)
                Debug.Log(SimpleFileBrowser.FileBrowser.Result[i]);

            // Read the bytes of the first file via FileBrowserHelpers
            // Contrary to File.ReadAllBytes, this function works on Android 10+, as well
            byte[] bytes = SimpleFileBrowser.FileBrowserHelpers.ReadBytesFromFile(SimpleFileBrowser.FileBrowser.Result[0]);

            Texture2D image = new Texture2D(2, 2);
            
            image.LoadImage(bytes);

            toObject.GetComponent<Renderer>().material.mainTexture = image;

            saveLoadedMaterial(toObject, SimpleFileBrowser.FileBrowser.Result[0]);
        }
        cameraController.controlSetEnable(true);
    }
    // save Loaded material, use this to store the material also to the assets loaded
    public void saveLoadedMaterial(GameObject toObject, string url)
    {
        ModelController model = toObject.GetComponent<ModelController>();
        if (model != null)
        {
            Elemento3d item = model.elemento;
            Material_Item mat = new Material_Item();
            mat.nombre = item.referencia;
            mat.image_url = url;
            mat.tag = "";
            mat.aplicacion = item.referencia;
            mat.referencia = item.referencia;
            mat.empresa_id = "";
            Dictionary<string, Material_Item> meterialDictionary = new Dictionary<string, Material_Item>();
            meterialDictionary.Add(mat.nombre, mat);

            model.elemento.appliedmateriales = meterialDictionary;
            model.elemento.appliedmaterialsjson = JsonConvert.SerializeObject(meterialDictionary);
        }
    }

    // funcion de background
    private IEnumerator ShowLoadDialogCoroutine()
    {
        yield return SimpleFileBrowser.FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.Files, false, null, null, "Select Background", "Load");

        Debug.Log(SimpleFileBrowser.FileBrowser.Success);

        if (SimpleFileBrowser.FileBrowser.Success)
        {
            // Print paths of the selected files
            for (int i = 0; i < SimpleFileBrowser.FileBrowser.Result.Length; i++)
                Debug.Log(SimpleFileBrowser.FileBrowser.Result[i]);

            // Read the bytes of the first file via FileBrowserHelpers
            // Contrary to File.ReadAllBytes, this function works on Android 10+, as well
            byte[] bytes = SimpleFileBrowser.FileBrowserHelpers.ReadBytesFromFile(SimpleFileBrowser.FileBrowser.Result[0]);

            Texture2D image = new Texture2D(2, 2);

            image.LoadImage(bytes);


            cameraController.photo.GetComponent<PhotoCameraController>().changeImageBackground(image);
        }
        
    }

    // Cargar el labelcontroller con la variable que este dando el modelo que se carge en pantalla
    public void setLabelController(GameObject gmo)
    {

        labelcontroller = gmo.GetComponentInChildren<FollowCameraUI>();
        Debug.Log(labelcontroller.label.text);
        labelText.text = labelcontroller.label.text;
    }

    // actualizar texto del modelo seleccionado
    public void setLabelText()
    {
        if (labelcontroller != null)
        {
            labelcontroller.updateLabel(labelText.text);
        }
    }

    // Enbale disbale boton
	public void setEnableBtnText(bool options)
	{
        btnText.SetActive(options);
    }

    public void searchMaterials (string value) {
        Debug.Log (value);
        if (value.Length >= 2 && lastModelOpened != null) {
            loadMaterialModels (lastModelOpened, value.ToLower());
        }
        else if (lastModelOpened != null) {
            loadMaterialModels (lastModelOpened, "");
        }
    }
     public void loadMaterialsUI (ModelController element, String search = "") {
        Debug.Log(element.elemento.materiales.Count);

        foreach (Material_Item producto in element.elemento.materiales)
        {
            if(!materialButtons.ContainsKey(producto.id + ":" + producto.aplicacion + ":" + element.elemento.id) && producto.nombre.ToLower().Contains(search))
            {
                GameObject data = Instantiate(menuMaterialButton, menuMaterialButton.transform.parent);
                data.name = producto.id;
                data.SetActive(true);
                data.GetComponentInChildren<Text>().text = producto.nombre.ToUpper();
                data.transform.GetChild(0).GetComponent<Text>().text = producto.nombre.ToUpper();
                data.transform.GetChild(1).GetComponent<Text>().text = producto.aplicacion.ToUpper();
                data.GetComponent<Button>().onClick.AddListener(() => changeMaterialModel(element, producto));
                StartCoroutine(loadImageFromUrl(producto.miniatura_url, data.transform.GetChild(3).GetComponent<Image>(), "producto" + producto.id));
                data.tag = "btn_dynamic";
                materialButtons.Add(producto.id + ":" + producto.aplicacion + ":" + element.elemento.id, data);
            }
        }

        ModelController[] childModels = element.GetComponentsInChildren<ModelController>();
        for (int i = 0; i < childModels.Length; i++)
        {
            ModelController t = childModels[i];
            if (t.elemento.materiales.Count > 0)
            {
                foreach (Material_Item producto in t.elemento.materiales)
                {

                    // por cada material disponible para este modelo se crea un boton de opcion para el modelo
                    if (materialButtons.ContainsKey(producto.id + ":" + producto.aplicacion+":"+t.elemento.id))
                    {
                        materialButtons[producto.id + ":" + producto.aplicacion + ":" + t.elemento.id].gameObject.GetComponent<Button>().onClick.AddListener(() => changeMaterialModel(t, producto));
                    }
                    else if (producto.nombre.ToLower().Contains(search))
                    {
                        GameObject data = Instantiate(menuMaterialButton, menuMaterialButton.transform.parent);
                        data.name = producto.id;
                        data.SetActive(true);
                        data.transform.GetChild(0).GetComponent<Text>().text = producto.nombre.ToUpper();
                        data.transform.GetChild(1).GetComponent<Text>().text = producto.aplicacion.ToUpper()+":"+t.elemento.nombre.ToUpper();
                        data.GetComponent<Button>().onClick.AddListener(() => changeMaterialModel(t, producto));
                        StartCoroutine(loadImageFromUrl(producto.miniatura_url, data.transform.GetChild(3).GetComponent<Image>(), "producto" + producto.id));
                        data.tag = "btn_dynamic";
                        materialButtons.Add(producto.id + ":" + producto.aplicacion + ":" + t.elemento.id, data);
                    }
                   
                }
            }
        }

  
        menuMaterialPanel.SetActive(true);
    }

    // funcion que resetea el panel de materiales cuando se cierra el panel
    public void loadMaterialModels (ModelController element, String search = "") {

        // resset dynamic data
        foreach (GameObject mato in materialButtons.Values)
        {
            Destroy(mato);
        }

        materialButtons.Clear();

        if (element.elemento.materiales == null)
        {
            Debug.Log(JsonUtility.ToJson(element.elemento));
            String url = PlayerPrefs.GetString("URL") + "/app_data/" + PlayerPrefs.GetInt("id_empresa") + "/" + element.elemento.id;
            Debug.Log(url);
            loadingController.showLoader();
            var request = new RequestHelper
            {
                Uri = url,
                Method = "GET"
            };
            request.Headers = new Dictionary<string, string>()
            {
                {
                    "Authorization", "Bearer "+PlayerPrefs.GetString("api_token")
                }
            };
            request.EnableDebug = true;
            RestClient.Request(request).Then(response =>
            {

                //set parsed notifications
                Debug.Log(response.StatusCode);
                Debug.Log(response.Text);
                JSONNode productoJson  = JSON.Parse(response.Text);
                Debug.Log(productoJson["data"]);
                Elemento3d producto = JsonUtility.FromJson<Elemento3d>(productoJson["data"].ToString());

                element.elemento.materiales = producto.materiales;
                element.elemento.link_assets = producto.link_assets;
                element.elemento.link_assets_mat = producto.link_assets_mat;
                loadingController.hideLoader();
                loadMaterialsUI(element, search);

            }).Catch(err => loadingController.hideLoader());
        }
        else
        {
            loadMaterialsUI(element,search);
        }

        

       
    }

    // ocultar el panel de materiales
    public void materialPanelSetEnabled(bool state)
    {
        menuMaterialPanel.SetActive(state);
    }

    // cuando un usuario selecciona cambiar el material de un objeto
    private void changeMaterialModel (ModelController element, Material_Item material) {
        Debug.Log ("aplicar a " + element.elemento.nombre + " el material" + material.nombre);
        element.modelTo3d ();
        element.changeTextureTag (material, true);
    }

    // carga la descripcion de los materiales disponibles para el elemento en el panel.
    public void setProductDescription(ModelController element)
    {
        String description = "";
        Debug.Log("ELELEMNTOS" + element.elemento.appliedmateriales.Count);
        foreach(Material_Item mats in element.elemento.appliedmateriales.Values)
        {
            description += mats.aplicacion.ToUpper() +":" +mats.nombre+" \n";
        }
        this.productDescText.text = description;
    }

    //This method opens the material or options for the model, the toogle gameObject is the UI that controls the configurations of the object
    public void openModelOptions(ModelController element)
    {
        // This code is intended to controll config per model
        if (element.elemento.config != "")
        {
            JSONNode config = JSON.Parse(element.elemento.config);
            if(config["walls"] != null)
            {
                optionsModel.buttonWalls.SetActive(true);
                var results = main_product_list.items.Where(a => a.categoria == config["walls"]);
                wallOptions.initialize(element.gameObject, results.ToList());
            }
            else
            {
                optionsModel.buttonWalls.SetActive(false);
            }
        }
        optionsModel.titulo.text = element.elemento.nombre;

        if(element.objectPositions.Count > 0)
        {
            JSONNode config = JSON.Parse(element.elemento.config);
            optionsModel.buttonLocate.GetComponentInChildren<Text>().text = "Set " + (string)config["localizador_elemento"]["name"];
            optionsModel.buttonLocate.GetComponent<Button>().onClick.RemoveAllListeners();
            optionsModel.buttonLocate.GetComponent<Button>().onClick.AddListener(() => accionMenuFotoUbicacion((string)config["localizador_elemento"]["menu"], (string)config["localizador_elemento"]["cat"], element.objectPositions));
            optionsModel.buttonLocate.SetActive(true);
        }
        else
        {
            optionsModel.buttonLocate.SetActive(false);
        }

        if (element.objectPositions2.Count > 0)
        {
            JSONNode config = JSON.Parse(element.elemento.config);
            optionsModel.buttonLocate2.GetComponentInChildren<Text>().text = "Set " + (string)config["localizador_elemento2"]["name"];
            optionsModel.buttonLocate2.GetComponent<Button>().onClick.RemoveAllListeners();
            optionsModel.buttonLocate2.GetComponent<Button>().onClick.AddListener(() => accionMenuFotoUbicacion((string)config["localizador_elemento2"]["menu"], (string)config["localizador_elemento2"]["cat"], element.objectPositions2));
            optionsModel.buttonLocate2.SetActive(true);
        }
        else
        {
            optionsModel.buttonLocate2.SetActive(false);
        }

        if (element.objectPositions3.Count > 0)
        {
            JSONNode config = JSON.Parse(element.elemento.config);
            optionsModel.buttonLocate3.GetComponentInChildren<Text>().text = "Set " + (string)config["localizador_elemento3"]["name"];
            optionsModel.buttonLocate3.GetComponent<Button>().onClick.RemoveAllListeners();
            optionsModel.buttonLocate3.GetComponent<Button>().onClick.AddListener(() => accionMenuFotoUbicacion((string)config["localizador_elemento3"]["menu"], (string)config["localizador_elemento3"]["cat"], element.objectPositions3));
            optionsModel.buttonLocate3.SetActive(true);
        }
        else
        {
            optionsModel.buttonLocate3.SetActive(false);
        }


        foreach (GameObject go in btnOptions)
        {
            Destroy(go);
        }

        optionsModel.gameObject.SetActive(true);
       
        foreach (KeyValuePair<string, List<GameObject>> entry in element.configs)
        {
            Debug.Log(entry.Key);
            GameObject data = Instantiate(optionsModel.itemOption, optionsModel.itemOption.transform.parent);
            data.transform.SetSiblingIndex(2);
            data.name = entry.Key;
            data.SetActive(true);
            btnOptions.Add(data);
            data.GetComponentInChildren<Text>().text = entry.Key.ToUpper();
            data.GetComponentInChildren<Slider>().value = element.optionalIsEnabled(entry.Key) ? 1 : 0;
            data.GetComponentInChildren<Slider>().onValueChanged.AddListener(delegate (float e) { element.optionalEnable((e == 0) ? false : true, entry.Key); });
        }
    }

    // carga los materiales del unltimo modelo cargado en pantalla
    public void openLastModelMaterials()
    {
        loadMaterialModels(lastModelOpened);
    }




    // this method takes every element loaded in the current proyect and sends it to the
    // server in order to have a new proposal.
    // the result is a new tab is opened with the id of the proposal in the server.
    public void sendQuote()
    {
        


        // showloder
        loadingController.showLoader();
        Dictionary<string, QuoteElement3d> dic = new Dictionary<string, QuoteElement3d>();
        // toda la lista de todos los elementtossss!
        var modelControllerList = modelsGroup.GetComponentsInChildren<ModelController>();
        // contando los productos
        foreach (ModelController model in modelControllerList)
        {
            // model que no sea nulo
            if (model.elemento != null && model.elemento.id !=null && model.elemento.id.Length > 0) {
                // si ya esta en la lista
                if (dic.ContainsKey(model.elemento.id + ":" + model.elemento.appliedmaterialsjson))
                {
                    dic[model.elemento.id + ":" + model.elemento.appliedmaterialsjson].cant++;
                }
                else
                {
                    QuoteElement3d modelToSend = new QuoteElement3d();
                    modelToSend.id = model.elemento.id;
                    modelToSend.cant = 1;
                    modelToSend.parameters = model.elemento.parameters;
                    if(model.elemento.alto != 0 && model.elemento.ancho != 0 && model.elemento.largo != 0)
                    {
                        modelToSend.info = lang.translate("Dimensionado")+": ( " + ModelSizeController.convertToFeetInch(model.elemento.ancho) + " x " + ModelSizeController.convertToFeetInch(model.elemento.largo) + " x " + ModelSizeController.convertToFeetInch(model.elemento.alto) + " )";
                    }
                    
                    if (model.elemento.appliedmaterialsjson != null)
                    {
                        modelToSend.appliedMaterials = JsonConvert.DeserializeObject<Dictionary<string, Material_Item>>(model.elemento.appliedmaterialsjson);
                    }
                    dic.Add(modelToSend.id + ":"+ model.elemento.appliedmaterialsjson, modelToSend);
                }
            }
        }

        

        Debug.Log(JsonConvert.SerializeObject(dic.Values.ToArray()));
        Debug.Log(getProjectId());


        var request = new RequestHelper
        {
            Uri = Config.API_URL + "/proposal_data",
            Method = "POST"
        };
        request.Headers = new Dictionary<string, string>()
                {
                    {
                        "Authorization", "Bearer "+PlayerPrefs.GetString("api_token")
                    },
                    {
                        "Proposalid", getProjectId()??""
                    }
                };
        request.BodyString = JsonConvert.SerializeObject(dic.Values.ToArray());
        request.EnableDebug = true;
        RestClient.Request(request).Then(response =>
        {
            Debug.Log(response.Text);

            JSONNode responseParsed = JSON.Parse(response.Text);
            if ((bool)responseParsed["success"])
            {
                cameraController.takeCameraScreenshot((int)responseParsed["id"], true, false);

                loadingController.hideLoader();
                Application.OpenURL(Config.MAIN_URL + "/api/proposal/" + (string)responseParsed["id"]);
            }
            else
            {
                loadingController.hideLoader();
                notification.showNotification("Error", " 1 No se pudo generar la cotización intente nuevamente");

            }
        }).Catch(err =>
        {
            Debug.Log(err.Message);
            loadingController.hideLoader();
            notification.showNotification("Error", " 2 No se pudo generar la cotización intente nuevamente");
        });

    }

    // mandar a configurar la pared 
    public void configWalls(string wallid)
    {
        if (wallid == "")
        {
            //id of the basic wall
            wallid = "755";
        }
        Debug.Log(wallid);
        Elemento3d item = main_product_list.items.Single(element => element.id == wallid);
        Debug.Log(item.nombre);

        if (PlayerPrefs.HasKey("wallheight"))
        {
            float newheight = PlayerPrefs.GetFloat("wallheight", 0);
            if (newheight > 0)
            {
                walls.transform.localScale = new Vector3(walls.transform.localScale.x, 0.25f * newheight, walls.transform.localScale.z);
            }
        }

        ModelController model = walls.AddComponent<ModelController>();
        model.loadingController = loadingController;
        model.elemento = item;
        JSONNode config = JSON.Parse(model.elemento.config);

        if (config != null)
        {
            JSONNode listMaterials = config["materials"];
            if (listMaterials != null)
            {
                foreach (KeyValuePair<string, JSONNode> entry in listMaterials)
                {
                    Debug.Log(entry.Value);
                    Material_Item mat = new Material_Item();
                    mat.image_url = (string)entry.Value["url"];
                    mat.tag = (string)entry.Value["object"];
                    try
                    {
                        model.changeTextureTag(mat, true);
                    }
                    catch (Exception)
                    {
                        Debug.Log("Walls Not found");
                    }
                }
            }
        }
    }


    // El id del proyecto define el apartado del proyecto que se esta guardando, para poder tener varios proyectos o varios proyectos guardados, sin incurrir en colision de datos.

    // devolver el id del proyecto actual que esta en proyectdata
    public String getProjectId()
    {
        proyectData dataproject = modelsGroup.GetComponent<proyectData>();
        if (dataproject != null)
        {
           return dataproject.projectId;
        }
        return "AAAAA";
    }

    public void setProjectId (bool newProject) {
        proyectData dataproject = modelsGroup.GetComponent<proyectData>();
        if (dataproject.projectId == null || dataproject.projectId == "" || newProject) {
            string newProyectRandom = PlayerPrefs.GetInt ("user_id").ToString () + DateTime.UtcNow.ToString ("yyyyMMddHHmmss");
            dataproject.projectId = newProyectRandom;
        }  
    }

    // carga una textura para el cuarto

    public void loadWallMaterials()
    {
        Debug.Log(walls.name);
        loadMaterialModels(walls.GetComponent<ModelController>());

    }


    // Enbale disbale boton
	public void setEnableBtnOptions(bool options)
	{
        bntOptions.SetActive(options);
    }

    // Eliminar Hijos mas recientes
    public void deleteLastModelControllerInGroup()
    {
        ModelController last = null;
        foreach (ModelController model in tentGroup.GetComponentsInChildren<ModelController>())
        {
            Debug.Log(model.name);
            last = model;
        }

        if (last != null)
        {
            Destroy(last.gameObject);
        }
    }

    // Enbale disbale boton
    public void setEnableBtnMaterials(bool options)
    {
        btnMaterials.SetActive(options);
    }
    
    // this function add a element from a object to the childs of the models group, here the element collides with other models in the group and also the shadow model
    // this function is also intended ot add a tent to the group
    // to do this eacyy tent need a "button" that add an empty model witht the ID of the tent on the object asset.
    // when a new element is load from aws the model controller search for the id of the "button"
    // and start to build from there, additional options and segments, alse the material is send in order to hide welds.
    public void processNewModel(GameObject player)
    {
        // boundaries that take all the child models and group models into una sola caja.

        Bounds group = GetChildRendererBounds(player);
        ModelController existentController = player.GetComponent<ModelController>();
        bool materialFound = false;

        if (cameraController.activeCamera == "catalogue")
        {
            modelDesc.text = elementoCargado.nombre;
            cameraController.setCameraDistance(group.max.magnitude);
            clearAllModels();
        }

        if (existentController != null)
        {
            // add the model to the models group generator.
            if (existentController.elemento.relatedObject == null)
            {
                player.transform.parent = modelsGroup.transform;
                player.name = elementoCargado.id;
            }
            // Validate the material to clon
            if (existentController.elemento.appliedmateriales != null)
            {
                foreach (Material_Item mato in existentController.elemento.appliedmateriales.Values)
                {
                    materialFound = true;
                    existentController.changeTextureTag(mato, false);
                }
            }
        }
        else
        {
            player.transform.parent = modelsGroup.transform;
            player.name = elementoCargado.id;
            if (cameraController.activeCamera == "top")
            {

                if (cameraController.top.GetComponent<TransformGizmo>().isSnappingLocked)
                {

                    float x = (float)(System.Math.Ceiling(cameraController.currentCamera.transform.position.x / 0.25) * 0.25);
                    float z = (float)(System.Math.Ceiling(cameraController.currentCamera.transform.position.z / 0.25) * 0.25);

                    if (player.transform.position == Vector3.zero)
                    {
                        player.transform.position = new Vector3(x, player.transform.position.y, z);
                    }
                }
                else
                {
                    if (player.transform.position == Vector3.zero)
                    {
                        player.transform.position = new Vector3(cameraController.currentCamera.transform.position.x, player.transform.position.y, cameraController.currentCamera.transform.position.z);
                    }

                }
            }
        }

        // addcomponent to the system
        if (player.GetComponent<BoxCollider>() == null)
        {
            if (tentGroup == null || elementoCargado.link_assets.Contains("glb"))
            {
                BoxCollider coll = player.AddComponent<BoxCollider>();
                coll.isTrigger = true;
                coll.size = group.size;
                coll.center = group.center;
            }
        }

        if (player.tag != "Player" && existentController == null)
        {
            player.tag = "Player";
        }

        // here is the actual controller attached to the group model loaded
        ModelController controller = player.AddComponent<ModelController>();
        controller.loadingController = loadingController;
        controller.init(elementoCargado);
        if (elementoCargado.appliedmateriales != null)
        {
            foreach (Material_Item mato in elementoCargado.appliedmateriales.Values)
            {
                materialFound = true;
                controller.changeTextureTag(mato, false);
            }
        }

        if (isScene)
        {
            controller.clearModel();
        }

        if (existentController != null)
        {
            // Copiar el material existente
            if (existentController.elemento.appliedmateriales != null)
            {
                controller.elemento.appliedmateriales = existentController.elemento.appliedmateriales;
                controller.elemento.appliedmaterialsjson = JsonConvert.SerializeObject(controller.elemento.appliedmateriales);
            }

            // Copiar los parametros
            if (existentController.elemento.parameters != null)
            {
                controller.elemento.parameters = existentController.elemento.parameters;
            }
        }

        Debug.Log(JsonUtility.ToJson(controller.elemento));
        Debug.Log(controller.elemento.parameters);
        Destroy(existentController);

        lastModelOpened = controller;

        JSONNode config = JSON.Parse(elementoCargado.config);


        if (config != null)
        {
            JSONNode listMaterials = config["materials"];
            if (listMaterials != null && !materialFound)
            {
                foreach (KeyValuePair<string, JSONNode> entry in listMaterials)
                {
                    Debug.Log(entry.Value);
                    Material_Item mat = new Material_Item();
                    mat.image_url = (string)entry.Value["url"];
                    mat.tag = (string)entry.Value["object"];
                    controller.changeTextureTag(mat, true);
                }
            }
            if (config["forcetopcamera"] != null)
            {
                cameraController.switchCameraState("top");
            }


        }

        // Add target to the gizmos
        TransformGizmo tm = cameraController.currentCamera.GetComponent<TransformGizmo>();

        if (locations != null)
        {

            // Cuando no hay location esto no corre pero esto hay que volverlo a poner.
            if (locations.Count == 0 && tm != null)
            {
                tm.ClearTargets(true);
                if (config != null && config["noselect"] == null)
                {
                    tm.AddTarget(player.transform, true);
                }
                
            }
        }
        else
        {
            if (tm != null)
            {
                tm.ClearTargets(true);
                if (config != null && config["noselect"] == null)
                {
                    tm.AddTarget(player.transform, true);
                }

            }
        }

        if (locations != null && locations.Count > 0)
        {

            player.tag = "Untagged";
            foreach (GameObject position in locations)
            {
                foreach (Transform children in position.transform)
                {
                    Destroy(children.gameObject);
                }

                GameObject locator = Instantiate(player);
                locator.transform.position = position.transform.position;
                locator.transform.rotation = position.transform.rotation;
                locator.transform.localScale = position.transform.localScale;
                locator.transform.parent = position.transform;

                if (mode3d == false)
                {
                    locator.GetComponent<ModelController>().modelToOutlines();
                }
            }

            Destroy(player);

            if (locateOnce)
            {
                locations = null;
            }
        }
        controller.isOutlined = false;
        if (mode3d == false)
        {
            controller.modelToOutlines();
        }

        
        if (tentGroup != null)
        {
            tm.ClearTargets(true);
            tm.AddTarget(tentGroup.transform, true);
            if (tentGroup.GetComponent<ModelController>().elemento.categoria == elementoCargado.categoria)
            {
                player.tag = "Untagged";

                if (tentGroup.transform.childCount == 0)
                {
                    player.transform.parent = tentGroup.transform;
                    if(elementoCargado.nombre.ToLower().Contains("end"))
                    {
                        player.transform.Rotate(Vector3.up, 180);

                        // delete corner from the center if exists one
                        if(tentGroup.name.ToLower().Contains("century"))
                        {
                            foreach (GameObject obj in GameObject.FindGameObjectsWithTag("opcional6"))
                            {

                                if(IsParetnOf(obj.transform,player.transform))
                                {
                                    Destroy(obj);
                                }
                            }
                        }

                        Transform tr = null;
                        foreach (GameObject go in GameObject.FindGameObjectsWithTag("localizador_modelo"))
                        {
                            Debug.Log(go.name);

                            if (IsParetnOf(go.transform, tentGroup.transform))
                            {
                                tr = go.transform;
                            }
                        }

                        if(tr == null)
                        {
                            foreach (Transform child in tentGroup.GetComponentsInChildren<Transform>())
                            {
                                Debug.Log(child.name);

                                if (child.name == "fin")
                                {
                                    tr = child;
                                }
                            }
                        }
                        tr.transform.Rotate(Vector3.up, 180);

                    }

                }
                else
                {
                    //check children that are localizadores_modelo
                    Transform axis = null;
                    foreach (GameObject go in GameObject.FindGameObjectsWithTag("localizador_modelo"))
                    {
                        Debug.Log(go.name);

                        if(IsParetnOf(go.transform, tentGroup.transform))
                        { 
                            axis = go.transform;
                        }
                    }

                    if(axis == null)
                    {
                        foreach (Transform child in tentGroup.GetComponentsInChildren<Transform>())
                        {
                            
                            if (child.name == "fin")
                            {
                                axis = child;
                            }
                        }
                    }

                    if(axis != null) {
                        player.transform.parent = tentGroup.transform;
                        player.transform.position = axis.position;
                        player.transform.rotation = axis.rotation;
                    }

                    if (elementoCargado.nombre.ToLower().Contains("end"))
                    {
                        if (tentGroup.name.ToLower().Contains("aurora"))
                        {
                            foreach (GameObject obj in GameObject.FindGameObjectsWithTag("opcional6"))
                            {

                                if (IsParetnOf(obj.transform, player.transform))
                                {
                                    Destroy(obj);
                                }
                            }
                        }
                            




                        tentGroup.GetComponent<ModelController>().init(tentGroup.GetComponent<ModelController>().elemento);
                        tentGroup = null;
                        tentButton.transform.parent.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                tentGroup.GetComponent<ModelController>().init(tentGroup.GetComponent<ModelController>().elemento);
                tentGroup.GetComponent<ModelController>().isTent = true;
                tentGroup = null;
                tentButton.transform.parent.gameObject.SetActive(false);
            }


        }



        cameraController.controlSetEnable(true);
        // dibujar para poner fondos
        if (controller.elemento.referencia != null)
        {
            if (controller.elemento.referencia == "BACKGROUND_IMAGE")
            {
                if(controller.elemento.appliedmateriales.Count == 0)
                {
                    cameraController.controlSetEnable(false);
                    player.transform.localScale = boundaries.transform.localScale * 0.1f;
                    loadBackground(player);
                }
            }
        }
    }

    public bool IsParetnOf(Transform child, Transform parent)
    {
        Debug.Log("Evaluate: " + child);
        if (child.parent == null) { 
            return false;

        }
        if (child.parent == parent)
        {
            return true;
        }
        return IsParetnOf(child.parent, parent);
    }


    
    public void unlockAll()
    {
        foreach (ModelController model in modelsGroup.GetComponentsInChildren<ModelController>())
        {
            ModelController separator = model.transform.parent.GetComponent<ModelController>();
            if (separator != null)
            {
                if (separator.isTent == false)
                {
                    model.unlockModel();
                }
            }
            else
            {
                model.unlockModel();
            }
                
        }
    }

    public void switch3dMode(bool mode3DSet)
    {
        loadingController.showLoader();
        StartCoroutine(to3dMode(mode3DSet));
    }

    IEnumerator to3dMode(bool mode3DSet)
    {
        foreach (ModelController model in modelsGroup.GetComponentsInChildren<ModelController>())
        {
            yield return null;
            if (mode3DSet)
            {
                model.modelTo3d();
            }
            else
            {
                model.modelToOutlines();
            }

            
        }
        disable3dbtn.SetActive(!mode3DSet);
        enable3dbtn.SetActive(mode3DSet);
        mode3d = mode3DSet;
        loadingController.hideLoader();
        // hide the loader because it is over
        yield return null;
    }
    // limpiar la escena
    public void clearAllModels()
    {
        locations = new List<GameObject>();
        locateOnce = true;
        mode3d = false;
        imagePicked = false;
        

        foreach (Transform child in modelsGroup.transform)
        {
            if (child.name != "shadow")
            {
                Destroy(child.gameObject);
            }
        }

        cameraController.resetCamerasPosition();
    }

    // methodo to exit de the app
    public void salir()
    {
        Application.Quit();
    }

    // Get the bounds of all the childs of one object and set up the box parents
    private Bounds GetChildRendererBounds(GameObject objeto)
    {
        var bounds = new Bounds();
        var renderers = objeto.GetComponentsInChildren<Renderer>();
        if (renderers.Length > 0)
        {
            var newBounds = renderers[0].bounds;

            for (int i = 1, ni = renderers.Length; i < ni; i++)
            {
                newBounds.Encapsulate(renderers[i].bounds);
            }

            bounds.Encapsulate(newBounds);
        }

        return bounds;

    }


    // El metto cargarmenufotos se ejecute cuando se ha escogido en el menu la opcion para cargar ya sea imagenes de fondo o elementos que deban se accedidos desde el catalogo superpuesto
    //menu: es la esctructura a la cual pertenece el boton al que se le esta haciendo referencia.
    private IEnumerator cargarMenuFotos(Navegacion menu, string search = "")
    {
        lastMenuLoaded = menu;

        Debug.Log("buscando:" + search);

        //cambiar el menu del menuscritnshot
        menuPhotoCatalogue.transform.GetComponentInChildren<Text>().text = menu.ref1.ToUpper();

        foreach (GameObject go in photoButtons)
        {
            Destroy(go);
        }

        foreach (GameObject go in GameObject.FindGameObjectsWithTag("btn_dynamic"))
        {
            go.SetActive(false);
        }
        photoButtons.Clear();


        // carga solamente los elementos de la categoria del id y 

        var busqueda = main_product_list.items.Where(element => element.categoria_id == menu.ref2 && element.nombre.ToLower().Contains(search));
        yield return null;
        busqueda = busqueda.OrderBy(o => o.nombre).ToList();
        foreach (Elemento3d item in busqueda)
        {
            Elemento3d producto = new Elemento3d();
            producto.id = item.id;
            producto.link_assets = item.link_assets;
            producto.link_assets_mat = item.link_assets_mat;
            producto.nombre = item.nombre;
            producto.referencia = item.referencia;
            producto.link_imagen = item.link_imagen;

            // un nuevo objeto es instanciado y cargado en el componente main
            GameObject data = Instantiate(menuPhotoItem, menuPhotoItem.transform.parent);
            producto.parameters = "{}";
            // el nombre que contiene el objeto es seteado
            data.name = producto.id;
            // el [producto] se muestra visible
            data.SetActive(true);
            // el texto del botn que indica los modelo disponibles es puesto en el boton
            data.GetComponentInChildren<Text>().text = producto.nombre.ToUpper();
            // la funcionalidad del boton es agregada en la parte onClick y se le otorga el producto cosmo referencia
            data.GetComponent<Button>().onClick.AddListener(() => cargarProductoDesdeUrl(producto));


            // Cargar la imagen en miniatura del producto


            StartCoroutine(loadImageFromUrl(producto.link_imagen, data.transform.GetChild(3).GetComponent<Image>(), "producto" + producto.id));
            // se agrega un tag, para poder acceder al boton y limpiar la lista de dynamic buttons
            data.tag = "btn_dynamic";
            photoButtons.Add(data);
            yield return null;
        }


        yield return null;

    }

    // funcion de menu dinamico que realiza busqueda de elementos en el submenu.
    public void searchMenufoto (string value) {
        Debug.Log (value);
        if (value.Length >= 2  && lastMenuLoaded !=null) {

            if (coroutine !=null) {
                StopCoroutine(coroutine);
            }
            coroutine = cargarMenuFotos(lastMenuLoaded, value.ToLower());
            StartCoroutine(coroutine);
        }
        else {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }
            coroutine = cargarMenuFotos(lastMenuLoaded, "");
            StartCoroutine(coroutine);

        }
    }

    // limpiar la coroutina de carga del menu de fotos (para evitar botones que se sigan cargando despues de la ultima navegaion del usuario)
    public void stopLoadingCoroutineMenu () {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
    }


    // El metodo cargar producto desde la URL se utiliza para cargar los elementos de la nube en AWS en el momento en que el clieente descarga el elemento correspondiente en 
    // El configurador para poder boltear el elemento en pantalla, se ultiliza tanto para model en bundles de urn-ity y modelos [patron] gltf
    public void cargarProductoDesdeUrl(Elemento3d producto)
    {
        isScene = false;
        elementoCargado = producto;
        Debug.Log(JsonUtility.ToJson(producto));
        String url = PlayerPrefs.GetString("URL") + "/app_data/" + PlayerPrefs.GetInt("id_empresa") + "/" + producto.id;
        Debug.Log(url);
        menuCatalogue.SetActive(false);
        menuPhotoCatalogue.SetActive(false);
        loadingController.showLoader();
        if (coroutine!=null)
        {
            StopCoroutine(coroutine);
        }
        var request = new RequestHelper
        {
            Uri = url,
            Method = "GET",
            Timeout = 60
        };
        request.Headers = new Dictionary<string, string>()
        {
            {
                "Authorization", "Bearer "+PlayerPrefs.GetString("api_token")
            }
        };
        request.EnableDebug = true;
        // si el modelo es un gltf o glb this will be casted here
        RestClient.Request(request).Then(response =>
        {
            Debug.Log(response.StatusCode);
            Debug.Log(response.Text);
            JSONNode data = JSON.Parse(response.Text);
            Debug.Log(data["data"]);
            Elemento3d producto2 = JsonUtility.FromJson<Elemento3d>(data["data"].ToString());
            producto.materiales = producto2.materiales;
            producto.categoria = producto2.categoria;
            producto.categoria_id = producto2.categoria_id;
            producto.link_assets = producto2.link_assets;
            producto.link_assets_mat = producto2.link_assets_mat;
            producto.config = producto2.config;

            // esto es un field que se agrega de gltf
            // remplaza los assets del gltf con lo que viene del link_assets_alt
            if (producto2.link_assets_alt != null && producto2.link_assets_alt != "")
            {
                producto.link_assets = producto2.link_assets_alt;
            }

            elementoCargado = producto;
            Debug.Log(producto);
            Debug.Log(producto.link_assets);
            if (producto.link_assets != null)
            {
                if (producto.link_assets.Contains("prefab://"))
                {
                    Debug.Log("okokokokokokok");
                    GameObject player = Instantiate(Resources.Load("Prefabs/" + producto.link_assets.Replace("prefab://", ""))) as GameObject;
                    Debug.Log(elementoCargado.GetHashCode());
                    if (player != null)
                    {
                        if (producto.relatedObject != null)
                        {
                            player.transform.localScale = producto.relatedObject.transform.localScale;
                            player.transform.position = producto.relatedObject.transform.position;
                            // destruir el objeto
                            Destroy(producto.relatedObject);
                        }
                        processNewModel(player);
                        loadingController.hideLoader();
                        return;
                    }
                }
                else if (!producto.link_assets.Contains("scene://"))
                {
                    // cargar el modelo a travez del codigo que hemos creado
                    if (producto.link_assets.Contains(".glb"))
                    {
                        StartCoroutine(loadGlbFromUrl(producto));
                        return;
                    }
                    if (producto.link_assets != null && producto.link_assets != "" && !producto.link_assets.Contains("dummy-image.jpg"))
                    {
                        StartCoroutine(loadSceneFromUrl(producto));
                    }
                }
            }

        }).Catch((err) =>
        {
            loadingController.hideLoader();
            Debug.Log("HUBO ERROR");
            Debug.Log(notification.name);
            notification.showNotification("Error de Usuario", "Error de carga, reiniciar aplicacion");
            GameObject.Find("LoadingPanelFILES").SetActive(false);
            Debug.Log(err.Message);
        });

        Debug.Log("DESPUES");
    }


    private static string RemoveDiacritics(string text)
    {
        string normalizedString = text.Normalize(NormalizationForm.FormD);
        StringBuilder stringBuilder = new StringBuilder(normalizedString.Length);

        for (int i = 0; i < normalizedString.Length; i++)
        {
            char c = normalizedString[i];
            if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                stringBuilder.Append(c);
        }

        return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
    }


    // Load the complete data of a glb from url
    public IEnumerator loadGlbFromUrl(Elemento3d producto, bool forceReload = false)
    {
        string url = producto.link_assets;
        string id = producto.id;
        loadingController.showLoader();
        bool hideLoader = true;

        string[] names = url.Split('/');
        
        String filePath = Application.persistentDataPath + "/" + id +"_" +RemoveDiacritics(WWW.UnEscapeURL(names[names.Length - 1]));
        int fileLength = 0;
        if (File.Exists(filePath))
        {
             fileLength = File.ReadAllBytes(filePath).Length;
        }
        
        if (!File.Exists(filePath) || forceReload == true) {
            yield return null;
            var www = UnityWebRequest.Get(url);
            www.timeout = 60;
            www.SendWebRequest();
            string msj = lang.translate("Descargando") + "... ";
            loadingController.updateMsj(msj);
            while (!www.isDone)
            {
                Debug.Log(www.downloadProgress);

                loadingController.updateProgress(Mathf.Round(www.downloadProgress * 100).ToString() + "%");
                yield return new WaitForSeconds(0.01f);
            }
            if (www.downloadHandler.data != null && www.result == UnityWebRequest.Result.Success)
            {
                Debug.Log(www.GetResponseHeader("Content-Length"));
                if (www.downloadHandler.data.Length != fileLength)
                {
                    File.WriteAllBytes(filePath, www.downloadHandler.data);
                    Debug.Log("Writing Success");
                }

            }
            www.Dispose();
        }



        
        Debug.Log(filePath);
        if (File.Exists(filePath))
        {
            try
            {
                AnimationClip[] ac;
                GameObject importedModel = Importer.LoadFromFile(filePath, new Siccity.GLTFUtility.ImportSettings(), out ac, Format.AUTO);
                
                if (ac.Length != 0) {
                    var animation = importedModel.AddComponent<Animation>();
                    ac[0].legacy = true;
                    animation.AddClip(ac[0], ac[0].name);
                    animation.wrapMode = WrapMode.Loop;
                    animation.Play(ac[0].name);
                }


                
                GameObject player = new GameObject();
                if (producto.relatedObject != null)
                {
                    Destroy(player);
                    player = producto.relatedObject;
                }
                
                importedModel.transform.SetParent(player.transform, false);
                Debug.Log("Finished importing " + importedModel.name);

                foreach (MeshRenderer mr in importedModel.GetComponentsInChildren<MeshRenderer>())
                {
                    if (!mr.name.Contains("aluminio"))
                    {
                        mr.material.SetFloat("_Metallic", 0);
                    }
                }

                if (player != null)
                {
                    processNewModel(player);
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
                // si falla la carga si se pens se elimina el archivo una vez mas pero solo una
                if(forceReload == false)
                {
                    File.Delete(filePath);
                    hideLoader = false;
                    StartCoroutine(loadGlbFromUrl(producto, true));
                }
                else
                {
                    notification.showNotification("No se pudo cargar el modelo", "ERROR");

                }
                
            }

            


        }
        else
        {
            notification.showNotification("No se pudo cargar el modelo", "ERROR");
        }

        if (hideLoader)
        {
            loadingController.hideLoader();
        }
    }


    
    // Load the gameo bject attacehd in the AWS e.g.: Other models (only the scene)
    private IEnumerator loadSceneFromUrl(Elemento3d producto)
    {
        string sceneURL = producto.link_assets;
        string sceneAssetsURL = producto.link_assets_mat;
        loadingController.showLoader();

        if (sceneURL != "" && sceneURL != null)
        {
            string platform = "_windows";
            // Unload bundle and all assets
            if (assetBundleAsset != null)
            {
                assetBundleAsset.Unload(false);
            }
            if (assetBundle != null)
            {
               assetBundle.Unload(false);
            }


            string urlAux = "";
            if (sceneAssetsURL != null && sceneAssetsURL != "")
            {
                urlAux = sceneAssetsURL + platform;
            }
            else
            {
                urlAux = sceneURL + "_assets" + platform;
            }
            
            Debug.Log(urlAux);
            WWW bundleWWWAsset = WWW.LoadFromCacheOrDownload(urlAux, 1);
            yield return bundleWWWAsset;

            if (!string.IsNullOrEmpty(bundleWWWAsset.error))
            {
                print("no tiene assets");
            }
            try
            {
                assetBundleAsset = bundleWWWAsset.assetBundle;
            }
            catch (Exception)
            {
                assetBundleAsset = null;
            }

            WWW bundleWWW = WWW.LoadFromCacheOrDownload(sceneURL + platform, 1);
            yield return bundleWWW;

            assetBundle = bundleWWW.assetBundle;

            print("url:" + sceneURL + platform);
            if (string.IsNullOrEmpty(bundleWWW.error))
            {


                if (assetBundle.isStreamedSceneAssetBundle)
                {
                    string sceneName = Path.GetFileNameWithoutExtension(assetBundle.GetAllScenePaths()[0]);

                    loadingController.hideLoader();

                    modelsInProyect.Add(producto);

                    SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
                }
                else
                {
                    loadingController.hideLoader();
                }
            }
            else
            {
                loadingController.hideLoader();
            }
        }
        else
        {
            loadingController.hideLoader();
        }


        loadingController.hideLoader();

    }

    private Sprite LoadSprite(string path)
    {
        if (string.IsNullOrEmpty(path)) return null;
        if (System.IO.File.Exists(path))
        {
            byte[] bytes = System.IO.File.ReadAllBytes(path);
            Texture2D tex = new Texture2D(1, 1);
            tex.LoadImage(bytes);
            return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }

        return null;
    }

    private Texture2D LoadTexture(string path)
    {
        if (string.IsNullOrEmpty(path)) return null;
        if (System.IO.File.Exists(path))
        {
            byte[] bytes = System.IO.File.ReadAllBytes(path);
            Texture2D tex = new Texture2D(1, 1);
            tex.LoadImage(bytes);
            return tex;
        }

        return null;
    }
    // this method is used to load from a url, and save in the application.persistentpath a material image in order to be not load it
    public IEnumerator loadTextureFromUrl(Material_Item mat, GameObject objeto, String identificador)
    {
        // buscar la url a ver si existe
        Debug.Log("load text");
        string[] links = mat.image_url.Split('/');
        Debug.Log(links[links.Length - 1]);
        bool found = false;
        if (File.Exists(Application.persistentDataPath +"/"+ identificador +"_"+ links[links.Length - 1]) == true) {
            Texture2D tex = LoadTexture(Application.persistentDataPath + "/" + identificador + "_" + links[links.Length - 1]);
            Debug.Log(tex.height);
            Debug.Log(tex.width);
            if(tex.height < 100 || tex.width < 100)
            {
                found = false;
            }
            else
            {
                found = true;
                Material actualMat = objeto.GetComponent<Renderer>().material;
                try
                {
                    objeto.GetComponent<Renderer>().material.mainTexture = tex;
                    if (actualMat.HasProperty("_Color")) {
                        objeto.GetComponent<Renderer>().material.color = Color.white;
                    }
                }
                catch (Exception)
                {
                    objeto.GetComponent<Renderer>().material = actualMat;
                }

            }
        }          

        if (found == false)
        {
            UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(mat.image_url);
            uwr.timeout = 20;
            DownloadHandler handle = uwr.downloadHandler;
            yield return uwr.SendWebRequest();
            if (uwr.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(uwr.error);
                loadingController.hideLoader();
                notification.showNotification("Error", "No fue posible descargar la textura, intenta nuevamente");
            }
            else
            {
                File.WriteAllBytes(Application.persistentDataPath + "/" + identificador + "_" + links[links.Length - 1], handle.data);
                
                objeto.GetComponent<Renderer>().material.mainTexture = DownloadHandlerTexture.GetContent(uwr);
                objeto.GetComponent<Renderer>().material.color = Color.white;
            }
        }

        yield return null;

    }

    public IEnumerator loadImageFromUrl(string url, Image img, String identificador)
    {

        string[] links = url.Split('/');
        Debug.Log(links[links.Length - 1]);
        Sprite sr = Sprite.Create(new Texture2D(0,0), new Rect(0, 0, 0, 0), new Vector2(0.5f, 0.5f));
        if (File.Exists(Application.persistentDataPath + "/" + identificador + "_" + links[links.Length - 1]) == true)
        {
            sr = LoadSprite(Application.persistentDataPath + "/" + identificador + "_" + links[links.Length - 1]);
        }
        Debug.Log(sr.texture.width);

        if (sr.texture.width < 100)
        {
            Debug.Log("DOWNLOADING IMAGE");
            UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url);
            DownloadHandler handle = uwr.downloadHandler;
            yield return uwr.SendWebRequest();

            string text = lang.translate("Descargando") + "... ";
            loadingController.updateMsj(text);
            while (!uwr.isDone)
            {
                Debug.Log(uwr.downloadProgress);

                loadingController.updateProgress(Mathf.Round(uwr.downloadProgress * 100).ToString() + "%");
                yield return new WaitForSeconds(0.01f);
            }

            if (uwr.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(uwr.error);
                sr = Resources.Load<Sprite>("lona/blanco");
            }
            else
            {
                File.WriteAllBytes(Application.persistentDataPath + "/" + identificador + "_" + links[links.Length - 1], handle.data);
                Debug.Log("Writing Success");
                Texture2D texture = DownloadHandlerTexture.GetContent(uwr);
                sr = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);

            }
        }
        
        img.sprite = sr;
        img.color = Color.white;
    }



    private bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }




    private GameObject searchPlayerParent(GameObject child)
    {
        if (child.transform.root == child.transform)
        {
            return null;
        }

        if (child.transform.tag == "Player")
        {
            return child;
        }

        return searchPlayerParent(child.transform.parent.gameObject);
    }

    private void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            exitNotification.showNotification("Salir", "Deseas salir?");
        }
    }

    //Actualizar el material de un objeto
    public void updateMaterial(GameObject objectToChange, String nameOriginalMaterial, String toMaterialName)
    {
        Renderer[] renderers = objectToChange.GetComponentsInChildren<Renderer>();

        foreach (Renderer rendr in renderers)
        {
            // Get all Materials from the current Renderer component.
            bool existsMaterial = false;
            Material[] materialArray = rendr.materials;


            for (int i = 0; i < rendr.materials.Length; i++)
            {
                if (rendr.materials[i].name.ToLower().Contains(nameOriginalMaterial))
                {
                    existsMaterial = true;
                    materialArray[i] = Resources.Load(toMaterialName, typeof(Material)) as Material;
                }
            }

            // Assign your materials back to your renderer.
            if (existsMaterial)
            {
                rendr.materials = materialArray;
            }
        }
    }


    // ESte metodo se activa cuando se le da en el menu a opcione elementos con menu_confoto
    //Este metodo se encarga de agreagr a la cmara orthografica el comportamiento de camara de que se le puede hacer panel de la camra y se le puede tomar screen shots
    public void accionMenuFotoUbicacion(string ref1, string ref2, List<GameObject> locations)
    {
        Debug.Log(ref1);
        Debug.Log(ref2);

        locateOnce = true;
        this.locations = locations;
        

        Navegacion menu = new Navegacion();
        menu.ref1 = ref1;
        menu.ref2 = ref2;
        // Ya deberia estart activa la camara de tal forma que se le puede tomaer la foto o desplazarle de posicion.
        menuPhotoCatalogue.SetActive(true);
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        coroutine = cargarMenuFotos(menu);
        StartCoroutine(coroutine);

        optionsModel.gameObject.SetActive(false);
        menuCatalogue.SetActive(false);
    }

    // Accioon correspondiente al boton de volver, el cual hace parte de la parte del menu dinamico, pues no en todos los puntos del menu se generaria esta opcion.
    // Esta accion solo se genera si ya hay elementos en la navegacion.
    public void volverMenu()
    {
        Debug.Log(menu_navigation.Count);
        if (menu_navigation.Count > 0)
        {
            menu_navigation.Remove(menu_navigation.Last());
        }

        Debug.Log(menu_navigation.Count);
        if (menu_navigation.Count == 0)
        {
            menuPhotoCatalogue.SetActive(false);
            menuCatalogue.SetActive(true);
            Debug.Log("cargar menu base");
            loadMenu(0);
        }
        else
        {
            Navegacion menu = menu_navigation.Last();
            Debug.Log(menu.nombre);
            Debug.Log(menu.accion);
            Debug.Log(menu.id);
            accionMenuDinamico(menu);
            menu_navigation.Remove(menu_navigation.Last());
        }
    }




    // ESte metodo se manda a llamar cada vez que se presiona algun boton del menu dinamico
    public void accionMenuDinamico(Navegacion menu)
    {
        // This method opens the corresponding object depending of the state of the boton in the menu.

        // adiciona este tipo la menu de navegación.
        menu_navigation.Add(menu);
        Debug.Log("ADICIONADO");
        Debug.Log(menu.nombre);
        Debug.Log(menu.accion);
        Debug.Log(menu.id);


        // Cargar en el menu de la mano del usuario.
        if (menu.accion == "menu_confoto")
        {
            menuPhotoCatalogue.SetActive(true);
            menuCatalogue.SetActive(false);
            coroutine = cargarMenuFotos(menu);
            StartCoroutine(coroutine);
        }

        if (menu.accion == "menu_fixed")
            {
                widthSelect.ClearOptions();
                widthSelect.AddOptions(menu.ref2.Split(';').ToList());
                widthSelect.value = 0;
                categoriaSelected = menu.ref1;
                //Load Heights
                heightSelect.ClearOptions();
                heightSelect.AddOptions(menu.ref3.Split(';').ToList());
                heightSelect.value = 0;


                sizePanel.SetActive(true);
            }

        menuCatalogue.SetActive(false);

        if (menu.accion == "menu_texto")
        {
            menuCatalogue.SetActive(true);
            menuPhotoCatalogue.SetActive(false);
            
            loadMenu(int.Parse(menu.ref1));
        }
    }

    public void setTentSize()
    {
        sizePanel.SetActive(false);
        tentGroup = new GameObject();
        tentGroup.transform.parent = modelsGroup.transform;

        tentGroup.name = categoriaSelected;
        tentGroup.tag = "Player";
        ModelController modelContr = tentGroup.AddComponent<ModelController>();
        modelContr.isTent = true;
        Elemento3d itemBase = new Elemento3d();
        itemBase.ancho = float.Parse(widthSelect.options[widthSelect.value].text);
        itemBase.categoria = categoriaSelected;
        var results = main_product_list.items.Where(element => element.nombre == categoriaSelected+" [MAIN]");
        foreach (Elemento3d r in results)
        {
            Debug.Log(r.nombre);
            itemBase.id = r.id;
            itemBase.config = r.config;
            itemBase.materiales = new List<Material_Item>(r.materiales);
            //cargar un material por asset bundle
            Material_Item ms = new Material_Item();
            ms.id = "1";
            itemBase.materiales.Add(ms);
            itemBase.nombre = r.categoria;
        }

        String url = PlayerPrefs.GetString("URL") + "/app_data/" + PlayerPrefs.GetInt("id_empresa") + "/" + itemBase.id;
        Debug.Log(url);
        loadingController.showLoader();
        var request = new RequestHelper
        {
            Uri = url,
            Method = "GET"
        };
        request.Headers = new Dictionary<string, string>()
        {
            {
                "Authorization", "Bearer "+PlayerPrefs.GetString("api_token")
            }
        };
        request.EnableDebug = true;
        RestClient.Request(request).Then(response =>
        {

            //set parsed notifications
            Debug.Log(response.StatusCode);
            Debug.Log(response.Text);
            JSONNode data = JSON.Parse(response.Text);
            Debug.Log(data["data"]);
            Elemento3d producto2 = JsonUtility.FromJson<Elemento3d>(data["data"].ToString());
            itemBase.materiales = producto2.materiales;
            loadingController.hideLoader();

        });


        modelContr.init(itemBase);
        if(tentGroup.transform.position == Vector3.zero)
        {
        
            tentGroup.transform.position = new Vector3(cameraController.currentCamera.transform.position.x, tentGroup.transform.position.y, cameraController.currentCamera.transform.position.z);
        }
        modelContr.isOutlined = !mode3d;
        loadTentSettings(categoriaSelected, int.Parse(widthSelect.options[widthSelect.value].text), 0);
        tentButton.transform.parent.gameObject.SetActive(true);

    }

    // metodo para cargar los buttones dinamicamente para las carpas
    public void loadTentSettings(string categoria, int ancho, int alto)
    {
        Debug.Log(categoria);
        Debug.Log(ancho);
        Debug.Log(alto);

        foreach (GameObject go in buttons)
        {
            Destroy(go);
        }
        buttons.Clear();

        var results= main_product_list.items.Where(element => element.categoria == categoria);

        if (ancho != 0)
        {
            results = results.Where(element => element.ancho == ancho);
        }

        if (alto != 0)
        {
            results = results.Where(element => element.alto == alto);
        }

        foreach (Elemento3d item in results)
        {
            GameObject btnTent = Instantiate(tentButton);
            btnTent.SetActive(true);
            btnTent.name = item.nombre;
            btnTent.GetComponentInChildren<Text>().text = item.nombre.ToUpper();
            btnTent.tag = "btn_dynamic";

            btnTent.transform.parent = tentButton.transform.parent;
            btnTent.transform.localScale = Vector3.one;
            btnTent.GetComponent<Button>().onClick.AddListener(() => cargarProductoDesdeUrl(item));

            buttons.Add(btnTent);
        }
    }

}
