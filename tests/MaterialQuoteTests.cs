// Materials, model options, quotes and the scene's modes, behind the licence check.
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test begins with Table, so the licence step, the catalogue and product 101 are in place
/// first; the server comes from BehindLicence and is disposed with the test.
/// </summary>
public class MaterialQuoteTests : SceneTest
{
    /// <summary>
    /// Filled by Table from BehindLicence; Load and every use of main depend on Table having run
    /// first.
    /// </summary>
    MainController main;

    /// <summary>
    /// Goes to the category, clicks the product's button by its id, and returns MainController's
    /// record of the last opened model, which is the new one only when the click opened a model.
    /// </summary>
    ModelController Load(string category, string product)
    {
        Category(category);
        Do("click " + product);
        return main.lastModelOpened;
    }

    /// <summary>
    /// Product 101 under category 2 is the table whose parts top and leg1, options bench and
    /// parasol, and chair positions the tests below rely on.
    /// </summary>
    ModelController Table()
    {
        main = BehindLicence();
        return Load("2", "101");
    }

    /// <summary>
    /// First throws when no child renderer has that name, so a renamed part fails here rather than
    /// in the assertion.
    /// </summary>
    static Renderer Part(ModelController m, string name) { return m.GetComponentsInChildren<Renderer>().First(r => r.name == name); }

    /// <summary>
    /// Reads the body the server recorded under that proposal id and parses it as a JSON array of
    /// quote lines, each read by id, cant and appliedMaterials below.
    /// </summary>
    JArray Quote(string id) { return JArray.Parse(Server.Proposals[id]); }

    [Fact]
    public void MaterialsAreFetchedListedSearchedAndPutOnTheNamedPart()
    {
        ModelController table = Table();
        table.elemento.materiales = null; // none yet: fetched from the server
        File.WriteAllBytes(Path.Combine(DataPath, "material1_oak.png"), new Texture2D(2, 2).EncodeToPNG()); // cached, under 100 px
        // Turning the 3D view off first leaves the model outlined with its top hidden, so the
        // checks after the material click show that applying a material undoes both.
        Do("call UIController MainController.switch3dMode false", "click btnMaterials");
        // With materiales emptied, opening the panel fetches the product's data; the count is
        // exact, so one request more or fewer to this path fails.
        Assert.Equal(2, Server.Requests.Count(r => r == "GET /api/app_data/1/101"));
        string screen = Screen();
        Assert.Contains("Text: OAK", screen);
        Assert.Contains("Text: WALNUT", screen);
        Assert.Contains("application: TOP", screen);
        // The cached file is 2 px wide, yet button 1's thumbnail is 128 wide: a cached image below
        // the size noted above is not the one shown.
        Assert.Equal(128, Named("1").transform.GetChild(3).GetComponent<Image>().sprite.texture.width);
        Do("call UIController MainController.searchMaterials wa");
        Assert.DoesNotContain("OAK", Screen());
        Assert.Contains("WALNUT", Screen());
        // After the wa filter, the shorter query w lists OAK again, so a search is not narrowed
        // from the previous result.
        Do("call UIController MainController.searchMaterials w");
        Assert.Contains("OAK", Screen());

        // Choosing material 1 ends the outlined 2D look and turns the top renderer back on.
        Do("click 1");
        Assert.False(table.isOutlined);
        Assert.True(Part(table, "top").enabled);
        // Only the part matching the material's application takes the texture: top gets the 128 px
        // image and leg1 keeps none.
        Assert.Equal(128, Part(table, "top").material.mainTexture.width);
        Assert.Null(Part(table, "leg1").material.mainTexture);
        // Applied materials are keyed by application as Top, while the part is named top and the
        // screen shows TOP, so the matching is not case exact.
        Assert.Equal("Oak", table.elemento.appliedmateriales["Top"].nombre);
        Assert.Contains("\"Oak\"", table.elemento.appliedmaterialsjson);
        // Called directly, setProductDescription writes one APPLICATION:name entry per applied
        // material into productDescText.
        main.setProductDescription(table);
        Assert.Contains("productDescText: TOP:Oak", Screen());
        Do("call UIController MainController.materialPanelSetEnabled false");
        Assert.False(Named("menuMaterialPanel").activeSelf);
    }

