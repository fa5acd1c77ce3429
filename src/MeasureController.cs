/*
 * Draws a measurement line between two endpoint objects and labels it with their distance. The
 * line, label text and label position update only while the left mouse button is held. The label
 * is shown in metres or in feet and inches, depending on Config.MEASURE_SYSTEM.
 */
using UnityEngine;
using UnityEngine.UI;

public class MeasureController : MonoBehaviour
{
    /// <summary>
    /// Stays at identity, so the label ends up with exactly the camera's rotation.
    /// </summary>
    private Quaternion originalRotation = Quaternion.identity;

    public GameObject mA;
    public GameObject mB;

    public LineRenderer ln;

    public GameObject labelFrame;

    public Quaternion _lookRotation;

    public Text label;

    public float displacement;
    /// <summary>
    /// Optional prefix shown in brackets before the measured value.
    /// </summary>
    public string name;
    public float distance = 2f;

    // Start is called before the first frame update
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing updates unless the left mouse button is held. The last drawn line and label stay
        // as they are otherwise.
        if(Input.GetMouseButton(0))
        {
            if(mA!=null && mB != null)
            {
                float newDistance = Vector3.Distance(mA.transform.position,mB.transform.position);
                Vector3 direction = (mB.transform.position - mA.transform.position).normalized;
                _lookRotation = Quaternion.LookRotation(direction);

                // Rounds to one decimal, e.g. 2.345 gives 23.45, which rounds to 23 and then
                // becomes "2.3".
                string result = (Mathf.Round(newDistance*10)/10).ToString();

                if(Config.MEASURE_SYSTEM==1)
                {
                    // Converts metres to whole inches, dropping any fraction, then splits them
                    // into feet and inches. For example, 2.0 m gives 78.74 inches, truncated to
                    // 78, which is shown as 6' 6".
                    int valueConvertedInInchesTotal = (int)(newDistance*100/2.54);
                    int valueOfFeet = ((valueConvertedInInchesTotal-(valueConvertedInInchesTotal%12))/12);
                    int valueOfInches = valueConvertedInInchesTotal%12;
                    result = valueOfFeet.ToString()+"' "+valueOfInches+"\" ";
                }

                if(name!=null)
                {
                    result = "("+name+") "+result;
                }

                if(label!=null)
                    label.text = result;
                
                distance = newDistance;
                ln.SetPosition(0,mA.transform.position);
                ln.SetPosition(1,mB.transform.position);

                Vector3 posLabel = (mA.transform.position + mB.transform.position)/2;
                if(labelFrame!=null)
                {
                    Vector3 subs = mA.transform.position - mB.transform.position;

                    // When the line runs mostly along x the label is offset along z, and otherwise
                    // along x. It is also raised 0.2 so it sits beside the line rather than on it.
                    if(Mathf.Abs(subs.x) > Mathf.Abs(subs.z))
                    {
                        posLabel = posLabel + new Vector3(0,0.2f,displacement);
                    }else
                    {
                        posLabel = posLabel + new Vector3(displacement,0.2f,0);
                    }

                    labelFrame.transform.position = posLabel;
                    // Copies the camera's rotation so the label always faces the viewer.
                    labelFrame.transform.rotation = Camera.main.transform.rotation*originalRotation;
                }
            }else
            {
                // When either endpoint is missing while the button is held, the measurement hides
                // itself and forgets both endpoints.
                gameObject.SetActive(false);
                mA = null;
                mB = null;
            }
        }
    }
}
