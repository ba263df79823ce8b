namespace QuaviTix.Effects
{
    /// <summary>
    /// Class for handling the recoloring of eyes and hair.
    /// Involves a saturation offset, which needs to be limited;
    /// a value offset, which can be calculated via the shift;
    /// and a shift, which I call Shift.
    /// </summary>
    public class ColorReplacementEffect : IEffect
    {
        public float SaturationOffset; // in this case, it means the "target saturation" which the pixel's current saturation moves toward.

        /// <summary>
        /// ValueOffset, Shift, LowerLimit and UpperLimit together control how a pixel is recolored.
        /// </summary>
        public float ValueOffset;
        public float Shift;
        public float LowerLimit;
        public float UpperLimit;
    }
}
