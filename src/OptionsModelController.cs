using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The model options panel; MainController.openModelOptions fills it.
/// </summary>
public class OptionsModelController : MonoBehaviour
{
    public Text titulo;
    public GameObject buttonWalls;
    public GameObject buttonLocate;
    public GameObject buttonLocate2;
    public GameObject buttonLocate3;
    // Template of an optional part's row: a Text and a Slider.
    public GameObject itemOption;
}
