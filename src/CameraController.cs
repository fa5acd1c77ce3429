/*
 * Switches between five camera rigs (top, Cam3d, live, photo and catalogue) by deactivating them
 * all and activating one, while tracking the active Camera and its name. Input on these rigs is
 * turned on and off through PanZoom, Camera3DController and the runtime gizmos. Init records the
 * starting poses of top and Cam3d, which resetCamerasPosition restores. Catalogue camera distance
 * and angles, and screenshots through a HiResScreenShoots on the same object, are forwarded from
 * here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.ARFoundation;

public class CameraController : MonoBehaviour
{
    public GameObject top;
    public GameObject Cam3d;
    public GameObject live;
    public GameObject photo;
    public GameObject catalogue;
    private Pose topInit;
    private Pose cam3DInit;

    public ZoomCameraController zoomCamera;

    public ARSession ar;

    public Camera currentCamera;

    public Lean.Touch.LeanTouch leanTouch;

    public string activeCamera = "top";

    public bool lockedMovement;

    private bool enablegizmo = true;

    void Start()
    {
        Init();

    }

    public void Init()
    {
        topInit = new Pose(top.transform.position, top.transform.rotation);
        cam3DInit = new Pose(Cam3d.transform.position, Cam3d.transform.rotation);
       
        currentCamera = top.GetComponent<Camera>();
    }

    public void controlSetEnabledWithGizmo(bool enable, bool gizmo = true)
    {
        // The flag is set only around this one call and then restored to true, so passing gizmo
        // false leaves gizmo states untouched just this once.
        enablegizmo = gizmo;
        controlSetEnable(enable);
        enablegizmo = true;
    }

    public void controlSetEnable(bool enable)
    {
        top.GetComponent<PanZoom>().panZoomEnabled = enable;


        // The catalogue rig only gets its cameraEnabled flag, which makes its LateUpdate skip. The
        // Cam3d rig has its whole component enabled or disabled.
        catalogue.GetComponent<Camera3DController>().cameraEnabled = enable;
        if (enablegizmo)
        {
            top.GetComponent<RuntimeGizmos.TransformGizmo>().isEnabled = enable;
            Cam3d.GetComponent<RuntimeGizmos.TransformGizmo>().isEnabled = enable;
        }

        Cam3d.GetComponent<Camera3DController>().enabled = enable;

    }

    public void switchCameraState(string cam)
    {
        photo.SetActive(false);
        top.SetActive(false);
        Cam3d.SetActive(false);
        live.SetActive(false);
        catalogue.SetActive(false);
        // LeanTouch input is off for every rig except live, which turns it back on below.
        leanTouch.UseTouch = false;
        // An unknown name leaves all rigs inactive and currentCamera unchanged, yet activeCamera
        // still records the name.
        switch (cam)
        {
            case "catalogue":
                catalogue.SetActive(true);
                currentCamera = catalogue.GetComponent<Camera>();
                break;
            case "photo":
                photo.SetActive(true);
                currentCamera = photo.GetComponent<Camera>();
                break;
            case "live":
                live.SetActive(true);
                leanTouch.UseTouch = true;
                currentCamera = live.GetComponent<Camera>();
                break;
            case "cam3d":
                Cam3d.SetActive(true);
                currentCamera = Cam3d.GetComponent<Camera>();
                break;
            case "top":
                top.SetActive(true);
                currentCamera = top.GetComponent<Camera>();
                break;
        }
        activeCamera = cam;

    }

    public void setCameraDistance(float dist)
    {
        Debug.Log(dist);
        StartCoroutine(moveCamera(dist));


    }

    IEnumerator moveCamera(float dist)
    {
        // Raising the floor first pushes the orbit outward through the clamp in LateUpdate. After
        // about a second plus one frame, the floor drops to dist. For dist 0.5, the minimum is 1
        // for that second and then 0.5.
        catalogue.GetComponent<Camera3DController>().minDistance = dist * 2;
        yield return new WaitForSeconds(1);
        yield return null;
        catalogue.GetComponent<Camera3DController>().distance = dist * 3;
        catalogue.GetComponent<Camera3DController>().minDistance = dist;
    }
    public void postionCatalogueCamera(float alpha, float beta, float radius)
    {
        if (alpha != 0 && beta != 0 && radius != 0)
        {
            catalogue.GetComponent<Camera3DController>().postionCamera(alpha, beta, radius);
        }
    }


    public void switchPhotoCamera(bool enable)
    {
        if (enable)
        {
            switchCameraState("photo");
        }
        else
        {
            switchCameraState("top");
        }

    }

    public void switchCamera()
    {

        // Any state other than top, such as photo or live, goes back to top rather than to cam3d.
        if (top.activeSelf)
        {
            switchCameraState("cam3d");
        }
        else
        {
            switchCameraState("top");
        }

    }
    public void switchCamera3dEnabled(bool mode3d)
    {

        if (mode3d)
        {
            switchCameraState("cam3d");
        }
        else
        {
            switchCameraState("top");
        }

    }
    public void switchCameraLiveEnabled(bool mode3d)
    {

        if (mode3d)
        {
            switchCameraState("live");
            // The AR session runs only while the live rig is shown.
            ar.enabled = true;
        }
        else
        {
            switchCameraState("top");
            ar.enabled = false;
        }

    }
    public void takeCameraScreenshot(int id, bool upload, bool share)
    {
        HiResScreenShoots hs = GetComponent<HiResScreenShoots>();
        hs.id = id;
        hs.share = share;
        hs.upload = upload;
        hs.TakeHiResShot();
    }
    public void resetCamerasPosition()
    {
        top.transform.position = topInit.position;
        top.transform.rotation = topInit.rotation;
        // The top camera's orthographic size is reset to a fixed 9 along with its pose.
        top.GetComponent<Camera>().orthographicSize = 9;
        Cam3d.transform.position = cam3DInit.position;
        Cam3d.transform.rotation = cam3DInit.rotation;
    }
}
