/*
 * Extension that parses an RRGGBB hex string into a Unity Color.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;

namespace BlackHole
{
    public static class KengineExtension
    {
        public static Color ConvertToColor(this string colorString)
        {
            // Parsing throws on non-hex input. For example, "FF8000" gives r 255, g 128 and b 0,
            // and the division by 255 yields (1, 0.502, 0) with alpha 1.
            int num = Int32.Parse(colorString, NumberStyles.HexNumber);
            return new Color()
            {
                a = 255.0f,
                r = Convert.ToByte((num >> 16) & 255),
                g = Convert.ToByte((num >> 8) & 255),
                b = Convert.ToByte((num >> 0) & 255)
            } / 255.0f;
        }
    }
}
