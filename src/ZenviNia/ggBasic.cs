using System;
using System.Drawing;
using System.Globalization;
using Rhino;

namespace ZenviNia
{
    /// <summary>Number formats, colour packing and messages shared by the model classes.</summary>
    public static class ggBasic
    {
        /// <summary>Culture-free number format for reading and writing text files.</summary>
        public static readonly NumberFormatInfo ni = CultureInfo.InvariantCulture.NumberFormat;
        /// <summary>Number format with a dot as decimal separator and no group separator.</summary>
        public static readonly NumberFormatInfo niDOT = new NumberFormatInfo() { NumberDecimalSeparator = ".", NumberGroupSeparator = "" };
        public const double DEGREES_TO_RADIANS = Math.PI / 180.0;
        public const double RADIANS_TO_DEGREES = 180.0 / Math.PI;

        public static void printMessage(string message) { RhinoApp.WriteLine(message); }

        /// <summary>Colour packed as red + 256 green + 65536 blue, as the text file holds it.</summary>
        public static int ToRGB(Color c) { return c.R | (c.G << 8) | (c.B << 16); }
        public static Color ColorFromRGB(int rgb) { return Color.FromArgb(rgb & 0xFF, (rgb >> 8) & 0xFF, (rgb >> 16) & 0xFF); }

        /// <summary>
        /// Colour of a contour value between 0 and 1 (clamped): red at 0 through yellow, green and
        /// cyan to blue at 1; grey for a value that is not a number.
        /// </summary>
        public static Color contourColour(double t)
        {
            if (double.IsNaN(t))
                return Color.Gray;
            double h = 4 * Math.Max(0, Math.Min(1, t));
            int i = Math.Min(3, (int)h);
            int f = (int)Math.Round(255 * (h - i));
            switch (i)
            {
                case 0: return Color.FromArgb(255, f, 0);
                case 1: return Color.FromArgb(255 - f, 255, 0);
                case 2: return Color.FromArgb(0, 255, f);
                default: return Color.FromArgb(0, 255 - f, 255);
            }
        }
    }

    /// <summary>Options an assembly keeps; none are read yet.</summary>
    public class MelmeBexOptions
    {
        public MelmeBexOptions() { }
    }
}
