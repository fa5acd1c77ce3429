// Walls, tents and the photo simulation, behind the licence check.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the scene through text commands given to Do and through direct MainController calls, then
/// checks the resulting objects, on-screen text and element records. The wall tests set up room
/// walls, open the wall material panel and step the wall builder between anchors on a pergola that
/// PergolaWithWallBuilder places. The tent tests build a marquee from module and end parts and
/// check where each part joins the one before it. The photo test queues a file-dialog answer with
/// Answer before each step that opens the dialog.
/// </summary>
public class WallTentPhotoTests : SceneTest
{
    /// <summary>
    /// Only the tests that assign this from BehindLicence can use it, and PergolaWithWallBuilder
    /// needs it to be set first.
    /// </summary>
    MainController main;

    // The file dialog stand-in reads its path from the next input line.
    static void Answer(string line) { Console.SetIn(new StringReader(line + "\n")); }

    /// <summary>
    /// Returns the main texture of the named object's renderer material, and the tests identify a
    /// loaded image by its width.
    /// </summary>
    static Texture Texture(string name) { return Named(name).GetComponent<Renderer>().material.mainTexture; }

    // The pergola (config walls: "Pergola walls") from the catalogue, its options opened, then the walls button.
    void PergolaWithWallBuilder()
    {
        Category("2");
        Do("click 103");
        // The click above must already have placed object 103, because its options are opened here
        // through its ModelController.
        main.openModelOptions(Named("103").GetComponent<ModelController>());
        Do("click buttonWalls");
    }

    [Fact]
    public void WallsAreDressedTheirMaterialsOfferedAndTheBuilderPlacesAWallAtAnAnchor()
    {
        main = BehindLicence();
        PlayerPrefs.SetFloat("wallheight", 3);
        Do("call UIController MainController.configWalls 755");
        GameObject walls = Named("walls");
        Assert.Equal("Room walls", walls.GetComponent<ModelController>().elemento.nombre);
        // With a saved wall height of 3 the expected scale is 0.75, while with no saved height the
        // last test expects 1.
        Assert.Equal(0.75f, walls.transform.localScale.y, 3);
        Assert.Equal(128, Texture("wall3").width);
        // The expected URL is built by putting Server.BaseUrl in place of the {server}
        // placeholder.
        Assert.Contains("{server}/assets/plaster.png".Replace("{server}", Server.BaseUrl), walls.GetComponent<ModelController>().elemento.appliedmaterialsjson);

        Do("call UIController MainController.materialPanelSetEnabled true", "call UIController MainController.loadWallMaterials");
        Assert.True(Named("menuMaterialPanel").activeSelf);
        Assert.Contains("application: WALLS", Screen());
        Assert.Contains("BRICK", Screen());

        PergolaWithWallBuilder();
        Assert.True(Named("wallOptions").activeSelf);
        Assert.Contains("Text: WALL 20", Screen());
        // Stepping forward by one from the starting anchor 20 should show anchor 10, and the next
        // line checks that the old label was replaced.
        Do("call wallOptions wallBuilder.searchNextPosition 1");
        Assert.Contains("Text: WALL 10", Screen());
        Assert.DoesNotContain("WALL 20", Screen());
        Do("click Wall 10");
        Transform anchor = Named("10").transform;
        Assert.Equal(1, anchor.childCount);
        // The new wall must sit at the anchor's position to within three decimal places.
        Assert.Equal(0, Vector3.Distance(anchor.position, anchor.GetChild(0).position), 3);
        Assert.Equal("Wall 10", anchor.GetChild(0).GetComponent<ModelController>().elemento.nombre);

        Do("call wallOptions wallBuilder.exitWallBuilder");
        Assert.False(Named("wallOptions").activeSelf);
        // Leaving the builder also empties main.locations.
        Assert.Empty(main.locations);
    }

    [Fact]
    public void ATentIsBuiltOfItsPartsEachAtThePreviousPartsEndAndTheLastCanBeRemoved()
    {
        BehindLicence();
        Do("call UIController MainController.loadMenu 0", "click btn_5");
        Assert.True(Named("sizePanel").activeSelf);
        Do("call UIController MainController.setTentSize");
        GameObject tent = Named("Marquee");
        Assert.Same(Named("Models").transform, tent.transform.parent);
        Assert.Equal("401", tent.GetComponent<ModelController>().elemento.id);
        string screen = Screen();
        Assert.Contains("Text: MARQUEE 3 MODULE", screen);
        Assert.Contains("Text: MARQUEE 3 END", screen);
        Assert.DoesNotContain("MARQUEE 6", screen);

        Do("click Marquee 3 module", "click Marquee 3 module");
        Assert.Equal(2, tent.transform.childCount);
        Transform first = tent.transform.GetChild(0), second = tent.transform.GetChild(1);
        // Last picks the final "fin" in the first module's hierarchy, and the second module must
        // start exactly there.
        Assert.Equal(0, Vector3.Distance(first.GetComponentsInChildren<Transform>().Last(t => t.name == "fin").position, second.position), 3);
        // Consecutive modules are expected to be 3 units apart.
        Assert.Equal(3, Vector3.Distance(first.position, second.position), 3);

        Do("call UIController MainController.deleteLastModelControllerInGroup");
        Assert.Equal(1, tent.transform.childCount);
        // Deleting the last part removes the part added most recently and keeps the first one.
        Assert.Same(first, tent.transform.GetChild(0));
    }

