/*
 * Bundles one book page: its background, the clips that read it, and its text, along with the
 * full-size text position and width that IntroToMainIdeaBook restores after shrinking the page to
 * a thumbnail.
 */
using QuaviTix;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.IntroToMainIdea
{
    public class Page
    {
        public IGraphic Background { get; private set; }
        public IAudio[] Audios { get; private set; }
        public IText IText { get; private set; }
        public IText PageNumberText { get; set; }
        public QuaviTix.Point OriginalTextLoc { get; private set; }
        public int OriginalTextWidth { get; private set; }

        public Page(IGraphic background, IAudio[] audios, IText text, QuaviTix.Point textLoc, int textWidth)
        {
            Background = background;
            Audios = audios;
            IText = text;
            // Parenting the text to the background makes it move with the page when it is resized
            // or moved.
            IText.ChangeParentTo(Background);
            IText.WordWrap = true;
            IText.SetColor(255, 255, 255, 255);
            IText.SetHighlightColor(252, 109, 25);
            OriginalTextWidth = textWidth;
            OriginalTextLoc = textLoc;
        }
    }
}
