using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Moves this object to follow the pointer while zooming. The zoom panel opens on press and closes
/// on release only when disableOnRelease is set.
/// </summary>
public class ZoomCameraController : MonoBehaviour {

    public bool zooming;
    public bool disableOnRelease;
    public Canvas zoompanel;
    public GameObject selector;
    public GameObject panelText;
    public LanguageController lang;
    Text message;
    
    // Use this for initialization
    void Start () {
        // message must be set here before setText or hideText run, since both use it.
        message = panelText.GetComponentInChildren<Text>();
	}

    public void disableZoom(){
        zooming = false;
        zoompanel.gameObject.SetActive(false);
        selector.gameObject.SetActive(false);
        hideText();
    }

    public void enableSelector(){
        selector.gameObject.SetActive(true);
    }

    public void setText(string text){
        panelText.gameObject.SetActive(true);
        message.text = lang.translate(text);
    }

    public void hideText(){
        message.text = "";
        panelText.gameObject.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
        if (zooming){
            if (Input.GetMouseButtonDown(0)){
                zoompanel.gameObject.SetActive(true);
            }
            Vector3 mp = Input.mousePosition;
            // ScreenToWorldPoint reads z as distance from the camera, so this object's depth in
            // front of the camera is used as that distance.
            mp.z = Vector3.Dot(transform.position - Camera.main.transform.position, Camera.main.transform.forward);
            Vector3 objectPos = Camera.main.ScreenToWorldPoint(mp);
            transform.position = objectPos;
            //Detect if finger raises
            if (Input.GetMouseButtonUp(0) && disableOnRelease)
            {
                zoompanel.gameObject.SetActive(false);
            }
        }
    }
}
