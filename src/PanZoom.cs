using UnityEngine;

/// <summary>
/// On the top camera: the scroll wheel or a two-finger pinch changes the orthographic size, a
/// right-button drag moves the camera so the floor point under the pointer stays under it.
/// </summary>
public class PanZoom : MonoBehaviour
{
    public bool panZoomEnabled = true;
    Vector3 touchStart;

    public void enablePanZoom(bool enable)
    {
        panZoomEnabled = enable;
    }

    void Update()
    {
        if (!panZoomEnabled)
            return;
        Camera cam = GetComponent<Camera>();
        if (Input.touchCount == 2)
        {
            Touch touch1 = Input.GetTouch(0);
            Touch touch2 = Input.GetTouch(1);
            float prevMagnitude = ((touch1.position - touch1.deltaPosition) - (touch2.position - touch2.deltaPosition)).magnitude;
            float currentMagnitude = (touch1.position - touch2.position).magnitude;
            zoom(cam, (currentMagnitude - prevMagnitude) * 0.01f);
        }
        // One notch of the wheel (0.1) changes the size by one unit.
        zoom(cam, Input.GetAxis("Mouse ScrollWheel") * 10);

        if (Input.GetMouseButtonDown(1))
        {
            touchStart = cam.ScreenToWorldPoint(Input.mousePosition);
        }
        if (Input.GetMouseButton(1))
        {
            Vector3 direction = touchStart - cam.ScreenToWorldPoint(Input.mousePosition);
            transform.position += new Vector3(direction.x, 0, direction.z);
        }
    }

    void zoom(Camera cam, float increment)
    {
        if (increment != 0)
            cam.orthographicSize = Mathf.Clamp(cam.orthographicSize - increment, 1, 30);
    }
}
