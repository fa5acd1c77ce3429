/*
 * Shows or hides a loader panel and sets its message and progress texts; each method needs its
 * field wired, as SceneBuilder does.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingController : MonoBehaviour
{
    public GameObject loaderPanel;
    public Text msjText;
    public Text progressText;

    public void showLoader()
    {
        loaderPanel.SetActive(true);
    }

    public void hideLoader()
    {
        loaderPanel.SetActive(false);
    }

    public void updateMsj(string msj)
    {
        msjText.text = msj;
    }

    public void updateProgress(string progress)
    {
        progressText.text = progress;
    }
}
