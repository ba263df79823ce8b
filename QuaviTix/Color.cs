/*
 * Represents an RGBA color as four int channels, where alpha 0 is transparent and 255 is opaque. A
 * color can be built from ints, from 0–1 fractions, from a hex string, or by an explicit cast from
 * a comma-separated string, and the three-channel forms default alpha to 255. Equality compares
 * all four channels, and both == and != go through Equals.
 */
using System;
using System.Linq;

namespace QuaviTix {
    public struct Color {
        public int R;
        public int G;
        public int B;
        public int A; //0 = transparent. 255 = opaque

        public Color(int r, int g, int b, int a) {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        /// <summary>
        /// Shorthand for an opaque color, so new Color(10, 20, 30) equals new Color(10, 20, 30,
        /// 255).
        /// </summary>
        public Color(int r, int g, int b)
            : this(r, g, b, 255) {
        }

        /// <summary>
        /// Channels given as fractions from 0 to 1, scaled to 0 to 255 and rounded; for example
        /// 0.5 gives 128 and 1.0 gives 255.
        /// </summary>
        public Color(double r, double g, double b, double a)
            : this((int)Math.Round(r * 255), (int)Math.Round(g * 255), (int)Math.Round(b * 255), (int)Math.Round(a * 255)) {
        }

        /// <summary>
        /// Reads two hex digits per channel starting at index 0 with no prefix skipped, so "FF8000"
        /// gives R 255, G 128, B 0, A 255. Alpha is read only when the length is exactly 8. Fewer
        /// than 6 characters makes Substring throw, and a leading '#' makes Convert.ToInt32 throw.
        /// </summary>
        public Color(string hexColor) {
            R = Convert.ToInt32(hexColor.Substring(0, 2), 16);
            G = Convert.ToInt32(hexColor.Substring(2, 2), 16);
            B = Convert.ToInt32(hexColor.Substring(4, 2), 16);
            A = hexColor.Length == 8 ? Convert.ToInt32(hexColor.Substring(6, 2), 16) : 255;
        }

        public override bool Equals(object color) {
            return (color is Color && ((Color)color).R == R && ((Color)color).G == G && ((Color)color).B == B && ((Color)color).A == A);
        }

        public static bool operator ==(Color color1, Color color2) {
            return color1.Equals(color2);
        }

        public static bool operator !=(Color color1, Color color2) {
            return !color1.Equals(color2);
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        public override string ToString() {
            return String.Format("R: {0} G: {1} B: {2} A: {3}", R, G, B, A);
        }

        /// <summary>
        /// Strips surrounding double quotes and then splits on commas, so "\"255,0,0\"" gives
        /// opaque red and "255,0,0,128" sets alpha to 128. Any other part count, or a part that
        /// will not parse, becomes an InvalidCastException. Values are stored without range checks.
        /// </summary>
        public static explicit operator Color(string color) {
            string unquotedC = color.Trim(new[] { '"' });
            var colorSplit = unquotedC.Split(',');

            int colorSplitCount = colorSplit.Count();
            if(colorSplitCount != 3 && colorSplitCount != 4) {
                throw new InvalidCastException(string.Format("{0}: The string being cast to a Color is in an invalid format: {1}", typeof(Color), color));
            }

            int r, g, b, a = 255;
            try {
                r = Convert.ToInt32(colorSplit[0]);
                g = Convert.ToInt32(colorSplit[1]);
                b = Convert.ToInt32(colorSplit[2]);
                if(colorSplitCount == 4) {
                    a = Convert.ToInt32(colorSplit[3]);
                }
            }
            catch(Exception e) {
                throw new InvalidCastException(string.Format("{0}: The string being cast to a Color is in an invalid format: {1}. Exception: {2}", typeof(Color), color, e));
            }

            return new Color(r, g, b, a);
        }
    }
}
