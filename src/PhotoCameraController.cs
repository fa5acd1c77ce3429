/*
 * Shows or hides a background object and a shadow together for photo mode, and swaps the
 * background's main texture.
 */
using UnityEngine;

public class PhotoCameraController : MonoBehaviour
{
    public GameObject backgroud;
    public GameObject shadow;

    public void setEnablePhotoMode(bool enable) {
        backgroud.SetActive(enable);
        shadow.SetActive(enable);
    }

    public void changeImageBackground(Texture2D tex) {
        backgroud.GetComponent<Renderer>().material.mainTexture = tex;
    }
}
