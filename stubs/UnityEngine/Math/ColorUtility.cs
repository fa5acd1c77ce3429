// Stand-in for Unity's ColorUtility (engine stand-in, written for this project; not Unity's code).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        static readonly Dictionary<string, string> Names = new Dictionary<string, string>
        {
            {"red", "FF0000"}, {"cyan", "00FFFF"}, {"blue", "0000FF"}, {"darkblue", "0000A0"},
            {"lightblue", "ADD8E6"}, {"purple", "800080"}, {"yellow", "FFFF00"}, {"lime", "00FF00"},
            {"fuchsia", "FF00FF"}, {"white", "FFFFFF"}, {"silver", "C0C0C0"}, {"grey", "808080"},
            {"black", "000000"}, {"orange", "FFA500"}, {"brown", "A52A2A"}, {"maroon", "800000"},
            {"green", "008000"}, {"olive", "808000"}, {"navy", "000080"}, {"teal", "008080"},
            {"aqua", "00FFFF"}, {"magenta", "FF00FF"},
        };

        // "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" or a colour name.
        public static bool TryParseHtmlString(string s, out Color color)
        {
            color = new Color(0, 0, 0, 1);
            if (string.IsNullOrEmpty(s)) return false;
            string hex;
            if (s[0] == '#') hex = s.Substring(1);
            else if (!Names.TryGetValue(s.ToLowerInvariant(), out hex)) return false;
            if (hex.Length == 3 || hex.Length == 4)
            {
                string e = "";
                foreach (char ch in hex) e += new string(ch, 2);
                hex = e;
            }
            if (hex.Length != 6 && hex.Length != 8) return false;
            if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
            if (hex.Length == 6) v = (v << 8) | 0xFF;
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }
    }
}
