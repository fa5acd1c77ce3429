using UnityEngine;
using UnityEngine.UI;

public class AppVersion : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Shows e.g. "V. 1.2"; needs a Text on this object.
        GetComponent<Text>().text = "V. " + Application.version;
    }

}
