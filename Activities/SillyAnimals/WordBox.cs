/*
 * Builds a word box: a white rectangle holding centred word text, a highlight graphic centred on
 * it, and the word's narration audio. The constructor only creates the parts from WordBoxData.
 * Initialize must run afterwards to colour, size and parent them. Download returns wait events for
 * the media, and Dispose releases the children before the box itself.
 */
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.SillyAnimals
{
    /// <summary>
    /// Describes one box: its rectangle, the media names for the highlight and audio, and the text
    /// it shows.
    /// </summary>
    public class WordBoxData
    {
        public Rect BoxRect { get; set; }
        public string WordBoxHighlightName { get; set; }
        public string WordText { get; set; }
        public string WordAudioName { get; set; }
    }

    public class WordBox
    {
        private readonly IRectangleSprite _targetWordBox;
        private readonly IGraphic _targetWordBoxHighlight;
        private readonly IText _targetWord;
        public IAudio WordAudio { get; set; }

        public WordBox(IMediaSet mediaSet, IRectangleFactory rectangleFactory, IGraphicFactory graphicFactory, 
            ITextFactory textFactory, IAudioFactory audioFactory, WordBoxData boxData)
        {
            // Every part is created with a null parent; the text and highlight are attached to the
            // rectangle later, in Initialize.
            _targetWordBox = rectangleFactory.Create(boxData.BoxRect, null);

            _targetWordBoxHighlight = graphicFactory.Create(mediaSet, boxData.WordBoxHighlightName, null, false);
            _targetWord = textFactory.Create(boxData.WordText, null);

            WordAudio = audioFactory.Create(mediaSet, boxData.WordAudioName, AudioType.Narration, AudioRequirement.Required);
        }
       
        public void Initialize()
        {
            _targetWordBox.SetColor(Colors.White);
            _targetWord.Location = Point.Origin;
            _targetWord.Width = _targetWordBox.Width;
            _targetWord.TextAlignment = TextAlignment.Center;
            _targetWord.ChangeParentTo(_targetWordBox);
            // Subtracting the highlight's relative centre from the box's lines up both centres.
            // For example, a 100-wide box and a 120-wide highlight give an x of 50 - 60 = -10.
            _targetWordBoxHighlight.Location = _targetWordBox.ScreenRect.RelativeCenter - _targetWordBoxHighlight.ScreenRect.RelativeCenter;
            _targetWordBoxHighlight.Visible = false;
            _targetWordBoxHighlight.ChangeParentTo(_targetWordBox);
        }

        public Point Location
        {
            get { return _targetWordBox.Location; }
            set { _targetWordBox.Location = value; }
        }

        public double FontSize
        {
            get { return _targetWord.FontSize; }
            set { _targetWord.FontSize = value; }
        }

        public void Highlight()
        {
            _targetWordBoxHighlight.Visible = true;
        }
        
        public void Unhighlight()
        {
            _targetWordBoxHighlight.Visible = false;
        }


        public WaitEvent[] Download()
        {
            // Only the audio and the highlight graphic are downloaded; the rectangle and the text
            // have no download step here.
            return new WaitEvent[] { ((IDownloadable)WordAudio).Download(), ((IDownloadable)_targetWordBoxHighlight).Download() };
        }

        public void Dispose()
        {
            _targetWord.Dispose();
            _targetWordBoxHighlight.Dispose();
            _targetWordBox.Dispose();
        }
    }
}
