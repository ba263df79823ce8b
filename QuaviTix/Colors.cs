/*
 * Each named colour is a fixed red, green, blue triple passed to Color's three-int constructor,
 * which sets alpha to 255, so every value here compares equal to the same triple with alpha 255
 * under Color's == operator.
 */
namespace QuaviTix {
    /// <summary>
    /// Named colours, fully opaque. Each getter builds a new Color.
    /// </summary>
    public static class Colors {
        public static Color AliceBlue { get { return new Color(240, 248, 255); } }
        public static Color AntiqueWhite { get { return new Color(250, 235, 215); } }
        /// <summary>
        /// Aqua and Cyan hold the same components (0, 255, 255), so Colors.Aqua == Colors.Cyan is
        /// true.
        /// </summary>
        public static Color Aqua { get { return new Color(0, 255, 255); } }
        public static Color Beige { get { return new Color(245, 245, 220); } }
        /// <summary>
        /// Black still has alpha 255, so it is unequal to new Color(0, 0, 0, 0), which is fully
        /// transparent.
        /// </summary>
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color Chartreuse { get { return new Color(127, 255, 0); } }
        public static Color Coral { get { return new Color(255, 127, 80); } }
        public static Color CornflowerBlue { get { return new Color(100, 149, 237); } }
        public static Color Cyan { get { return new Color(0, 255, 255); } }
        public static Color DarkCyan { get { return new Color(0, 139, 139); } }
        public static Color DarkOrange { get { return new Color(255, 140, 0); } }
        public static Color DarkSlateBlue { get { return new Color(72, 61, 139); } }
        public static Color DarkTurquoise { get { return new Color(0, 206, 209); } }
        public static Color DeepPink { get { return new Color(255, 20, 147); } }
        public static Color Goldenrod { get { return new Color(218, 165, 32); } }
        /// <summary>
        /// Gray is 128 on each channel, while LightGray further down is 211.
        /// </summary>
        public static Color Gray { get { return new Color(128, 128, 128); } }
        /// <summary>
        /// Green is (0, 128, 0), half intensity; no member here is (0, 255, 0), so Chartreuse,
        /// SpringGreen or LimeGreen are the brighter greens.
        /// </summary>
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color GreenYellow { get { return new Color(173, 255, 47); } }
        public static Color LightBlue { get { return new Color(173, 216, 230); } }
        public static Color LightGoldenrod { get { return new Color(238, 221, 130); } }
        public static Color LightGray { get { return new Color(211, 211, 211); } }
        public static Color LightGreen { get { return new Color(144, 238, 144); } }
        public static Color LightSlateGray { get { return new Color(119, 136, 153); } }
        public static Color LightSteelBlue { get { return new Color(176, 196, 222); } }
        public static Color LimeGreen { get { return new Color(50, 205, 50); } }
        /// <summary>
        /// Magenta is full red plus full blue; Violet further down, (238, 130, 238), is the lighter
        /// shade.
        /// </summary>
        public static Color Magenta { get { return new Color(255, 0, 255); } }
        public static Color MediumPurple { get { return new Color(147, 112, 219); } }
        public static Color Orange { get { return new Color(255, 165, 0); } }
        public static Color OrangeRed { get { return new Color(255, 69, 0); } }
        public static Color Purple { get { return new Color(128, 0, 128); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color SkyBlue { get { return new Color(135, 206, 235); } }
        public static Color SpringGreen { get { return new Color(0, 255, 127); } }
        public static Color SteelBlue { get { return new Color(70, 130, 180); } }
        public static Color Violet { get { return new Color(238, 130, 238); } }
        /// <summary>
        /// White matches what new Color("FFFFFF") builds: 255 on all three channels, with alpha 255
        /// because the string has six digits.
        /// </summary>
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color WhiteSmoke { get { return new Color(245, 245, 245); } }
        /// <summary>
        /// Yellow is full red plus full green with no blue.
        /// </summary>
        public static Color Yellow { get { return new Color(255, 255, 0); } }
    }
}
