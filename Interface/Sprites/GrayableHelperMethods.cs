namespace Imagine.Interface.Sprites
{
    /// <summary>
    /// The public gray operations of every IGrayable. The implementers supply only the raw
    /// _Gray/_Ungray; these keep IsGrayed in step with them. The flag is set only when it is not
    /// already so: a text's IsGrayed setter grays or ungrays it, which comes back here.
    /// </summary>
    public static class GrayableHelperMethods
    {
        public static void Gray(this IGrayable grayable)
        {
            grayable._Gray();
            if (!grayable.IsGrayed)
                grayable.IsGrayed = true;
        }

        public static void Ungray(this IGrayable grayable)
        {
            grayable._Ungray();
            if (grayable.IsGrayed)
                grayable.IsGrayed = false;
        }
    }
}