    [Fact]
    public void ModelOptionsToggleOptionalPartsAndLocateTheChosenProductOnEveryPosition()
    {
        ModelController table = Table();
        // Builds the options panel for the table: its title, one entry per optional part, and an
        // entry to locate a set of chairs.
        main.openModelOptions(table);
        string screen = Screen();
        Assert.Contains("titulo: Garden table", screen);
        Assert.Contains("Text: BENCH", screen);
        Assert.Contains("Text: PARASOL", screen);
        Assert.Contains("Text: Set chairs", screen);
        Assert.False(Named("buttonWalls").activeSelf);
        Slider bench = main.optionsModel.transform.Find("bench").GetComponentInChildren<Slider>();
        // Value 1 means the bench is shown; at 0 both bench objects are hidden while the parasol
        // stays on, so each slider drives only its own configs entry.
        Assert.Equal(1, bench.value);
        bench.value = 0;
        Assert.Equal(2, table.configs["bench"].Count(p => !p.activeSelf));
        Assert.True(table.configs["parasol"][0].activeSelf);
        // Setting the slider back to 1 makes optionalIsEnabled report the bench as on again.
        bench.value = 1;
        Assert.True(table.optionalIsEnabled("bench"));

        // The locate button opens a product picker titled CHAIRS; picking 102 puts a copy of it
        // under each of the table's objectPositions.
        Do("click buttonLocate");
        Assert.Contains("menuPhotoTitle: CHAIRS", Screen());
        Do("click 102");
        var chairs = table.GetComponentsInChildren<ModelController>().Where(m => m != table);
        // Sequences are compared in order, so the n-th chair must sit under the n-th position.
        Assert.Equal(table.objectPositions, chairs.Select(c => c.transform.parent.gameObject));
        Assert.All(chairs, c => Assert.Equal("102", c.elemento.id));
        // The pending locations are cleared once the chairs are placed.
        Assert.Null(main.locations);
    }

    [Fact]
    public void AQuoteIsStoredWithMaterialsSizesAndProjectThenPhotographedAndOpened()
    {
        Table();
        // Oak on the table, then a tent from the btn_5 menu sized through setTentSize and its
        // module choice, a generated project id, and the quote sent.
        Do("click btnMaterials", "click 1", "call UIController MainController.loadMenu 0", "click btn_5",
            "call UIController MainController.setTentSize", "click Marquee 3 module",
            "call UIController MainController.setProjectId true", "call UIController MainController.sendQuote");
        JArray quote = Quote("1");
        // Single fails if the table appears on more than one line; its line carries quantity 1 and
        // the Oak top.
        JToken table = quote.Single(l => (string)l["id"] == "101");
        Assert.Equal(1, (int)table["cant"]);
        Assert.Equal("Oak", (string)table["appliedMaterials"]["Top"]["nombre"]);
        // The tent line's info is the translated Dimensionado label followed by the same 9' 10"
        // figure for each of its three sides.
        string size = "9' 10\"";
        Assert.Equal(main.lang.translate("Dimensionado") + ": ( " + size + " x " + size + " x " + size + " )",
            (string)quote.Single(l => (string)l["id"] == "402")["info"]);
        // The project id sent with the proposal is the one setProjectId generated.
        Assert.Equal(main.getProjectId(), Server.ProposalProjects["1"]);
        // The uploaded image starts with 0x89, the first byte of the PNG signature, and the same
        // screenshot is kept locally as proposal_1.png.
        Assert.Equal(0x89, Server.ProposalImages["1"][0]);
        Assert.True(File.Exists(Path.Combine(DataPath, "proposal_1.png")));
        // The proposal page is opened on the server's address; OpenURL writes to the console,
        // which the base class captures in Output.
        Assert.Contains("OpenURL: " + Server.BaseUrl + "/api/proposal/1", Output);
        Assert.False(Named("loaderPanel").activeSelf);
    }

