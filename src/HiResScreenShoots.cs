using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Renders the current camera at the screen's size and saves the picture as a PNG in
/// persistentDataPath; uploads it as the image of proposal id when upload is set, opens it when
/// share is set.
/// </summary>
public class HiResScreenShoots : MonoBehaviour
{
    public int id;
    public bool upload;
    public bool share;

    public void TakeHiResShot()
    {
        Camera cam = GetComponent<CameraController>().currentCamera;
        int width = Screen.width, height = Screen.height;
        RenderTexture rt = new RenderTexture(width, height, 24);
        cam.targetTexture = rt;
        cam.Render();
        RenderTexture.active = rt;
        Texture2D shot = new Texture2D(width, height, TextureFormat.RGB24, false);
        shot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        cam.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        byte[] bytes = shot.EncodeToPNG();
        string path = Application.persistentDataPath + "/proposal_" + id + ".png";
        File.WriteAllBytes(path, bytes);
        Debug.Log("Screenshot saved: " + path);
        if (upload)
        {
            StartCoroutine(uploadShot(id, bytes));
        }
        if (share)
        {
            Application.OpenURL("file://" + path);
        }
    }

    IEnumerator uploadShot(int proposal, byte[] bytes)
    {
        UnityWebRequest www = new UnityWebRequest(Config.API_URL + "/proposal_image/" + proposal, "POST");
        www.uploadHandler = new UploadHandlerRaw(bytes);
        www.SetRequestHeader("Content-Type", "image/png");
        www.SetRequestHeader("Authorization", "Bearer " + PlayerPrefs.GetString("api_token"));
        yield return www.SendWebRequest();
        Debug.Log(www.result == UnityWebRequest.Result.Success ? "Screenshot uploaded" : www.error);
    }
}
