/*
 * Builds a book's cover page with up to three optional graphics: title, author and illustrator.
 * Each one is created only when the media set holds a graphic of that name. Download creates each
 * present graphic with a highlight child, places it, wires its press handler and pairs it with
 * audio whose start and stop toggle the highlight. Update lays the page out once, after everything
 * reports downloaded, adding the present graphics as page items before the base layout. ReadPage
 * plays the three audios as one sequence, and pressing a single graphic plays only that graphic's
 * audio.
 */
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using System;
using Imagine.Activities;
using Imagine.Interface;

namespace Assets.Source.Framework.Components.Implementation
{
    public class CoverPage : Page
    {
        /// <summary>
        /// Each name serves as a media key for both graphic and audio, and is also the MediaName
        /// that CoverPressed switches on; each highlight variant is created as a child of its plain
        /// graphic.
        /// </summary>
        private const string Title = "title";
        private const string Title_Hi = "title_highlight";
        private const string Author = "author";
        private const string Author_Hi = "author_highlight";
        private const string Illustrator = "illustrator";
        private const string Illustrator_Hi = "illustrator_highlight";

        private readonly Point _titleLocation;
        private readonly Point _authorLocation;
        private readonly Point _illustratorLocation;

        /// <summary>
        /// Taken only around Layout in Update.
        /// </summary>
        private readonly object _lockObject = new object();

        private IGraphic _title;
        private IGraphic _author;
        private IGraphic _illustrator;

        private IAudio _titleAudio;
        private IAudio _authorAudio;
        private IAudio _illustratorAudio;
        private AudioSequence _coverAudioSequence;

        /// <summary>
        /// Passed to every GraphicBookItem in Layout; Download still enables each graphic and wires
        /// CoverPressed whatever this value is.
        /// </summary>
        private bool _isClickable;

        public CoverPage(GameObjectBase gameObject,
                         ILogger logger,
                         PageData pageData,
                         Point titleLocation,
                         Point authorLocation,
                         Point illustratorLocation,
                         IMediaSet mediaSet,
                         IGraphicFactory graphicFactory,
                         ISelectableTextFactory selectableTextFactory,
                         IAudioFactory audioFactory,
                         IAudioManager audioManager,
                         IAudioSyncHighlighterFactory audioSyncHighlighterFactory,
                         IRectangleFactory rectangleFactory,
                         ITextFactory textFactory,
                         bool allWordsClickable,
                         ISprite parent,
                         int numPagesInBook,
                         bool isClickable = true)
            : base(gameObject, logger, pageData, mediaSet, graphicFactory, selectableTextFactory, audioFactory, audioManager, audioSyncHighlighterFactory, rectangleFactory, textFactory, allWordsClickable, parent, numPagesInBook, false)
        {
            _authorLocation = authorLocation;
            _illustratorLocation = illustratorLocation;
            _titleLocation = titleLocation;
            _isClickable = isClickable;
        }

        public override DownloadWaitEvent Download()
        {
            // The base download's own event is dropped; the returned event wraps this page, so the
            // IsDownloaded override below, which includes the base result, decides when it
            // finishes.
            base.Download();

            if (_mediaSet.Graphics.ContainsKey(Title))
            {
                _title = _graphicFactory.Create(_mediaSet, Title, _pageContainer, false);
                // The highlight graphic is attached to the title graphic and not stored, so it is
                // reached only through its parent.
                _graphicFactory.Create(_mediaSet, Title_Hi, _title, false);
                _title.Location = _titleLocation;
                _title.Pressed += CoverPressed;
                _title.Enable();

                // Audio is created only when its graphic exists, so an absent graphic also leaves
                // its audio null.
                _titleAudio = _audioFactory.Create(_mediaSet, Title);
                // Because highlighting follows the audio events, it works the same whether the
                // audio is played by the ReadPage sequence or by a press.
                _titleAudio.Started += (sender, args) => _title.Highlight();
                _titleAudio.Stopped += (sender, args) => _title.Unhighlight();
            }

            if (_mediaSet.Graphics.ContainsKey(Author))
            {
                _author = _graphicFactory.Create(_mediaSet, Author, _pageContainer, false);
                _graphicFactory.Create(_mediaSet, Author_Hi, _author, false);
                _author.Location = _authorLocation;
                _author.Pressed += CoverPressed;
                _author.Enable();

                _authorAudio = _audioFactory.Create(_mediaSet, Author);
                _authorAudio.Started += (sender, args) => _author.Highlight();
                _authorAudio.Stopped += (sender, args) => _author.Unhighlight();
            }

            if (_mediaSet.Graphics.ContainsKey(Illustrator))
            {
                _illustrator = _graphicFactory.Create(_mediaSet, Illustrator, _pageContainer, false);
                _graphicFactory.Create(_mediaSet, Illustrator_Hi, _illustrator, false);
                _illustrator.Location = _illustratorLocation;
                _illustrator.Pressed += CoverPressed;
                _illustrator.Enable();

                _illustratorAudio = _audioFactory.Create(_mediaSet, Illustrator);
                _illustratorAudio.Started += (sender, args) => _illustrator.Highlight();
                _illustratorAudio.Stopped += (sender, args) => _illustrator.Unhighlight();
            }

            return new DownloadWaitEvent(this);
        }

