namespace QuaviTix.Effects
{
    /// <summary>
    /// Effect settings that control how much an image is blurred.
    /// </summary>
    public class BlurEffect : IEffect
    {
        /// <summary>
        /// The amount of blur in the horizontal direction
        /// </summary>
        public float BlurAmount { get; set; }
    }
}