    [Fact]
    public void TheScenesModesAndTools()
    {
        ModelController table = Table();
        // In 2D the model is outlined, its top renderer off and only the disable button shown;
        // switching back reverses each of these.
        Do("call UIController MainController.switch3dMode false");
        Assert.True(table.isOutlined);
        Assert.False(Part(table, "top").enabled);
        Assert.True(Named("disable3dbtn").activeSelf);
        Assert.False(Named("enable3dbtn").activeSelf);
        Do("call UIController MainController.switch3dMode true");
        Assert.False(table.isOutlined);
        Assert.True(Part(table, "top").enabled);
        Assert.True(Named("enable3dbtn").activeSelf);

        // Each setter shows or hides one toolbar button; the options button is named bntOptions as
        // it stands.
        Do("call UIController MainController.setEnableBtnOptions true", "call UIController MainController.setEnableBtnMaterials false",
            "call UIController MainController.setEnableBtnText false");
        Assert.True(Named("bntOptions").activeSelf);
        Assert.False(Named("btnMaterials").activeSelf);
        Assert.False(Named("btnText").activeSelf);

        table.elemento.isLocked = true;
        Do("call UIController MainController.unlockAll");
        Assert.False(table.elemento.isLocked);

        // A new project id is 0 followed by 14 digits; setProjectId false keeps the existing id.
        Do("call UIController MainController.setProjectId true");
        string id = main.getProjectId();
        Assert.Matches("^0[0-9]{14}$", id);
        Do("call UIController MainController.setProjectId false");
        Assert.Equal(id, main.getProjectId());

        // Scrolling moves the top camera off its size of 9; clearAllModels removes every model,
        // leaving only shadow under Models, and restores size 9.
        Do("scroll 1");
        Assert.NotEqual(9, Named("top").GetComponent<Camera>().orthographicSize);
        Do("call UIController MainController.clearAllModels");
        Assert.Equal(new[] { "shadow" }, Named("Models").transform.Cast<Transform>().Select(t => t.name));
        Assert.Equal(9, Named("top").GetComponent<Camera>().orthographicSize);

        // Console input is emptied so any path prompt reads nothing; with an image already marked
        // as picked, the photo simulation must not print a file dialog.
        System.Console.SetIn(new StringReader(""));
        Do("call UIController MainController.setImagePicked true", "call UIController MainController.simulationOverPhoto");
        Assert.DoesNotContain("File dialog", Output);
        Do("call UIController MainController.salir");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ASecondClickOnAMaterialReplacesItsEntry()
    {
        ModelController table = Table();
        // Clicking the same material twice leaves a single entry, and a different material for the
        // same application replaces it rather than adding one.
        Do("click btnMaterials", "click 1", "click 1");
        Assert.Single(table.elemento.appliedmateriales);
        Do("click 2");
        Assert.Equal("Walnut", table.elemento.appliedmateriales.Values.Single().nombre);
        main.setProductDescription(table);
        // Each description entry is APPLICATION:name followed by a space and a newline.
        Assert.Equal("TOP:Walnut \n", main.productDescText.text);
    }

    [Fact]
    public void TheQuoteGroupsEqualModelsAndKeepsDifferentlyDressedOnesApart()
    {
        ModelController table = Table();
        main.openModelOptions(table);
        // Locating 102 places undressed chairs at the table's positions; one more 102 from
        // category 3 then gets material 3, Red fabric on Seat.
        Do("click buttonLocate", "click 102");
        Load("3", "102");
        Do("click btnMaterials", "click 3", "call UIController MainController.sendQuote");
        // Two lines for id 102: the undressed chairs together with cant 2 and the dressed one
        // alone with cant 1, so lines are grouped by id and applied materials together.
        var chairs = Quote("1").Where(l => (string)l["id"] == "102").ToList();
        Assert.Equal(2, chairs.Count);
        Assert.Equal(2, (int)chairs.Single(l => !l["appliedMaterials"].HasValues)["cant"]);
        JToken dressed = chairs.Single(l => l["appliedMaterials"].HasValues);
        Assert.Equal(1, (int)dressed["cant"]);
        Assert.Equal("Red fabric", (string)dressed["appliedMaterials"]["Seat"]["nombre"]);
    }

    [Fact]
    public void AnUnreachableServerShowsTheNotificationForATextureAndAQuoteAndHidesTheLoaderForMaterials()
    {
        ModelController table = Table();
        Do("click btnMaterials");
        // Disposing the server after the panel is open makes the texture download for material 2
        // fail.
        Server.Dispose();
        Do("click 2");
        Assert.Contains("notificationMessage: No fue posible descargar la textura", Screen());
        Assert.False(Named("loaderPanel").activeSelf);
        Do("call UIController MainController.sendQuote");
        // The quote failure shows its own message, and the loader ends hidden after each failure.
        Assert.Contains("notificationMessage:  2 No se pudo generar la cotización", Screen());
        Assert.False(Named("loaderPanel").activeSelf);
        // With materiales emptied the panel must fetch again, which now fails; the loader still
        // ends hidden.
        table.elemento.materiales = null;
        Do("click btnMaterials");
        Assert.False(Named("loaderPanel").activeSelf);
    }
}
