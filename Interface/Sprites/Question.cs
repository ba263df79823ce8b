namespace Imagine.Interface.Sprites
{
    /// <summary>
    /// One part of a question shown by a multiple choice component: a text, and the names of the
    /// audio, graphic, animation and video media that go with it. A medium may be given as an
    /// already made sprite instead of by name.
    /// </summary>
    public class Question
    {
        public Question(string text = null, string audioMediaName = null, string graphicMediaName = null,
            IGraphic graphicMedia = null, string animationMediaName = null, IAnimation animationMedia = null,
            string videoMediaName = null, IVideo videoMedia = null, string additionalText = null)
        {
            Text = text;
            AudioMediaName = audioMediaName;
            GraphicMediaName = graphicMediaName;
            GraphicMedia = graphicMedia;
            AnimationMediaName = animationMediaName;
            AnimationMedia = animationMedia;
            VideoMediaName = videoMediaName;
            VideoMedia = videoMedia;
            AdditionalText = additionalText;
        }

        public string Text { get; set; }

        public string AudioMediaName { get; set; }

        public string GraphicMediaName { get; set; }

        public IGraphic GraphicMedia { get; set; }

        public string AnimationMediaName { get; set; }

        public IAnimation AnimationMedia { get; set; }

        public string VideoMediaName { get; set; }

        public IVideo VideoMedia { get; set; }

        public string AdditionalText { get; set; }
    }
}
