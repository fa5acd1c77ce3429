/*
 * Turns this label to match the main camera each frame. While both markers mA and mB exist, it
 * draws a line between them, writes their distance and places the label frame above their
 * midpoint. If exactly one marker is gone, the parent object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class FollowCameraUI : MonoBehaviour
{
    private Quaternion originalRotation;
    public Text label;
    public GameObject mA;
    public GameObject mB;
    public LineRenderer ln;
    public GameObject labelFrame;
    // Start is called before the first frame update
    void Start()
    {
        originalRotation = Quaternion.identity;
        Debug.Log(originalRotation.x);
        Debug.Log(originalRotation.y);
        Debug.Log(originalRotation.z);
        Debug.Log(originalRotation.w);
    }

    public void updateLabel(string label)
    {
        this.label.text = label;
    }


    // Update is called once per frame
    void Update()
    {
        transform.rotation = Camera.main.transform.rotation * originalRotation;

        if (mA != null & mB != null)
        {
            transform.parent.tag = "Untagged";
            float dist = Vector3.Distance(mA.transform.position, mB.transform.position);
            // Rounds to one decimal: for example, 2.346 gives 23.46, which rounds to 23 and shows
            // as 2.3.
            label.text = (Mathf.Round(dist * 10.0f) / 10.0f).ToString();
            ln.SetPosition(0, mA.transform.position);
            ln.SetPosition(1, mB.transform.position);

            Vector3 half = (mA.transform.position + mB.transform.position) / 2;
            // The frame sits 0.2 units above the midpoint.
            half = half + new Vector3(0, 0.2f, 0);
            labelFrame.transform.position = half;
        }
        if (mA == null && mB != null || mA != null && mB == null)
            Destroy(transform.parent.gameObject);
    }
}
