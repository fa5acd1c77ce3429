/*
 * Places a set of models on a detected AR floor plane. In placement mode, each frame raycasts
 * against planes and either moves a floor marker to the hit or hides it and shows a prompt.
 * lockModels moves the models to the marker's pose, going through an arrow object made their
 * parent when one is found. resetModels undoes that parenting and returns the models to the
 * origin.
 */
using Siccity.GLTFUtility;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.ARFoundation;
using UnityEngine.XR.ARSubsystems;

public class ArLocator : MonoBehaviour
{
    public GameObject floorLocator;
    public ARRaycastManager aRRaycastManager;

    public GameObject poseMessage;
    public GameObject Models;
    public GameObject ModelsArrow;
    
    public bool locatePosition;

    public GameObject shadow;

    void Start()
    {

    }

    /// <summary>
    /// Models are hidden while locating and shown again on leaving, and lockModels relies on this
    /// to reveal them.
    /// </summary>
    public void setLocator(bool mode) {
        locatePosition = mode;
        if (locatePosition)
            Models.SetActive(false);
        else
            Models.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        //Only if AR is enabled
        if (GetComponent<ARSession>().enabled && locatePosition) {
            UpdatePlacementPose();
            UpdatePlacementIndicator();
        }
    }

    private bool placementPoseIsValid;
    private Pose PlacementPose;

    //Main Loop
    //Update the position
    void UpdatePlacementPose()
    {
        // Raycast from a point low in the middle of the screen, 20% up from the bottom, rather
        // than the exact center.
        Vector3 screenCenter = Camera.main.ViewportToScreenPoint(new Vector3(0.5f, 0.2f));
        var hits = new List<ARRaycastHit>();
        aRRaycastManager.Raycast(screenCenter, hits, TrackableType.Planes);

        placementPoseIsValid = hits.Count > 0;

        Debug.Log("PoseValid" + placementPoseIsValid);

        if (placementPoseIsValid)
        {
            PlacementPose = hits[0].pose;
        }
    }

    //Update view position
    void UpdatePlacementIndicator()
    {
        if (placementPoseIsValid)
        {
            poseMessage.SetActive(false);
            floorLocator.transform.localScale = Vector3.one;
            floorLocator.transform.SetPositionAndRotation(PlacementPose.position, PlacementPose.rotation);

        }
        else
        {
            floorLocator.transform.localScale = Vector3.zero;
            poseMessage.SetActive(true);
        }
    }

    public void lockModels() {

        floorLocator.transform.localScale = Vector3.zero;

        // Models are activated briefly because GameObject.Find only returns active objects, so an
        // arrow under them could not be found otherwise.
        Models.SetActive(true);

        //Rotate
        ModelsArrow = GameObject.Find( PlayerPrefs.GetString("arrowlocator","493") ); //ArrowHome
        Models.SetActive(false);

        //Place And Clone
        //Activar
        //Cabiar Parent y copiar Arrow
        //Rotar 180

        if (ModelsArrow != null)
        {
            // The arrow is detached and Models are placed under it, so moving the arrow carries
            // Models along with their offset from it.
            ModelsArrow.transform.parent = null;
            Models.transform.parent = ModelsArrow.transform;

            ModelsArrow.transform.position = floorLocator.transform.position;
            ModelsArrow.transform.rotation = floorLocator.transform.rotation;
        }
        else {
            Models.transform.position = floorLocator.transform.position;
            Models.transform.rotation = floorLocator.transform.rotation;
            // Without an arrow, Models copy the marker's pose and are then turned half a turn
            // about the vertical axis.
            Models.transform.Rotate(0, 180, 0);
        }

        shadow.SetActive(true);

        // Leaving placement mode here also reactivates Models.
        setLocator(false);
    }

    public void resetModels() {

        if (ModelsArrow != null)
        {
            Models.transform.parent = null;
            ModelsArrow.transform.parent = Models.transform;
            Models.transform.position = Vector3.zero;
            Models.transform.eulerAngles = Vector3.zero;
        }
        else {
            Models.transform.position = Vector3.zero;
            Models.transform.eulerAngles = Vector3.zero;
        }

        shadow.SetActive(false);
    }

}
