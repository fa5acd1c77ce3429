/*
 * Reads the floor size the user typed, converts it to meters and, when both sides are positive,
 * scales this object to that size and moves from the size panel to the main UI. The dropdown kind
 * picks the unit: index 0 reads the metric fields and index 1 reads the feet and inch fields, and
 * changeSystem shows the matching set of inputs. Start fills the dropdown and takes its starting
 * index and the grid layer from Config.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class BoudariesController : MonoBehaviour
{
    public InputField width;
    public InputField depth;
    public InputField widthInch;
    public InputField depthInch;
    public InputField widthFeet;
    public InputField depthFeet;

    public Dropdown kind;
    public Text error;
    public Camera cam;
    public Camera cam2;
    public Camera cam3photo;
    public GameObject sizePanel;
    public GameObject generalUI;
    public GameObject grid;
    public LanguageController lang;

    public void updateBoundaries()
    {
        float widthInMeters = 0, depthInMeters = 0;
        try
        {
            if (kind.value == 1)
            {
                // Only the inch fields get a default of "0". The feet fields must hold a number,
                // or float.Parse throws and the catch shows the error message.
                if (widthInch.text == "")
                    widthInch.text = "0";
                if (depthInch.text == "")
                    depthInch.text = "0";

                // Total length is inches over 39.37 plus feet over 3.281. For example, 6 ft 6 in
                // gives 6/3.281 + 6/39.37 ≈ 1.829 + 0.152 ≈ 1.98 m.
                widthInMeters = (float.Parse(widthInch.text, CultureInfo.InvariantCulture) / 39.37f) + (float.Parse(widthFeet.text, CultureInfo.InvariantCulture) / 3.281f);
                depthInMeters = (float.Parse(depthInch.text, CultureInfo.InvariantCulture) / 39.37f) + (float.Parse(depthFeet.text, CultureInfo.InvariantCulture) / 3.281f);
            }
            else
            {
                var measureW = width.text;
                var measureD = depth.text;
                // Commas become dots so that a decimal comma parses under the invariant culture,
                // e.g. "2,5" reads as 2.5.
                measureW = measureW.Replace(",", ".");
                measureD = measureD.Replace(",", ".");

                widthInMeters = float.Parse(measureW, CultureInfo.InvariantCulture);
                depthInMeters = float.Parse(measureD, CultureInfo.InvariantCulture);
            }

            // Zero or negative on either side, such as 0 ft 0 in, leads to the error message.
            if (widthInMeters > 0 && depthInMeters > 0)
            {
                this.transform.localScale = new Vector3(widthInMeters, 1f, depthInMeters);
                error.text = "";
                // Uses the shorter side. For a 4 x 6 floor, cam2 moves 4 units and cam3photo moves
                // 6 units along their own forward axes. Translate is relative, so the shift adds
                // to wherever those cameras already sit.
                float moveCam2 = widthInMeters < depthInMeters ? widthInMeters : depthInMeters;
                cam2.transform.Translate(new Vector3(0, 0, moveCam2), Space.Self);
                cam3photo.transform.Translate(new Vector3(0, 0, moveCam2 * 1.5f), Space.Self);

                Unity3DZoomFit.ZoomFit(cam, gameObject, false);
                sizePanel.SetActive(false);
                Camera.main.transform.position = new Vector3(0, 10, 0);

                Camera.main.GetComponent<PanZoom>().enablePanZoom(true);
                generalUI.SetActive(true);
            }
            else
            {
                error.text = lang.translate("Dimensiones Invalidas, intente nuevamente");
            }
        }
        catch (System.Exception ex)
        {
            error.text = lang.translate("Dimensiones Invalidas, intente nuevamente");
        }

    }

    // Start is called before the first frame update
    void Start()
    {
        kind.ClearOptions();
        List<string> options = new List<string>();
        options.Add(lang.translate("Metros"));
        options.Add(lang.translate("Pies - Pulgadas"));
        kind.AddOptions(options);
        // Config.MEASURE_SYSTEM is used as the dropdown index, so 0 selects meters and 1 selects
        // feet-inches.
        kind.value = Config.MEASURE_SYSTEM;

        // Config.GRID_TYPE is used as the grid object's Unity layer number.
        grid.layer = Config.GRID_TYPE;
    }

    public void changeSystem(int val)
    {
        if (val == 1)//feets
        {
            widthInch.gameObject.SetActive(true);
            widthFeet.gameObject.SetActive(true);
            depthInch.gameObject.SetActive(true);
            depthFeet.gameObject.SetActive(true);

            width.gameObject.SetActive(false);
            depth.gameObject.SetActive(false);
        }
        else
        {
            widthInch.gameObject.SetActive(false);
            widthFeet.gameObject.SetActive(false);
            depthInch.gameObject.SetActive(false);
            depthFeet.gameObject.SetActive(false);

            width.gameObject.SetActive(true);
            depth.gameObject.SetActive(true);
        }


    }
}