        protected override void Update()
        {
            // Runs on each Update until layout has happened, and lays out only after every present
            // cover graphic, its audio and the base page report downloaded.
            if (!_isLayedOut && IsDownloaded)
            {
                lock (_lockObject)
                {
                    Layout();
                }
            }
        }

        protected override void Layout()
        {
            // Ratio of the default page width to the background's natural width, handed to each
            // cover item so it is sized with the background.
            var backgroundSizeScale = DefaultPageWidth / Background.NaturalWidth;

            // Items are added before base.Layout so the base layout includes them.
            if (_title != null)
                _pageItems.Add(new GraphicBookItem(_title, null, backgroundSizeScale, _isClickable));
            if (_author != null)
                _pageItems.Add(new GraphicBookItem(_author, null, backgroundSizeScale, _isClickable));
            if (_illustrator != null)
                _pageItems.Add(new GraphicBookItem(_illustrator, null, backgroundSizeScale, _isClickable));

            base.Layout();
        }

        public override PageReadWaitEvent ReadPage(AudioHighlightOption audioHighlightOption)
        {
            // Cleared again in CoverAudioSequenceOnStopped once the sequence ends.
            _readingPage = true;

            // A new sequence is built on every call, in the fixed order title, author,
            // illustrator.
            _coverAudioSequence = new AudioSequence(_titleAudio, _authorAudio, _illustratorAudio);
            _coverAudioSequence.Stopped += CoverAudioSequenceOnStopped;

            var waitEvent = new PageReadWaitEvent(this);
            _audioManager.Play(_coverAudioSequence);
            return waitEvent;
        }

        private void CoverAudioSequenceOnStopped(object sender, AudioSequenceEventArgs audioSequenceEventArgs)
        {
            // The handler removes itself, so a sequence that has finished no longer calls into
            // this page; the next ReadPage subscribes its own new sequence.
            _coverAudioSequence.Stopped -= CoverAudioSequenceOnStopped;
            _readingPage = false;
        }

        private void CoverPressed(object sender, PressEventArgs pressEventArgs)
        {
            // Only the three plain cover graphics subscribe to this handler, so their media names
            // select the audio; any other name reaches the default branch and throws.
            var graphic = sender as IGraphic;
            switch (graphic.MediaName)
            {
                case Title:
                    _audioManager.Play(_titleAudio);
                    break;
                case Author:
                    _audioManager.Play(_authorAudio);
                    break;
                case Illustrator:
                    _audioManager.Play(_illustratorAudio);
                    break;
                default:
                    throw new InvalidOperationException("Audio media name not found for cover item");
            }
        }

        public override bool IsDownloaded
        {
            get
            {
                // Starts true and ANDs in only the parts that exist, so missing parts never block.
                // For example, a cover with only a title waits on the title graphic, the title
                // audio and the base page.
                var isDownloaded = true;

                if (_title != null)
                    isDownloaded &= _title.IsDownloaded;
                if (_titleAudio != null)
                    isDownloaded &= _titleAudio.IsDownloaded;
                if (_author != null)
                    isDownloaded &= _author.IsDownloaded;
                if (_authorAudio != null)
                    isDownloaded &= _authorAudio.IsDownloaded;
                if (_illustrator != null)
                    isDownloaded &= _illustrator.IsDownloaded;
                if (_illustratorAudio != null)
                    isDownloaded &= _illustratorAudio.IsDownloaded;

                isDownloaded &= base.IsDownloaded;

                return isDownloaded;
            }
        }
    }
}
