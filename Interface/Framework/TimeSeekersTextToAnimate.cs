namespace Imagine.Interface.Framework
{
    /// <summary>
    /// A word to animate and its audio.
    /// </summary>
    public class TimeSeekersTextToAnimate
    {
        public string Word { get; set; }
        public string Audio { get; set; }
    }
}
