/*
 * Shows or hides the assigned grid object by setting its active state.
 */
using UnityEngine;

public class ScenePlaneController : MonoBehaviour
{
    public GameObject grid;

    public void showBaseGrid(bool show)
    {
        grid.SetActive(show);
    }
}
