// The scene: what Unity's editor would hold, built in code. Each object that a script's field
// holds is named after that field; "UIController", "Models", "Structure" and "LoadingPanelFILES"
// are the names the code finds them by.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;
using RuntimeGizmos;

namespace Example
{
    /// <summary>
    /// Build is the only entry point. The helpers below only make objects and components.
    /// </summary>
    public static class SceneBuilder
    {
        /// <summary>
        /// The object is kept inactive while it is parented and given components, so none of them
        /// wakes before its parent and fields are set. Under an inactive parent it stays inactive
        /// in the hierarchy even when active is true.
        /// </summary>
        static GameObject Obj(string name, GameObject parent, bool active = true, params Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            foreach (Type t in components) go.AddComponent(t);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// A child object with a Text showing text, empty by default.
        /// </summary>
        static Text Label(string name, GameObject parent, string text = "")
        {
            Text t = Obj(name, parent, true, typeof(Text)).GetComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>
        /// A child object with an InputField, active, whose field the caller keeps.
        /// </summary>
        static InputField Input(string name, GameObject parent) { return Obj(name, parent, true, typeof(InputField)).GetComponent<InputField>(); }

        /// <summary>
        /// Image and Button, plus a child Text named "Text" only when text is given. The empty
        /// string still makes that child, so the templates built with "" have a label.
        /// </summary>
        static GameObject Button(string name, GameObject parent, bool active = true, string text = null)
        {
            GameObject b = Obj(name, parent, active, typeof(Image), typeof(Button));
            if (text != null) Label("Text", b, text);
            return b;
        }

        /// <summary>A mesh with a renderer and a blank material of its own, as an editor scene has.</summary>
        static GameObject Mesh(string name, GameObject parent, bool active = true)
        {
            GameObject go = Obj(name, parent, active, typeof(MeshFilter), typeof(MeshRenderer));
            // Each mesh gets a new material of its own, named after the object, so changing one
            // never changes another.
            go.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = name };
            return go;
        }

        /// <summary>
        /// The Camera is added first, then the extra components, then the position and rotation.
        /// </summary>
        static Camera Cam(string name, GameObject parent, Vector3 position, Vector3 euler, params Type[] components)
        {
            GameObject go = Obj(name, parent, true, typeof(Camera));
            foreach (Type t in components) go.AddComponent(t);
            go.transform.position = position;
            go.transform.eulerAngles = euler;
            return go.GetComponent<Camera>();
        }

        /// <summary>Builds the whole scene inactive, wires it, then activates it as a scene load does.</summary>
        public static void Build()
        {
            // Roots are built inactive, so no Awake runs before the scene is wired; each is kept
            // when a product's scene loads.
            var roots = new System.Collections.Generic.List<GameObject>();
            // Each root is made inactive, marked DontDestroy and recorded, so that Build can
            // activate all roots at its end.
            GameObject root(string name, params Type[] components)
            {
                GameObject go = Obj(name, null, false, components);
                go.AddComponent<DontDestroy>();
                roots.Add(go);
                return go;
            }

            // The controllers share one object: the Host's Click finds CameraController here by
            // this name, and SceneBuilder reads each component back to wire it below.
            GameObject ui = root("UIController", typeof(CameraController), typeof(MainController), typeof(LoginController),
                typeof(LoadingController), typeof(ScenePlaneController), typeof(HiResScreenShoots), typeof(LanguageController),
                typeof(CheckArSession), typeof(EventSystem));
            var cameraController = ui.GetComponent<CameraController>();
            var main = ui.GetComponent<MainController>();
            var login = ui.GetComponent<LoginController>();
            var loading = ui.GetComponent<LoadingController>();
            var lang = ui.GetComponent<LanguageController>();
            var arCheck = ui.GetComponent<CheckArSession>();

            // Cameras.
            GameObject cameras = root("Cameras");
            // Looking straight down (90° about x). An orthographic size of 9 is half the view's
            // height, so 18 units of floor fit top to bottom.
            Camera top = Cam("top", cameras, new Vector3(0, 10, 0), new Vector3(90, 0, 0), typeof(TransformGizmo), typeof(PanZoom));
            top.orthographic = true;
            top.orthographicSize = 9;
            Camera cam3d = Cam("Cam3d", cameras, new Vector3(0, 5, -10), new Vector3(25, 0, 0), typeof(TransformGizmo), typeof(Camera3DController), typeof(NavigateToPoint));
            Camera live = Cam("live", cameras, new Vector3(0, 1.5f, -3), new Vector3(30, 0, 0), typeof(TransformGizmo), typeof(ARSession), typeof(ARRaycastManager), typeof(ArLocator));
            Camera photo = Cam("photo", cameras, new Vector3(0, 1.5f, -8), Vector3.zero, typeof(TransformGizmo), typeof(PhotoCameraController));
            Camera catalogue = Cam("catalogue", cameras, new Vector3(0, 2, -6), new Vector3(15, 0, 0), typeof(TransformGizmo), typeof(Camera3DController));
            GameObject zoomCamera = Obj("zoomCamera", cameras, true, typeof(ZoomCameraController));
            // Every view's camera is the main camera while it is the one shown.
            foreach (Camera c in new[] { top, cam3d, live, photo, catalogue }) c.gameObject.tag = "MainCamera";
            // Only the top camera stays active; each other camera is inactive until its view is
            // switched on.
            foreach (Camera c in new[] { cam3d, live, photo, catalogue }) c.gameObject.SetActive(false);

            // The floor, its grid and walls.
            GameObject boundaries = root("boundaries", typeof(MeshFilter), typeof(MeshRenderer), typeof(BoudariesController));
            boundaries.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "floor" };
            // A 1 x 1 m floor: its scale is its size in metres.
            boundaries.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-.5f, 0, -.5f), new Vector3(.5f, 0, .5f) } };
            // Grid and walls are children of the floor, so they follow its position and scale.
            GameObject grid = Mesh("grid", boundaries);
            GameObject walls = Obj("walls", boundaries, true);
            // Makes wall1 to wall4 under walls, which main.walls and loadSave.boundariesMaterials
            // both refer to.
            for (int i = 1; i <= 4; i++) Mesh("wall" + i, walls);

            GameObject models = root("Models", typeof(proyectData));
            // The shadow must be a direct child of Models: ArLocator's shadow is found below with
            // transform.Find, which searches direct children only.
            Obj("shadow", models, true);

            GameObject structure = root("Structure", typeof(StructureController));
            // The prefab is instantiated, its first child is moved under Structure, and the
            // wrapper is destroyed at once, so only that node stays in the scene.
            GameObject wrapper = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Structure/structure"));
            GameObject firstNode = wrapper.transform.GetChild(0).gameObject;
            firstNode.transform.SetParent(structure.transform, false);
            UnityEngine.Object.DestroyImmediate(wrapper);
            var structureController = structure.GetComponent<StructureController>();
            // The first node and the controller are linked both ways; both of the node's fields
            // get the same controller.
            structureController.firstNode = firstNode.GetComponent<NodeController>();
            structureController.firstNode.structureController = structureController;
            structureController.firstNode.structure = structureController;

            GameObject cloneGroup = root("cloneGroup", typeof(CloneGroupController));
            GameObject mainModel = Mesh("mainModel", cloneGroup);
            // The clone group's mainModel is a mesh of its own, under the group.
            cloneGroup.GetComponent<CloneGroupController>().mainModel = mainModel;

            // The user interface.
            GameObject canvas = root("Canvas", typeof(Canvas));

            // Built hidden; the login fields are its children.
            GameObject loginPanel = Obj("loginPanel", canvas, false);
            login.input_email = Input("input_email", loginPanel);
            login.input_password = Input("input_password", loginPanel);
            login.errorLogin = Label("errorLogin", loginPanel);
            login.logo = Obj("logo", loginPanel, true, typeof(Image)).GetComponent<Image>();
            login.Appname = Label("Appname", loginPanel);
            // AppVersion sits with a Text of its own on the login panel.
            Obj("AppVersion", loginPanel, true, typeof(Text), typeof(AppVersion));

            // The general UI starts shown, with its buttons below.
            GameObject generalUI = Obj("generalUI", canvas, true, typeof(RectTransform), typeof(AutoScreenWidth));
            login.logoCorner = Obj("logoCorner", generalUI, true, typeof(Image)).GetComponent<Image>();
            login.catalogButton = Button("catalogButton", generalUI);
            login.button3DMode = Button("button3DMode", generalUI);
            login.quoteButtonTools = Button("quoteButtonTools", generalUI);
            login.quoteButtonMenu = Button("quoteButtonMenu", generalUI);
            login.resizeButton = Button("resizeButton", generalUI);
            main.lockBtn = Button("lockBtn", generalUI);
            main.enable3dbtn = Button("enable3dbtn", generalUI);
            // Built hidden while enable3dbtn is shown, so one of the two shows at the start.
            main.disable3dbtn = Button("disable3dbtn", generalUI, false);
            // The live-view (AR) buttons: a computer never uses them.
            arCheck.liveBtn1 = Button("liveBtn1", generalUI);
            arCheck.liveBtn2 = Button("liveBtn2", generalUI);
            // Both live buttons get DisableForPC.
            arCheck.liveBtn1.AddComponent<DisableForPC>();
            arCheck.liveBtn2.AddComponent<DisableForPC>();
            // The options bar starts hidden and holds the materials and text buttons.
            main.bntOptions = Obj("bntOptions", generalUI, false);
            main.btnMaterials = Button("btnMaterials", main.bntOptions);
            main.btnText = Button("btnText", main.bntOptions);
            main.modelDesc = Label("modelDesc", generalUI);
            // A hidden photo background mesh, kept under the general UI.
            login.fondoFoto = Mesh("fondoFoto", generalUI, false);

            main.menuCatalogue = Obj("menuCatalogue", canvas, false);
            GameObject menuContent = Obj("menuContent", main.menuCatalogue);
            // An inactive template with an empty label, placed under menuContent.
            main.menuItem = Button("menuItem", menuContent, false, "");
            // The catalogue button's editor wiring: open the menu at its root.
            login.catalogButton.GetComponent<Button>().onClick.AddListener(() => { main.menuCatalogue.SetActive(true); main.loadMenu(0); });

            main.menuPhotoCatalogue = Obj("menuPhotoCatalogue", canvas, false);
            Label("menuPhotoTitle", main.menuPhotoCatalogue);
            GameObject photoContent = Obj("photoContent", main.menuPhotoCatalogue);
            // Template for photo entries: its children price, category and thumbnail are made
            // below, with the label "Text" from Button.
            main.menuPhotoItem = Button("menuPhotoItem", photoContent, false, "");
            Label("price", main.menuPhotoItem);
            Label("category", main.menuPhotoItem);
            Obj("thumbnail", main.menuPhotoItem, true, typeof(Image));

            main.menuMaterialPanel = Obj("menuMaterialPanel", canvas, false, typeof(RectTransform), typeof(materialGUIController));
            // The grid's object is both materialGui.grid's owner and materialGui.content, so
            // buttons put in content are laid out by that grid.
            GameObject materialContent = Obj("materialContent", main.menuMaterialPanel, true, typeof(GridLayoutGroup));
            // An inactive template with children application, frame and thumbnail besides its
            // "Text".
            main.menuMaterialButton = Button("menuMaterialButton", materialContent, false, "");
            Label("application", main.menuMaterialButton);
            Obj("frame", main.menuMaterialButton);
            Obj("thumbnail", main.menuMaterialButton, true, typeof(Image));
            var materialGui = main.menuMaterialPanel.GetComponent<materialGUIController>();
            materialGui.grid = materialContent.GetComponent<GridLayoutGroup>();
            materialGui.content = materialContent;
            main.productDescText = Label("productDescText", main.menuMaterialPanel);
            // The materials button's editor wiring: open the panel (its buttons are filled while it shows), then list.
            main.btnMaterials.GetComponent<Button>().onClick.AddListener(() => { main.menuMaterialPanel.SetActive(true); main.openLastModelMaterials(); });

            // Hidden panel whose controller is main.optionsModel; its buttons and item template
            // are wired below.
            GameObject options = Obj("optionsModel", canvas, false, typeof(OptionsModelController));
            var optionsModel = options.GetComponent<OptionsModelController>();
            main.optionsModel = optionsModel;
            optionsModel.titulo = Label("titulo", options);
            // Built inactive under the panel, labelled "Walls".
            optionsModel.buttonWalls = Button("buttonWalls", options, false, "Walls");
            // Locate buttons on the general UI, shown: openModelOptions reads their labels before the options panel opens.
            optionsModel.buttonLocate = Button("buttonLocate", generalUI, true, "");
            optionsModel.buttonLocate2 = Button("buttonLocate2", generalUI, true, "");
            optionsModel.buttonLocate3 = Button("buttonLocate3", generalUI, true, "");
            // An inactive option template holding a "Text" label and a Slider.
            optionsModel.itemOption = Obj("itemOption", options, false);
            Label("Text", optionsModel.itemOption);
            Obj("Slider", optionsModel.itemOption, true, typeof(Slider));

            // The size panel starts hidden with width and height dropdowns.
            main.sizePanel = Obj("sizePanel", canvas, false);
            main.widthSelect = Obj("widthSelect", main.sizePanel, true, typeof(Dropdown)).GetComponent<Dropdown>();
            main.heightSelect = Obj("heightSelect", main.sizePanel, true, typeof(Dropdown)).GetComponent<Dropdown>();
            GameObject tentsPanel = Obj("tentsPanel", canvas, false);
            // An inactive tent button template in a hidden panel.
            main.tentButton = Button("tentButton", tentsPanel, false, "");

            // wallBuilder sits on the hidden wall panel and gets the 3D camera, UIController and
            // empty lists; the Walls button shows the panel, then calls searchNextPosition(0).
            GameObject wallPanel = Obj("wallOptions", canvas, false, typeof(wallBuilder));
            main.wallOptions = wallPanel.GetComponent<wallBuilder>();
            main.wallOptions.buttonWall = Button("buttonWall", wallPanel, false, "");
            main.wallOptions.camera3d = cam3d.gameObject;
            main.wallOptions.main = ui;
            main.wallOptions.locations = new System.Collections.Generic.List<Transform>();
            main.wallOptions.connectedTransforms = new System.Collections.Generic.List<Transform>();
            optionsModel.buttonWalls.GetComponent<Button>().onClick.AddListener(() => { wallPanel.SetActive(true); main.wallOptions.searchNextPosition(0); });

            GameObject homePanel = Obj("homePanel", canvas, false);
            // The files loader panel, found by its name, is also loadSave.loadingPanel.
            GameObject filesPanel = Obj("LoadingPanelFILES", canvas, false);
            // The projects panel starts hidden and its LoadSaveController is wired to the models,
            // panels, floor and camera controller below.
            GameObject projects = Obj("projectsPanel", canvas, false, typeof(LoadSaveController));
            var loadSave = projects.GetComponent<LoadSaveController>();
            loadSave.projectName = Input("projectName", projects);
            // The entry template is active: loadProjects reads each copy's Text with GetComponentInChildren (active only).
            GameObject projetPanel = Obj("projetPanel", projects, true, typeof(Text));
            Button("open", projetPanel, true, "Open");
            Button("delete", projetPanel, true, "Delete");
            loadSave.projetPanel = projetPanel;
            loadSave.mainGameObject = models;
            loadSave.loadingPanel = filesPanel;
            loadSave.generalUi = generalUI;
            loadSave.homePanel = homePanel;
            loadSave.main = main;
            loadSave.boundaries = boundaries;
            loadSave.boundariesMaterials = walls;
            loadSave.camController = cameraController;
            // Editor wiring: the projects button opens the projects panel with its list; its save button saves.
            Button("projectsButton", generalUI, true, "Projects").GetComponent<Button>().onClick.AddListener(() => { projects.SetActive(true); loadSave.loadProjects(); });
            // The save button calls saveProject directly, without showing or hiding any panel.
            Button("saveButton", projects, true, "Save").GetComponent<Button>().onClick.AddListener(loadSave.saveProject);

            // The floor panel starts hidden: its inputs, unit dropdown and error label go to
            // BoudariesController together with the three cameras, grid and language.
            GameObject boundariesPanel = Obj("boundariesPanel", canvas, false);
            var floor = boundaries.GetComponent<BoudariesController>();
            floor.width = Input("width", boundariesPanel);
            floor.depth = Input("depth", boundariesPanel);
            floor.widthFeet = Input("widthFeet", boundariesPanel);
            floor.widthInch = Input("widthInch", boundariesPanel);
            floor.depthFeet = Input("depthFeet", boundariesPanel);
            floor.depthInch = Input("depthInch", boundariesPanel);
            floor.kind = Obj("kind", boundariesPanel, true, typeof(Dropdown)).GetComponent<Dropdown>();
            floor.error = Label("error", boundariesPanel);
            floor.cam = top;
            floor.cam2 = cam3d;
            floor.cam3photo = photo;
            floor.sizePanel = boundariesPanel;
            floor.generalUI = generalUI;
            floor.grid = grid;
            floor.lang = lang;
            // Changing the unit dropdown calls changeSystem; the resize button only shows the
            // panel.
            floor.kind.onValueChanged.AddListener(floor.changeSystem);
            login.resizeButton.GetComponent<Button>().onClick.AddListener(() => boundariesPanel.SetActive(true));

            // The label input sits directly on the canvas and starts active.
            main.labelText = Input("labelText", canvas);

            // The loader and the two notifications.
            loading.loaderPanel = Obj("loaderPanel", canvas, false);
            // Message and progress labels are children of the hidden loader panel.
            loading.msjText = Label("msjText", loading.loaderPanel);
            loading.progressText = Label("progressText", loading.loaderPanel);
            main.notification = Notification("notification", canvas);
            // Main and the load/save controller share the same notification object.
            loadSave.notification = main.notification;
            main.exitNotification = Notification("exitNotification", canvas);

            // Zoom view.
            var zoom = zoomCamera.GetComponent<ZoomCameraController>();
            // The zoom panel has its own Canvas and starts hidden, as does the selector; panelText
            // starts shown, with a "Text" child.
            zoom.zoompanel = Obj("zoompanel", canvas, false, typeof(Canvas)).GetComponent<Canvas>();
            zoom.selector = Obj("selector", canvas, false);
            zoom.panelText = Obj("panelText", canvas);
            Label("Text", zoom.panelText);
            zoom.lang = lang;

            // Wiring of the controllers on UIController.
            cameraController.top = top.gameObject;
            cameraController.Cam3d = cam3d.gameObject;
            cameraController.live = live.gameObject;
            cameraController.photo = photo.gameObject;
            cameraController.catalogue = catalogue.gameObject;
            cameraController.zoomCamera = zoom;
            // The AR session is the one on the live camera.
            cameraController.ar = live.GetComponent<ARSession>();
            // LeanTouch is added to UIController here, after its other components.
            cameraController.leanTouch = ui.AddComponent<Lean.Touch.LeanTouch>();

            login.loginPanel = loginPanel;
            // Both fields get the same MainController.
            login.loadController = main;
            login.mainController = main;
            login.planeBase = boundaries.GetComponent<MeshRenderer>();
            login.grid = grid.GetComponent<MeshRenderer>();
            login.lang = lang;

            main.loadingController = loading;
            main.modelsGroup = models;
            main.cameraController = cameraController;
            main.lang = lang;
            main.boundaries = boundaries;
            main.walls = walls;
            // ModelSizeController is added to UIController; the list of models in the project
            // starts empty.
            main.modelSizeController = ui.AddComponent<ModelSizeController>();
            // The sun is a Light under Cameras, and it is also set as RenderSettings.sun below.
            main.sun = Obj("sun", cameras, true, typeof(Light)).GetComponent<Light>();
            main.modelsInProyect = new System.Collections.Generic.List<Elemento3d>();

            ui.GetComponent<ScenePlaneController>().grid = grid;
            arCheck.main = main;

            var locator = live.GetComponent<ArLocator>();
            locator.aRRaycastManager = live.GetComponent<ARRaycastManager>();
            locator.floorLocator = Obj("floorLocator", live.gameObject);
            locator.poseMessage = Obj("poseMessage", canvas, false);
            locator.Models = models;
            // The locator's floor marker is a child of the live camera; the pose message is a
            // hidden canvas child.
            locator.shadow = models.transform.Find("shadow").gameObject;

            var photoController = photo.GetComponent<PhotoCameraController>();
            // The photo camera's background mesh and shadow are its children and start hidden.
            photoController.backgroud = Mesh("backgroud", photo.gameObject, false);
            photoController.shadow = Obj("photoShadow", photo.gameObject, false);

            // The 3D camera's target is an empty object at the Cameras root's origin; the
            // catalogue camera targets Models.
            cam3d.GetComponent<Camera3DController>().target = Obj("cam3dTarget", cameras).transform;
            catalogue.GetComponent<Camera3DController>().target = models.transform;

            RenderSettings.sun = main.sun;
            // Roots are activated in the order they were made, starting with UIController and
            // ending with Canvas, and their components wake as each root becomes active.
            foreach (GameObject go in roots) go.SetActive(true);
        }

        /// <summary>
        /// Builds a notification under the canvas: a hidden panel with title and message labels,
        /// and a hidden camera help panel, each named from the given prefix.
        /// </summary>
        static NotificationController Notification(string name, GameObject canvas)
        {
            GameObject go = Obj(name, canvas, true, typeof(NotificationController));
            var n = go.GetComponent<NotificationController>();
            n.notificationPanel = Obj(name + "Panel", go, false);
            n.titleText = Label(name + "Title", n.notificationPanel);
            n.messageText = Label(name + "Message", n.notificationPanel);
            n.cameraHelpPanel = Obj(name + "CameraHelp", go, false);
            return n;
        }
    }
}
