/*
 * Saves projects into the persistent data folder and loads them back through the projects panel.
 * Furnish builds a known scene, Save stores it under a name, and Clear changes models, floor,
 * walls and project id, so AssertRestored passes only if loading brings each of them back. The
 * same round trip runs for the JSON .3dl file and, with Config.ES3_SAVE set, the .es3 file. Tests
 * that set the static flag restore it in finally so it cannot carry over into later tests.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class ProjectTests : SceneTest
{
    /// <summary>
    /// Behind the licence check: the room's walls in brick, the table moved off the middle with oak
    /// on its top, the chair in the middle, the floor resized to 8 x 6 m, project id P1.
    /// </summary>
    void Furnish()
    {
        BehindLicence();
        Do("call UIController MainController.configWalls 755");
        Category("2");
        // At the top camera's size 9, 18 m span the 720 px height, 0.025 m per pixel: the drag of
        // 100 px right and 60 px down moves the table to (2.50, 0, -1.50). Wall material 8 is the
        // one later compared with material8_brick.png.
        Do("click 101", "click btnMaterials", "click 1", "call UIController MainController.loadWallMaterials", "click 8",
            "mouse down 640 360", "mouse move 740 300", "mouse up 740 300");
        Category("3");
        // Chair 102 stays at the origin, and the floor becomes 8 by 6 m before the project id is
        // set.
        Do("click 102", "click resizeButton", "type width 8", "type depth 6", "call boundaries BoudariesController.updateBoundaries");
        Named("Models").GetComponent<proyectData>().projectId = "P1";
    }

    /// <summary>
    /// Opens the projects panel, types the name and presses save; an empty name is allowed through
    /// to test the refusal.
    /// </summary>
    static void Save(string name) => Do("click projectsButton", "type projectName " + name, "click saveButton");

    // The scene cleared: no models, a 4 x 4 m floor, plaster walls, another project id.
    static void Clear()
    {
        Do("call UIController MainController.clearAllModels", "type width 4", "type depth 4", "call boundaries BoudariesController.updateBoundaries",
            "call UIController MainController.loadWallMaterials", "click 7");
        Named("Models").GetComponent<proyectData>().projectId = "P2";
    }

    /// <summary>
    /// List entries are projetPanel(Clone) objects whose Text holds the project name; Single
    /// requires exactly one entry per name.
    /// </summary>
    static GameObject Entry(string name) => Engine.SceneObjects().Single(g => g.name == "projetPanel(Clone)" && g.GetComponent<UnityEngine.UI.Text>().text == name);

    // What "click" does, on the open (0) or delete (1) button of the list's entry for that name.
    static void Press(string name, int button)
    {
        // Child 0 and child 1 of an entry are its open and delete buttons; running frames lets the
        // click's effects take place before the caller checks them.
        Example.Host.Click(Entry(name).transform.GetChild(button).gameObject);
        Example.Host.RunFrames();
    }

    static void Open(string name)
    {
        // The panel is opened first so the list of entries exists to press.
        Do("click projectsButton");
        Press(name, 0);
    }

    /// <summary>
    /// Each model as its name followed by Vector3's two-decimal position text, for example
    /// 101(2.50, 0.00, -1.50).
    /// </summary>
    static string Models() => string.Join(" ", Named("Models").GetComponentsInChildren<ModelController>().Select(m => m.name + m.transform.position));

    /// <summary>
    /// The cast needs a Texture2D on the part's material; only the first pixel is compared.
    /// </summary>
    static Color Pixel(Renderer part) => ((Texture2D)part.material.mainTexture).GetPixel(0, 0);

    Color Image(string file)
    {
        var t = new Texture2D(2, 2);
        // LoadImage resizes the 2 by 2 texture to the file's own size.
        t.LoadImage(File.ReadAllBytes(Path.Combine(DataPath, file)));
        return t.GetPixel(0, 0);
    }

    /// <summary>
    /// Comparing first pixels with the cached material files shows the loaded models and walls use
    /// those same images.
    /// </summary>
    void AssertRestored()
    {
        Assert.Equal("101(2.50, 0.00, -1.50) 102(0.00, 0.00, 0.00)", Models());
        Assert.Equal(Image("material1_oak.png"), Pixel(Named("101").GetComponentsInChildren<Renderer>().First(r => r.name == "top")));
        // The floor's x and z scale hold its width and depth in metres; y stays 1.
        Assert.Equal(new Vector3(8, 1, 6), Named("boundaries").transform.localScale);
        Assert.Equal(Image("material8_brick.png"), Pixel(Named("wall1").GetComponent<Renderer>()));
        Assert.False(Named("projectsPanel").activeSelf);
        // Loading leaves the top camera active.
        Assert.Equal("top", Named("UIController").GetComponent<CameraController>().activeCamera);
    }

    [Fact]
    public void SavingWritesThePrunedModelsFloorAndWallsAndSaysSo()
    {
        Furnish();
        Save("casa");
        Assert.Contains("notificationTitle: Proyecto Guardado", Screen());
        Assert.Contains("projetPanel(Clone): casa", Screen());
        JObject file = JObject.Parse(File.ReadAllText(Path.Combine(DataPath, "casa.3dl")));
        // The models are stored as roots with empty children lists, so the file keeps each model
        // once and not its inner parts.
        Assert.Equal(new[] { "101", "102" }, file["Models"]["children"].Select(c => (string)c["name"]));
        Assert.All(file["Models"]["children"], c => Assert.Empty(c["children"]));
        // The project id lives in the first component saved on Models.
        Assert.Equal("P1", (string)file["Models"]["components"][0]["value"]["projectId"]);
        Assert.Equal(8f, (float)file["BoundariesSize"]["x"]);
        // The wall material sits under BoundariesMaterials, keyed by application Walls.
        Assert.Equal("Brick", (string)file["BoundariesMaterials"]["elemento"]["appliedmateriales"]["Walls"]["nombre"]);
    }

    [Fact]
    public void TheListShowsEachProjectAndDeletesOne()
    {
        Furnish();
        Save("casa");
        Save("jardin");
        Assert.Contains("projetPanel(Clone): jardin", Screen());
        // Delete is the second button of the entry; it removes both the file and that entry,
        // leaving the other project listed.
        Press("casa", 1);
        Assert.False(File.Exists(Path.Combine(DataPath, "casa.3dl")));
        Assert.DoesNotContain("projetPanel(Clone): casa", Screen());
        Assert.Contains("projetPanel(Clone): jardin", Screen());
    }

    [Fact]
    public void LoadingBringsBackTheModelsInPlaceWithFloorWallsAndProjectId()
    {
        Furnish();
        Save("casa");
        Clear();
        Open("casa");
        AssertRestored();
        Assert.Equal("P1", Named("Models").GetComponent<proyectData>().projectId);
    }

    [Fact]
    public void AnEmptyNameSavesNothing()
    {
        Furnish();
        Save("");
        // With no name, the notification shows, neither file type is written, and the loading
        // panel is hidden.
        Assert.Contains("notificationMessage: Debe indicar un nombre para guardar", Screen());
        Assert.DoesNotContain(Directory.GetFiles(DataPath), f => f.EndsWith(".3dl") || f.EndsWith(".es3"));
        Assert.False(Named("LoadingPanelFILES").activeSelf);
    }

    [Fact]
    public void InsertingKeepsTheCurrentFloorAndProject()
    {
        Furnish();
        Save("casa");
        Clear();
        // In insert mode the saved models are added to the scene while the current 4 by 4 floor
        // and project id P2 stay.
        Do("call projectsPanel LoadSaveController.setInsertIntoCurrentProject true");
        Open("casa");
        Assert.Equal("101(2.50, 0.00, -1.50) 102(0.00, 0.00, 0.00)", Models());
        Assert.Equal(new Vector3(4, 1, 4), Named("boundaries").transform.localScale);
        Assert.Equal("P2", Named("Models").GetComponent<proyectData>().projectId);
    }

    [Fact]
    public void ALoadedProjectShowsItsFloorImageAndRecordsAMaterialThatTheNextSaveHolds()
    {
        BehindLicence();
        string image = Path.Combine(DataPath, "garden.png");
        File.WriteAllBytes(image, new Texture2D(3, 2).EncodeToPNG());
        Category("2");
        Do("click 101", "call UIController MainController.loadMenu 0", "click btn_4");
        // The image path is given on console input, where the file picker reads it; clicking 203
        // then loads it as the floor image.
        Console.SetIn(new StringReader(image + "\n"));
        Do("click 203");
        Save("casa");
        Do("call UIController MainController.clearAllModels");
        Open("casa");
        // Width 3 matches the 3 by 2 PNG, so the loaded project shows the image it saved.
        Assert.Equal(3, Named("203").GetComponent<Renderer>().material.mainTexture.width);
        Do("call UIController MainController.materialPanelSetEnabled true", "call UIController MainController.loadMaterialModels 101",
            "click 2", "call UIController MainController.setProductDescription 101");
        Assert.Contains("productDescText: TOP:Walnut", Screen());
        Save("casa");
        JObject file = JObject.Parse(File.ReadAllText(Path.Combine(DataPath, "casa.3dl")));
        // SelectToken fails when more than one token matches, so the file must hold a single Top
        // entry, now Walnut.
        Assert.Equal("Walnut", (string)file.SelectToken("$..appliedmateriales.Top.nombre"));
        // The floor image is stored as a file in the data folder and its name recorded under
        // BACKGROUND_IMAGE.
        Assert.True(File.Exists(Path.Combine(DataPath, (string)file.SelectToken("$..appliedmateriales.BACKGROUND_IMAGE.image_url"))));
    }

    [Fact]
    public void AnEs3ProjectWithATentSavesAndLoadsBack()
    {
        Config.ES3_SAVE = true;
        try
        {
            BehindLicence();
            Do("call UIController MainController.loadMenu 0", "click btn_5", "call UIController MainController.setTentSize", "click Marquee 3 module");
            Save("casa");
            // This save path gives an English title where the .3dl path gives a Spanish one.
            Assert.Contains("notificationTitle: Project Saved", Screen());
            Do("call UIController MainController.clearAllModels");
            Open("casa");
            GameObject tent = Named("Marquee");
            Assert.True(tent.GetComponent<ModelController>().isTent);
            // The tent keeps model 402 as its first child, and its parent is the loader's
            // mainGameObject.
            Assert.Equal("402", tent.transform.GetChild(0).name);
            Assert.Same(Named("projectsPanel").GetComponent<LoadSaveController>().mainGameObject.transform, tent.transform.parent);
            // Loading keeps a single Models root rather than adding another.
            Assert.Single(Engine.RootObjects(), g => g.name == "Models");
        }
        finally { Config.ES3_SAVE = false; }
    }

    [Fact]
    public void AnEs3ProjectMakesTheSameRoundTrip()
    {
        Config.ES3_SAVE = true;
        try
        {
            Furnish();
            Save("casa");
            Assert.Contains("notificationTitle: Project Saved", Screen());
            Assert.True(File.Exists(Path.Combine(DataPath, "casa.es3")));
            Clear();
            // The name field is changed before opening, so its value afterwards shows that loading
            // sets it to the project's name.
            Do("type projectName otra");
            Open("casa");
            AssertRestored();
            Assert.Equal("casa", Named("projectName").GetComponent<UnityEngine.UI.InputField>().text);
        }
        finally { Config.ES3_SAVE = false; }
    }
}
