/*
 * Drives the camera rig, floor sizing, cloning, AR placement and small view helpers through the
 * scene host. Most tests call CameraController and other components by name, then check
 * transforms, active flags and screen text. Start or BehindLicence builds the scene first, and
 * PlayerPrefs lang is set to English before Start wherever translated text is compared. Positions
 * are compared with Near, which allows a distance tolerance, and angles through xUnit's
 * decimal-place precision, so Equal(0, angle, 1) needs an angle that rounds to 0.0.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;
using Xunit;

public class ViewTests : SceneTest
{
    /// <summary>
    /// Host command prefix for CameraController methods on UIController; the method name and its
    /// arguments are appended.
    /// </summary>
    const string UI = "call UIController CameraController.";
    static CameraController Cams => Named("UIController").GetComponent<CameraController>();
    static Transform T(string name) => Named(name).transform;
    /// <summary>
    /// Passes when the points are closer than within, 0.01 by default, and prints both on failure.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float within = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) < within, expected + " != " + actual);

    [Fact]
    public void TheMeasuringToolsLabelFacesTheCameraOfEveryView()
    {
        BehindLicence();
        // The btn_4 menu item 201 is the measuring tool whose label follows the camera.
        Do("call UIController MainController.loadMenu 0", "click btn_4", "click 201");
        Transform label = Named("201").GetComponentInChildren<FollowCameraUI>().transform;
        foreach (string view in new[] { "cam3d", "photo", "live", "catalogue", "top" })
        {
            // Two frames let the label turn toward the newly active camera before the angle is
            // read.
            Do(UI + "switchCameraState " + view, "frames 2");
            Assert.Equal(0, Quaternion.Angle(Cams.currentCamera.transform.rotation, label.rotation), 1);
        }
        Assert.DoesNotContain("Exception", Output);
    }

    [Fact]
    public void EachCameraSwitchLeavesExactlyOneCameraActiveAndTheARSessionRunsOnlyLive()
    {
        Start();
        string[] cams = { "top", "Cam3d", "photo", "live", "catalogue" };
        var ar = Named("live").GetComponent<ARSession>();
        // Each entry pairs a command with the one camera expected active after it; the argument
        // cam3d shows the object named Cam3d.
        foreach (var (line, shown) in new[] {
            ("switchCameraState catalogue", "catalogue"), ("switchCameraState photo", "photo"),
            ("switchCameraState cam3d", "Cam3d"), ("switchCameraState live", "live"), ("switchCameraState top", "top"),
            ("switchCamera", "Cam3d"), ("switchCamera", "top"), ("switchPhotoCamera True", "photo"), ("switchPhotoCamera False", "top"),
            ("switchCamera3dEnabled True", "Cam3d"), ("switchCamera3dEnabled False", "top"),
            ("switchCameraLiveEnabled True", "live"), ("switchCameraLiveEnabled False", "top") })
        {
            Do(UI + line);
            Assert.Equal(new[] { shown }, cams.Where(c => Named(c).activeSelf));
            Assert.Same(Named(shown).GetComponent<Camera>(), Cams.currentCamera);
            // The AR session is checked only on the live toggles: on for live, off when returning
            // to top.
            if (line.StartsWith("switchCameraLive")) Assert.Equal(shown == "live", ar.enabled);
        }
        // An unknown state leaves every camera inactive.
        Do(UI + "switchCameraState other");
        Assert.DoesNotContain(cams, c => Named(c).activeSelf);
    }

    [Fact]
    public void TopCameraPansAndZooms3dCameraOrbitsPansAndZoomsClampedAndResetPutsThemBack()
    {
        Start();
        Camera top = Named("top").GetComponent<Camera>();
        Do("scroll 0.1");
        // Scrolling 0.1 takes the top camera from 9 to 8.
        Assert.Equal(8, top.orthographicSize, 3);
        Vector3 under = top.ScreenToWorldPoint(new Vector3(640, 360, 0));
        // Panning with button 1 keeps the same world point under the pointer, so the start point
        // under the centre matches the end point under the pointer in x and z.
        Do("mouse down 640 360 1", "mouse move 740 300 1", "mouse up 740 300 1");
        Vector3 now = top.ScreenToWorldPoint(new Vector3(740, 300, 0));
        Near(new Vector3(under.x, 0, under.z), new Vector3(now.x, 0, now.z));
        // Scrolling out hard stops at size 30, and with controls disabled a further scroll leaves
        // it there.
        Do("scroll -50");
        Assert.Equal(30, top.orthographicSize, 3);
        Do(UI + "controlSetEnable False", "scroll 0.5");
        Assert.Equal(30, top.orthographicSize, 3);
        Assert.False(Named("top").GetComponent<RuntimeGizmos.TransformGizmo>().isEnabled);
        // Pan and zoom come back on while the gizmo stays off, as the second argument asks.
        Cams.controlSetEnabledWithGizmo(true, false);
        Assert.True(top.GetComponent<PanZoom>().panZoomEnabled);
        Assert.False(Named("top").GetComponent<RuntimeGizmos.TransformGizmo>().isEnabled);

        Do(UI + "switchCamera3dEnabled True");
        Transform cam = T("Cam3d"), target = T("cam3dTarget");
        Quaternion before = cam.rotation;
        float gap = Vector3.Distance(cam.position, target.position);
        // A left drag over 60 frames orbits the 3D camera by more than 3 degrees while keeping its
        // distance to the target.
        Do("mouse down 640 360", "mouse move 1000 360", "frames 60", "mouse up 1000 360");
        Assert.True(Quaternion.Angle(before, cam.rotation) > 3);
        Assert.Equal(gap, Vector3.Distance(cam.position, target.position), 1);
        Vector3 orbited = cam.position;
        Do("mouse down 640 360 1", "mouse move 740 360 1", "mouse up 740 360 1");
        // A 100 px pan with button 1 shifts the camera 0.3 m against its right axis.
        Near(orbited - cam.right * 0.3f, cam.position, 0.05f);
        // Two scroll-outs with 300 frames to settle bring the camera to 20 m from the target,
        // shifted by the same pan.
        Do("scroll -1", "scroll -1", "frames 300");
        Assert.Equal(20, Vector3.Distance(cam.position, target.position - cam.right * 0.3f), 1);

        // The reset puts top at (0, 10, 0) with size 9 and Cam3d at (0, 5, -10), pitched 25
        // degrees.
        Do(UI + "switchCamera3dEnabled False", UI + "resetCamerasPosition");
        Near(new Vector3(0, 10, 0), T("top").position);
        Assert.Equal(9, top.orthographicSize);
        Near(new Vector3(0, 5, -10), cam.position);
        Assert.Equal(0, Quaternion.Angle(Quaternion.Euler(25, 0, 0), cam.rotation), 1);
    }

    [Fact]
    public void CatalogueCameraTurnsToAnglesAndTakesTheDistance()
    {
        Start();
        Do(UI + "switchCameraState catalogue", UI + "setCameraDistance 0.5");
        var c = Named("catalogue").GetComponent<Camera3DController>();
        // For setCameraDistance 0.5 the minimum becomes 0.5 and the distance 1.5.
        Assert.Equal(1.5f, c.distance);
        Assert.Equal(0.5f, c.minDistance);
        // Angles are in radians: two quarter turns give a pitch of 45 and a yaw of 90 degrees
        // after one frame.
        Cams.postionCatalogueCamera(Mathf.PI / 2, Mathf.PI / 2, 3);
        Do("frames 1");
        Assert.Equal(0, Quaternion.Angle(Quaternion.Euler(45, 90, 0), T("catalogue").rotation), 1);
    }

    [Fact]
    public void ScreenshotIsSavedAndUploadedOnlyWhenAsked()
    {
        StartWithServer();
        Cams.takeCameraScreenshot(7, false, false);
        Do("frames 5");
        var shot = new Texture2D(2, 2);
        shot.LoadImage(File.ReadAllBytes(Path.Combine(DataPath, "proposal_7.png")));
        // The saved shot has the screen's 1280 by 720 size, and nothing is uploaded when the
        // upload flag is false.
        Assert.Equal((1280, 720), (shot.width, shot.height));
        Assert.Empty(Server.ProposalImages);
        Cams.takeCameraScreenshot(8, true, false);
        Do("frames 5");
        // With upload on, the server receives exactly the bytes saved for proposal 8.
        Assert.Equal(File.ReadAllBytes(Path.Combine(DataPath, "proposal_8.png")), Server.ProposalImages["8"]);
    }

    [Fact]
    public void NavigateToPointBringsThe3dCameraToLookAtTheObjectAndZoomViewFollowsThePointer()
    {
        PlayerPrefs.SetString("lang", "English");
        Start();
        var post = new GameObject("post");
        post.transform.position = new Vector3(4, 0, 3);
        Do(UI + "switchCamera3dEnabled True", "call Cam3d NavigateToPoint.enableNavigation True");
        Named("Cam3d").GetComponent<NavigateToPoint>().lookAtObject = post;
        // After 400 frames the camera stands about (0, 6, -15) from the post at (4, 0, 3), within
        // 1 m, and looks at it within 1.5 degrees.
        Do("frames 400");
        Transform cam = T("Cam3d");
        Near(new Vector3(4, 6, -12), cam.position, 1);
        Assert.True(Vector3.Angle(cam.forward, post.transform.position - cam.position) < 1.5f);

        Do(UI + "switchCamera3dEnabled False");
        var zoom = Named("zoomCamera").GetComponent<ZoomCameraController>();
        zoom.zooming = true;
        // The zoom camera moves over the pressed point, and setText with Metros shows Metres when
        // the language is English.
        Do("mouse down 200 300", "call zoomCamera ZoomCameraController.setText Metros");
        Vector3 pointer = Camera.main.ScreenToWorldPoint(new Vector3(200, 300, 0));
        Near(new Vector3(pointer.x, 0, pointer.z), T("zoomCamera").position); // kept at its depth below the top camera
        Assert.True(Named("zoompanel").activeSelf);
        Assert.Contains("Text: Metres", Screen());
        Do("call zoomCamera ZoomCameraController.disableZoom");
        // disableZoom hides both the zoom panel and its text panel.
        Assert.False(Named("zoompanel").activeSelf || Named("panelText").activeSelf);
    }

    [Fact]
    public void FloorSizedInMetresScalesFloorMovesAndFitsCamerasAndClosesThePanel()
    {
        PlayerPrefs.SetString("lang", "English");
        Start();
        Assert.Equal(new[] { "Metres", "Feet - Inches" }, Named("kind").GetComponent<Dropdown>().options.Select(o => o.text));
        Vector3 cam3d = T("Cam3d").position, photo = T("photo").position;
        // The width 3,5 is read with a comma as 3.5, and generalUI is hidden before the update so
        // the check afterwards shows the update turned it back on.
        Do("click resizeButton", "type width 3,5", "type depth 4");
        Named("generalUI").SetActive(false);
        Do("call boundaries BoudariesController.updateBoundaries");
        Near(new Vector3(3.5f, 1, 4), T("boundaries").localScale);
        // Cam3d moves forward by the width, 3.5, and photo by 1.5 times it, 5.25, while top stays
        // at (0, 10, 0) with size 2.
        Near(cam3d + T("Cam3d").forward * 3.5f, T("Cam3d").position);
        Near(photo + T("photo").forward * 5.25f, T("photo").position);
        Assert.Equal(2, Named("top").GetComponent<Camera>().orthographicSize, 3);
        Near(new Vector3(0, 10, 0), T("top").position);
        Assert.False(Named("boundariesPanel").activeSelf);
        Assert.True(Named("generalUI").activeSelf);
    }

    [Fact]
    public void FloorInFeetAndInchesReadsAsMetres()
    {
        Start();
        // Choosing the second unit hides the metre fields.
        Do("click resizeButton", "call kind Dropdown.set_value 1");
        Assert.False(Named("width").activeSelf);
        Do("type widthFeet 10", "type widthInch 6", "type depthFeet 12", "call boundaries BoudariesController.updateBoundaries");
        // 10 ft 6 in is 126 in, 3.2004 m, and 12 ft is 144 in, 3.6576 m, at 0.0254 m per inch.
        Near(new Vector3(3.2f, 1, 3.657f), T("boundaries").localScale);
    }

    [Fact]
    public void InvalidSizeShowsTheTranslatedErrorAndLeavesTheFloorAsItWas()
    {
        PlayerPrefs.SetString("lang", "English");
        Start();
        Vector3 cam3d = T("Cam3d").position;
        Do("click resizeButton");
        // Zero, a negative value and text each show the error and leave the floor scale and Cam3d
        // as they were.
        foreach (var (w, d) in new[] { ("0", "4"), ("3", "-2"), ("tres", "4") })
        {
            Do("type width " + w, "type depth " + d, "call boundaries BoudariesController.updateBoundaries");
            Assert.Equal(Vector3.one, T("boundaries").localScale);
            Assert.Equal(cam3d, T("Cam3d").position);
            Assert.Contains("error: Invalid dimensions, try again", Screen());
        }
    }

    [Fact]
    public void RowsLayCopiesTwoMetresApartReplacingTheEarlierOnesAndNegativeRowsGoTheOtherWayAndColumnsAlongZ()
    {
        Start();
        // Lists the x of every copy, leaving out the main model, in ascending order.
        float[] Copies() => T("cloneGroup").Cast<Transform>().Where(t => t.gameObject != Named("cloneGroup").GetComponent<CloneGroupController>().mainModel)
            .Select(t => t.position.x).OrderBy(x => x).ToArray();
        Do("call cloneGroup CloneGroupController.addRows 2", "call cloneGroup CloneGroupController.addRows 1");
        // After rows 2 and 1 the copies stand at x 2, 4 and 6, 2 m apart.
        Assert.Equal(new[] { 2f, 4f, 6f }, Copies());
        Do("call cloneGroup CloneGroupController.addRows -5");
        // A negative call leaves only copies at -4 and -2, so the earlier ones are gone.
        Assert.Equal(new[] { -4f, -2f }, Copies());
        Do("call cloneGroup CloneGroupController.addCols 1");
        Assert.Equal(new[] { -4f, -2f, 0f }, Copies());
        // The column copy sits 2 m along z from the main model, so its x of 0 joins the row
        // copies.
        Assert.Contains(T("cloneGroup").Cast<Transform>(), t => t.position == T("cloneGroup").GetComponent<CloneGroupController>().mainModel.transform.position + new Vector3(0, 0, 2));
    }

    [Fact]
    public void LiveLocatorFollowsTheARFloorAndLockPlacesTheModelsThere()
    {
        Start();
        Do(UI + "switchCameraLiveEnabled True", "call live ArLocator.setLocator True");
        Assert.False(Named("Models").activeSelf);
        Transform locator = T("floorLocator"), models = T("Models");
        Camera live = Named("live").GetComponent<Camera>();
        Ray ray = live.ScreenPointToRay(new Vector3(640, 144));
        // The locator lies where the ray through (640, 144) meets y 0: the origin moved back along
        // the direction by origin.y / direction.y.
        Near(ray.origin - ray.direction * (ray.origin.y / ray.direction.y), locator.position);
        Assert.Equal(Vector3.one, locator.localScale);
        Assert.False(Named("poseMessage").activeSelf);
        Do("call live ArLocator.lockModels");
        Assert.True(Named("Models").activeSelf && Named("shadow").activeSelf);
        Near(locator.position, models.position);
        // Locking places Models at the locator, turned 180 degrees about y; resetModels returns it
        // to the origin.
        Assert.Equal(0, Quaternion.Angle(locator.rotation * Quaternion.Euler(0, 180, 0), models.rotation), 1);
        Do("call live ArLocator.resetModels");
        Assert.Equal(Vector3.zero, models.position);

        var arrow = new GameObject("arrowHome").transform;
        arrow.SetParent(models);
        arrow.localPosition = new Vector3(1, 0, 0);
        // The arrowlocator preference names a child of Models that is put on the locator, so
        // Models sits one arrow-right from it.
        PlayerPrefs.SetString("arrowlocator", "arrowHome");
        Do("call live ArLocator.setLocator True", "call live ArLocator.lockModels");
        Near(locator.position, arrow.position);
        Near(locator.position - arrow.rotation * Vector3.right, models.position);

        // Pitched upward, the camera's ray finds no floor, so the pose message shows and the
        // locator shrinks to zero.
        T("live").eulerAngles = new Vector3(-30, 0, 0);
        Do("call live ArLocator.setLocator True");
        Assert.True(Named("poseMessage").activeSelf);
        Assert.Equal(Vector3.zero, locator.localScale);
    }

    [Fact]
    public void ViewHelpersFollowTheScreenTheMeasureAndTheKeys()
    {
        Start();
        var panel = Named("menuMaterialPanel");
        panel.SetActive(true);
        GameObject item = Named("menuMaterialButton");
        for (int i = 0; i < 5; i++) Object.Instantiate(item, item.transform.parent);
        // In portrait the UI is 370 wide, the material panel 420 high and the grid uses fixed
        // columns; landscape gives 900 and 230.
        Do("size 720 1280");
        Assert.Equal(370, Named("generalUI").GetComponent<RectTransform>().sizeDelta.x);
        Assert.Equal(420, panel.GetComponent<RectTransform>().sizeDelta.y);
        Assert.Equal(GridLayoutGroup.Constraint.FixedColumnCount, Named("materialContent").GetComponent<GridLayoutGroup>().constraint);
        Do("size 1280 720");
        Assert.Equal(900, Named("generalUI").GetComponent<RectTransform>().sizeDelta.x);
        Assert.Equal(230, panel.GetComponent<RectTransform>().sizeDelta.y);

        var measure = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Anchor/measure"));
        T("markerB").position = new Vector3(2.345f, 0, 0);
        T("markerA").position = Vector3.zero;
        var hidden = new GameObject("pcOnly");
        hidden.AddComponent<DisableForPC>();
        Do("frames 1");
        // The 2.345 m distance shows as 2.3, with the label frame at the midpoint 1.1725 raised
        // 0.2 and the line ending on markerB.
        Assert.Equal("2.3", T("label").GetComponent<Text>().text);
        Near(new Vector3(1.1725f, 0.2f, 0), T("labelFrame").position);
        Assert.Equal(new Vector3(2.345f, 0, 0), T("line").GetComponent<LineRenderer>().GetPosition(1));
        Assert.False(hidden.activeSelf);
        Object.Destroy(Named("markerA"));
        Do("frames 2");
        // Destroying markerA removes the measure too; a destroyed Unity object compares as false.
        Assert.False(measure);

        // Escape asks for confirmation before exit, and clicking the measure's label frame logs
        // which measure and node it belongs to.
        Do("key Escape");
        Assert.Contains("exitNotificationMessage: Deseas salir?", Screen());
        Do("click labelFrame");
        Assert.Contains("Clicked on measure  of node Node1", Output);
    }
}
