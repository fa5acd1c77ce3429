/*
 * Tests the catalogue against the local CompanyServer through scripted UI commands. Each test
 * first gets past the licence with BehindLicence, then acts with Do, Category or direct controller
 * calls. It then checks the Screen text, named objects, cached files in DataPath and the requests
 * the server recorded. The cases cover menu navigation and the sizes panel, a GLB product and a
 * scene-bundle product placed under Models, the label tool, and an unreachable server. They also
 * cover search filtering, stopping a listing, and reuse or refetch of a cached model.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CatalogueTests : SceneTest
{
    [Fact]
    public void MenuOpensSubmenuGoesBackAndOpensSizes()
    {
        BehindLicence();
        Do("call UIController MainController.loadMenu 0", "click btn_1");
        string sub = Screen();
        Assert.Contains("Text: OUTDOOR", sub);
        Assert.Contains("Text: CHAIRS", sub);
        // The submenu lists only the opened category's entries, so a sibling entry such as TOOLS
        // must be absent.
        Assert.DoesNotContain("TOOLS", sub);
        Do("call UIController MainController.volverMenu");
        string root = Screen();
        Assert.Contains("Text: CATALOGUE", root);
        Assert.DoesNotContain("OUTDOOR", root);
        // After going back, the dynamic buttons are exactly the root menu's three, in this order,
        // with none left over from the submenu.
        Assert.Equal(new[] { "btn_1", "btn_4", "btn_5" }, GameObject.FindGameObjectsWithTag("btn_dynamic").Select(b => b.name));
        Do("click btn_5");
        Assert.True(Named("sizePanel").activeSelf);
        Assert.Equal(new[] { "3", "6" }, Named("widthSelect").GetComponent<Dropdown>().options.Select(o => o.text));
        // Single fails if the height list has more than one option.
        Assert.Equal("3", Named("heightSelect").GetComponent<Dropdown>().options.Single().text);
    }

    /// <summary>
    /// Shared by the fresh-download test and the cache test, so both paths must build the same
    /// table. It has eight mesh parts in hierarchy order, each with 36 triangle indices (twelve
    /// triangles). The first renderer's material comes from "top". The model has two configs and
    /// two object positions, and the gizmo on "top" targets the table root.
    /// </summary>
    void AssertTableUnderModels()
    {
        GameObject table = Named("101");
        Assert.Same(Named("Models").transform, table.transform.parent);
        Assert.Equal(new[] { "top", "leg1", "leg2", "leg3", "leg4", "bench", "bench", "parasol" },
            table.GetComponentsInChildren<MeshFilter>().Select(f => f.name));
        Assert.All(table.GetComponentsInChildren<MeshFilter>(), f => Assert.Equal(36, f.sharedMesh.triangles.Length));
        Assert.StartsWith("top", table.GetComponentsInChildren<MeshRenderer>()[0].sharedMaterial.name);
        ModelController model = table.GetComponent<ModelController>();
        Assert.Equal("Garden table", model.elemento.nombre);
        Assert.Equal(new[] { "bench", "parasol" }, model.configs.Keys);
        Assert.Equal(2, model.objectPositions.Count);
        Assert.Contains(table.transform, Named("top").GetComponent<RuntimeGizmos.TransformGizmo>().targets);
    }

    [Fact]
    public void GlbProductEndsUnderModelsWithMeshesAndCollider()
    {
        BehindLicence();
        Category("2");
        Do("click 101");
        AssertTableUnderModels();
        BoxCollider box = Named("101").GetComponent<BoxCollider>();
        Assert.True(box.isTrigger);
        // The centre height of 1.11 is about half of the 2.23 height, so the trigger box rests on
        // y = 0.
        Assert.Equal("(2.00, 2.23, 2.00) (0.00, 1.11, 0.00)", box.size + " " + box.center);
        // The download is cached in DataPath under the product id and the file name.
        Assert.True(File.Exists(Path.Combine(DataPath, "101_table.glb")));
        Assert.False(Named("loaderPanel").activeSelf);
    }

    [Fact]
    public void SceneProductEndsUnderModelsWithoutTheScenesCameraLightAndOtherRoot()
    {
        BehindLicence();
        var roots = Engine.RootObjects().ToList();
        Category("2");
        Do("click 104");
        GameObject gazebo = Named("104");
        Assert.Same(Named("Models").transform, gazebo.transform.parent);
        Assert.NotNull(gazebo.GetComponent<ModelController>());
        Assert.Equal(new[] { "roof", "post" }, gazebo.GetComponentsInChildren<MeshFilter>().Select(m => m.name));
        Assert.Empty(gazebo.GetComponentsInChildren<Camera>(true));
        Assert.Empty(gazebo.GetComponentsInChildren<Light>(true));
        Assert.Equal(roots, Engine.RootObjects());

        string bundle = Path.Combine(Path.GetDirectoryName(typeof(CompanyServer).Assembly.Location), "data", "assets", "gazebo_windows");
        // Renaming the file makes the server's File.Exists check fail, so the bundle request gets
        // a 404. The finally block restores the file even if a step throws.
        File.Move(bundle, bundle + ".off"); // the scene bundle fails, its assets load
        try { Do("call UIController MainController.clearAllModels"); Category("2"); Do("click 104"); }
        finally { File.Move(bundle + ".off", bundle); }
        Assert.False(Named("loaderPanel").activeSelf);
        Assert.DoesNotContain("NullReferenceException", Output);
    }

    [Fact]
    public void LabelToolIsPlacedAndItsTextChanged()
    {
        MainController main = BehindLicence();
        Do("call UIController MainController.loadMenu 0", "click btn_4");
        string list = Screen();
        string[] sorted = { "FLOOR PLAN IMAGE", "HOME ARROW", "LABEL", "MEASURE" };
        // Names are ordered by the index of their exact "Text: NAME" line, and missing names are
        // dropped. Equality holds only if all four are listed, in alphabetical order.
        Assert.Equal(sorted, sorted.OrderBy(n => list.IndexOf("Text: " + n + "\n")).Where(n => list.Contains(n)));
        Assert.True(File.Exists(Path.Combine(DataPath, "producto202_thumb_label.png")));
        Do("click 202");
        Assert.Same(Named("Models").transform, Named("202").transform.parent);
        main.setLabelController(Named("202"));
        // A newly placed label shows the placeholder "[Label]" until text is typed and set.
        Assert.Contains("labelText: [Label]", Screen());
        Do("type labelText Terrace", "call UIController MainController.setLabelText");
        Assert.Contains("label: Terrace", Screen());
    }

    [Fact]
    public void UnreachableServerHidesLoaderAndNotifies()
    {
        BehindLicence();
        Category("2");
        // The server is closed after the category is listed, so only the product request fails.
        // Nothing may then appear under Models.
        Server.Dispose();
        Do("click 101");
        Assert.False(Named("loaderPanel").activeSelf);
        Assert.Contains("notificationTitle: Error de Usuario", Screen());
        Assert.Null(Named("Models").transform.Find("101"));
    }

    [Fact]
    public void SearchFiltersFromTwoLettersAndStopEndsAListing()
    {
        MainController main = BehindLicence();
        Category("2");
        Do("call UIController MainController.searchMenufoto pe");
        Assert.Contains("Text: PERGOLA", Screen());
        Assert.DoesNotContain("GARDEN TABLE", Screen());
        // A single letter no longer filters, so the full list, including GARDEN TABLE, comes back.
        Do("call UIController MainController.searchMenufoto p");
        Assert.Contains("Text: GARDEN TABLE", Screen());
        Do("call UIController MainController.volverMenu");
        main.accionMenuDinamico(main.main_navigation_list.navegacion[2]);
        // The listing is stopped straight after it starts. Ten frames later none of its entries
        // may have appeared.
        main.stopLoadingCoroutineMenu();
        Do("frames 10");
        Assert.DoesNotContain("GARDEN CHAIR", Screen());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CachedGlbIsReusedAndABrokenOneFetchedAgain(bool broken)
    {
        BehindLicence();
        string glb = Path.Combine(Path.GetDirectoryName(typeof(CompanyServer).Assembly.Location), "data", "assets", "table.glb");
        // Either a valid copy of the model or three junk bytes is planted in the cache. Only the
        // junk case may fetch the file from the server again.
        File.WriteAllBytes(Path.Combine(DataPath, "101_table.glb"), broken ? new byte[] { 1, 2, 3 } : File.ReadAllBytes(glb));
        Category("2");
        Do("click 101");
        AssertTableUnderModels();
        Assert.Equal(broken, Server.Requests.Contains("GET /assets/table.glb"));
    }
}
