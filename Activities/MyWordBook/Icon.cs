/*
 * Holds one word-book entry's display pieces: graphics, an animation, a text object and two
 * sentence audios. Most assets sit beside a string name, which keeps the name with the loaded
 * object.
 */
using Imagine.Interface.Sprites;

namespace Imagine.Activities.MyWordBook
{
    public class Icon
    {
        public IGraphic Image { get; set; }
        public IAnimation IAnimation { get; set; }
        public string Name { get; set; }

        public IGraphic BackgroundGraphic { get; set; }
        public string BackgroundGraphicName { get; set; }

        public IGraphic FrameGraphic { get; set; }
        public string FrameGraphicName { get; set; }

        public IGraphic FrameHighlight { get; set; }
        public string FrameHighlightName { get; set; }

        /// <summary>
        /// A flag kept beside both Image and IAnimation.
        /// </summary>
        public bool IsAnimation { get; set; }

        public string DisplayTextString { get; set; }
        public IText DisplayText { get; set; }

        public IAudio Sentence1Audio { get; set; }
        public string Sentence1AudioName { get; set; }

        public IAudio Sentence2Audio { get; set; }
        public string Sentence2AudioName { get; set; }

        public IRectangleSprite FrameRectangle { get; set; }
    }
}
