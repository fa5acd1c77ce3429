using UnityEngine;

public static class Unity3DZoomFit
{
    /// <summary>
    /// Fits the camera's view to the bounds of the object's renderers: an orthographic camera gets
    /// the size that shows them whole, a perspective one the distance at which their bounding
    /// sphere fills its field of view. Either way the camera keeps its direction (or, with lookAt,
    /// first turns to the bounds' centre) and is moved so that centre lies on its axis.
    /// </summary>
    public static void ZoomFit(Camera camera, GameObject gameObject, bool lookAt)
    {
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
        Bounds bounds = renderers.Length > 0 ? renderers[0].bounds : new Bounds(gameObject.transform.position, Vector3.zero);
        foreach (Renderer r in renderers)
        {
            bounds.Encapsulate(r.bounds);
        }

        Transform t = camera.transform;
        if (lookAt)
        {
            t.LookAt(bounds.center);
        }
        Vector3 e = bounds.extents;
        float distance = Vector3.Dot(bounds.center - t.position, t.forward);
        if (camera.orthographic)
        {
            float halfWidth = Mathf.Abs(t.right.x) * e.x + Mathf.Abs(t.right.y) * e.y + Mathf.Abs(t.right.z) * e.z;
            float halfHeight = Mathf.Abs(t.up.x) * e.x + Mathf.Abs(t.up.y) * e.y + Mathf.Abs(t.up.z) * e.z;
            camera.orthographicSize = Mathf.Max(halfHeight, halfWidth / camera.aspect);
        }
        else
        {
            distance = e.magnitude / Mathf.Sin(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
        }
        t.position = bounds.center - t.forward * distance;
    }
}
