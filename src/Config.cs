/*
 * Holds app-wide settings as static fields: service and branding addresses, colors as HTML hex
 * strings, feature flags, the grid layer and the default measure system, the last two read by
 * BoudariesController in Start.
 */
using UnityEngine;

public static class Config {
    //product url
    public static string API_URL = "https://app-host.example/api";
    //branding
    public static string MAIN_URL = "https://app-host.example";
    public static string LOGO_URL = "https://assets-host.example/company/logo.png";
    public static string MAIN_COLOR = "#7E1110";
    public static string SECONDARY_COLOR = "#570818";

    public static string GRID_COLOR = "#444444";
    public static string FLOOR_COLOR = "#434343";
    public static bool CATALOG_ENABLED = true;
    public static string APP_NAME = "3D Live";

    public static int GRID_TYPE =7;
    public static int MEASURE_SYSTEM=0;
    public static bool MODE3D_ENABLED = false;
    public static bool ES3_SAVE = false;

    public static Color getHexColor(string color)
    {
        Color c = Color.black;
        // The bool result is ignored, so whatever TryParseHtmlString writes to c is returned even
        // when parsing fails.
        ColorUtility.TryParseHtmlString(color, out c);

        return c;
    }

}
