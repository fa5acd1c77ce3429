// Stand-in for Unity's AR Foundation (ARSession, ARRaycastManager, ARRaycastHit, TrackableType)
// (engine stand-in, written for this project; not Unity's code). There is no AR device: the only
// trackable is the floor plane y = 0, found by casting the ray through a screen point.
using System;
using System.Collections.Generic;
using UnityEngine.XR.ARSubsystems;

namespace UnityEngine.XR.ARSubsystems
{
    [Flags]
    public enum TrackableType
    {
        None = 0,
        PlaneWithinPolygon = 1,
        PlaneWithinBounds = 2,
        PlaneWithinInfinity = 4,
        PlaneEstimated = 8,
        Planes = 15
    }
}

namespace UnityEngine.XR.ARFoundation
{
    public class ARSession : MonoBehaviour { }

    public struct ARRaycastHit
    {
        public Pose pose;
        public float distance;
        public TrackableType hitType;
    }

    public class ARRaycastManager : MonoBehaviour
    {
        // The camera on this object (the AR camera), else the main camera. The hit faces the
        // camera's view direction flattened onto the floor.
        public bool Raycast(Vector2 screenPoint, List<ARRaycastHit> hitResults, TrackableType trackableTypes = TrackableType.Planes)
        {
            hitResults.Clear();
            Camera cam = GetComponent<Camera>();
            if (cam == null) cam = Camera.main;
            if (cam == null || (trackableTypes & TrackableType.Planes) == 0) return false;
            Ray ray = cam.ScreenPointToRay(screenPoint);
            if (Mathf.Abs(ray.direction.y) < 1e-6f) return false;
            float distance = -ray.origin.y / ray.direction.y;
            if (distance < 0f) return false;
            Vector3 forward = cam.transform.forward;
            forward.y = 0f;
            if (forward.sqrMagnitude < 1e-6f) { forward = cam.transform.up; forward.y = 0f; }
            hitResults.Add(new ARRaycastHit
            {
                pose = new Pose(ray.origin + ray.direction * distance, Quaternion.LookRotation(forward)),
                distance = distance,
                hitType = TrackableType.PlaneWithinInfinity
            });
            return true;
        }
    }
}
