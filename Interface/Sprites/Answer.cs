namespace Imagine.Interface.Sprites
{
    /// <summary>
    /// One answer of a multiple choice component: whether it is correct, its text, and the media
    /// that go with it (by name, or as an already made sprite).
    /// </summary>
    public class Answer
    {
        public Answer(bool isCorrect, string text, string audioMediaName = null, string graphicMediaName = null,
            IGraphic graphicMedia = null, string animationMediaName = null, IAnimation animationMedia = null,
            string videoMediaName = null, IVideo videoMedia = null, string additionalText = null)
        {
            IsCorrect = isCorrect;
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

        public bool IsCorrect { get; set; }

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
