/*
 * Converts hexadecimal colour text into a nullable System.Drawing.Color. It accepts eight-digit
 * RGBA, six-digit RGB and three-digit shorthand, and returns null for blank input or any other
 * length.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Braranex.SDK;

namespace Braranex.SDK.WinForms.CommonUtils
{
    public static class DrawingUtils
    {
        public static Color? GetColorFromRawValue(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return null;
            // A leading '#' becomes a space that Trim then drops, so "#FF8800" and "FF8800" give
            // the same colour.
            value = value.Replace('#', ' ').Trim();

            Color? result = null;

            // Eight digits are read as red, green, blue, then alpha last: "1A2B3C80" gives R=26,
            // G=43, B=60, A=128. A non-hex digit makes Byte.Parse throw FormatException.
            if (value.Length == 8)
            {
                Byte R = Byte.Parse(value.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                Byte G = Byte.Parse(value.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                Byte B = Byte.Parse(value.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
                Byte A = Byte.Parse(value.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
                result = Color.FromArgb(A, R, G, B);
            }
            else if (value.Length == 6)
            {
                Byte R = Byte.Parse(value.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                Byte G = Byte.Parse(value.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                Byte B = Byte.Parse(value.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
                result = Color.FromArgb(R, G, B);
            }
            else if (value.Length == 3)
            {
                // Each shorthand digit is doubled, so "F0A" becomes FF, 00, AA, which is R=255,
                // G=0, B=170, fully opaque.
                Byte R = Byte.Parse(value.Substring(0, 1) + value.Substring(0, 1), System.Globalization.NumberStyles.HexNumber);
                Byte G = Byte.Parse(value.Substring(1, 1) + value.Substring(1, 1), System.Globalization.NumberStyles.HexNumber);
                Byte B = Byte.Parse(value.Substring(2, 1) + value.Substring(2, 1), System.Globalization.NumberStyles.HexNumber);
                result = Color.FromArgb(R, G, B);
            }

            return result;
        }
    }
}
