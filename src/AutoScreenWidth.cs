/*
 * Each frame, even in the editor, sets this RectTransform's width to 370 when the screen is taller
 * than wide, and to 900 otherwise.
 */
using UnityEngine;

[ExecuteInEditMode] //Debug
public class AutoScreenWidth : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        if (Screen.width < Screen.height)
            GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 370);
        else 
            GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 900);

        
    }
}