    [Fact]
    public void APhotoSimulationShowsAnImageOfItsOwnAndABackgroundProductShowsAndRecordsItsImage()
    {
        BehindLicence();
        string image = Path.Combine(DataPath, "garden.png");
        // A 3-pixel-wide PNG stands apart from the 128-pixel wall textures, so a width of 3 shows
        // this file was loaded.
        File.WriteAllBytes(image, new Texture2D(3, 2).EncodeToPNG());

        // The background product: a cancelled dialog changes nothing, a chosen image is shown and recorded.
        Do("call UIController MainController.loadMenu 0", "click btn_4");
        Answer("");
        Do("click 203");
        ModelController cancelled = Named("203").GetComponent<ModelController>();
        Assert.Null(cancelled.GetComponent<Renderer>().material.mainTexture);
        Assert.Empty(cancelled.elemento.appliedmateriales);
        // Renaming the first instance lets Named("203") find the second one below.
        cancelled.name = "cancelled";
        Do("call UIController MainController.loadMenu 0", "click btn_4");
        Answer(image);
        Do("click 203");
        ModelController shown = Named("203").GetComponent<ModelController>();
        Assert.Equal(3, Texture("203").width);
        Assert.Equal(image, shown.elemento.appliedmateriales["BACKGROUND_IMAGE"].image_url);
        Assert.Contains("garden.png", shown.elemento.appliedmaterialsjson);

        Answer(image);
        Do("call UIController MainController.simulationOverPhoto");
        // The object name "backgroud" is used exactly as the scene has it.
        Assert.Equal(3, Texture("backgroud").width);
        Assert.True(Named("backgroud").activeInHierarchy);
        Assert.False(Named("grid").activeSelf);
        Assert.True(Named("photo").activeSelf);
        Assert.True(Named("notificationCameraHelp").activeSelf);
        // Asked once only: a second start reads no line.
        Answer("");
        Do("call UIController MainController.simulationOverPhoto");
        // Three dialogs are expected, two from the background product clicks and one from the
        // first simulation start.
        Assert.Equal(3, Output.Split("File dialog").Length - 1);
    }

    [Fact]
    public void WallsWithAnEmptyIdAreTheBasicWallsAndKeepTheirHeightWithoutASavedOne()
    {
        main = BehindLicence();
        main.configWalls("");
        // One frame is stepped before the walls are inspected.
        Do("frames 1");
        Assert.Equal("755", Named("walls").GetComponent<ModelController>().elemento.id);
        Assert.Equal(1f, Named("walls").transform.localScale.y);
        Assert.Equal(128, Texture("wall1").width);
    }

    [Fact]
    public void TheWallBuilderWrapsFromTheFirstAnchorToTheLastAndBack()
    {
        main = BehindLicence();
        PergolaWithWallBuilder();
        GameObject arrow = main.wallOptions.arrow;
        // Stepping back from the starting anchor 20 wraps to anchor 8, and both the arrow and
        // locations[0] follow the current anchor.
        Do("call wallOptions wallBuilder.searchNextPosition -1");
        Assert.Contains("Text: WALL 8", Screen());
        Assert.Equal(0, Vector3.Distance(Named("8").transform.position, arrow.transform.position), 3);
        Assert.Same(Named("8"), main.locations[0]);
        // Stepping forward from 8 wraps back to 20.
        Do("call wallOptions wallBuilder.searchNextPosition 1");
        Assert.Contains("Text: WALL 20", Screen());
        Assert.Same(Named("20"), main.locations[0]);
    }

    [Fact]
    public void AnEndPartFirstIsTurnedAndAnEndPartAfterOthersClosesTheTent()
    {
        main = BehindLicence();
        Do("call UIController MainController.loadMenu 0", "click btn_5", "call UIController MainController.setTentSize");
        Do("click Marquee 3 end");
        GameObject tent = Named("Marquee");
        // An end part placed first is expected to be turned 180 degrees about Y, to within one
        // degree.
        Assert.Equal(180, tent.transform.GetChild(0).eulerAngles.y, 1);
        Assert.NotNull(main.tentGroup);
        Do("click Marquee 3 module", "click Marquee 3 end");
        Transform module = tent.transform.GetChild(1), end = tent.transform.GetChild(2);
        Assert.Equal(0, Vector3.Distance(module.GetComponentsInChildren<Transform>().Last(t => t.name == "fin").position, end.position), 3);
        // Adding an end after a module closes the tent: tentGroup is cleared and the tents panel
        // is hidden.
        Assert.Null(main.tentGroup);
        Assert.False(Named("tentsPanel").activeSelf);
    }
}
