/*
 * Turns UI panels on when asked: the notification panel after its title and message texts are
 * filled, and the camera help panel directly. Nothing here turns them off.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationController : MonoBehaviour
{
    public GameObject notificationPanel;
    public Text titleText;
    public Text messageText;
    public GameObject cameraHelpPanel;

    public void showNotification(string title, string message)
    {
        titleText.text = title;
        messageText.text = message;
        notificationPanel.SetActive(true);
    }

    // Shows how to move the camera, for the photo simulation.
    public void showCameraInteraction()
    {
        cameraHelpPanel.SetActive(true);
    }
}
