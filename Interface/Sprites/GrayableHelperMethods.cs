namespace Imagine.Interface.Sprites
{
    /// <summary>
    /// The public gray operations of every IGrayable. The implementers supply only the raw
    /// _Gray/_Ungray; these keep IsGrayed in step with them.
    /// </summary>
    public static class GrayableHelperMethods
    {
        public static void Gray(this IGrayable grayable)
        {
            grayable._Gray();
            grayable.IsGrayed = true;
        }

        public static void Ungray(this IGrayable grayable)
        {
            grayable._Ungray();
            grayable.IsGrayed = false;
        }
    }
}
