/*
 * Wraps one selectable answer box: a button sprite laid over a clickable rectangle, plus the text,
 * picture and audio it currently shows. The rectangle is what gets moved, enabled, dragged and
 * collision-tested; the box is parented to it at the origin, so both move together. Update
 * installs new content, and Clear disposes that content and resets position and state, so one
 * Option can be refilled between rounds. Dispose also releases the box and rectangle. Audio start
 * and stop events drive the highlight until the play count turns that off.
 */
using QuaviTix;
using Imagine.Interface.IO.Input;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.MapaDelCuentoPractica
{
    internal class Option
    {
        /// <summary>
        /// Offsets of the text and picture inside the box; plot options place the picture at a
        /// smaller fixed offset instead.
        /// </summary>
        private const double TextXCoord = 17;
        private const double TextYCoord = 175;
        private const double GraphicXCoord = 25;
        private const double GraphicYCoord = 21;
        private const double TramaGraphicOffset = 4;

        private readonly IButtonSprite _optionBox;
        private readonly IRectangleSprite _clickableRect;
        public IText OptionText;
        public IGraphic OptionPicture;

        /// <summary>
        /// Kept so Clear can return a dragged rectangle to where it was constructed.
        /// </summary>
        private readonly Point _originalLocation;

        private readonly bool _isTramaOption;
        public bool UnhighlightAfterAudio;

        /// <summary>
        /// Completed audio plays since the last Update; together with the language support setting
        /// it decides when audio stops driving the highlight.
        /// </summary>
        private int _timesPlayed;
        
        /// <summary>
        /// The highlight frame sits up and left of the box: by 13 on both axes for plot options, by
        /// 11 and 12 otherwise.
        /// </summary>
        public Option(IButtonSprite box, Point location, IRectangleSprite rect, bool isTramaOption = false)
        {
            _optionBox = box;
            IsCorrect = false;

            _clickableRect = rect;
            _isTramaOption = isTramaOption;
            _originalLocation = location;

            _clickableRect.Location = location;
            _optionBox.ChangeParentTo(_clickableRect, false);
            _optionBox.Location = Point.Origin;
            _optionBox.ButtonHighlight.Location =  isTramaOption ? new Point(-13,-13) :  new Point(-11, -12);

            _clickableRect.PressBegan += ClickableRectOnPressBegan;
            _clickableRect.ZIndex = 1;
        }

        public bool Highlighted { get; set; }

        public bool IsCorrect { get; set; }

        public IAudio GetAudio { get; private set; }

        public IRectangleSprite GetRectangle
        {
            get
            {
                return _clickableRect;
            }
        }

        /// <summary>
        /// Resets the play count and re-enables audio highlighting, so new content starts fresh.
        /// The picture must be non-null because it is reparented without a check; text and audio
        /// may be null.
        /// </summary>
        public void Update(IAudio audio, IText text, IGraphic picture)
        {
            _timesPlayed = 0;

            GetAudio = audio;
            OptionText = text;
            OptionPicture = picture;

            if (GetAudio != null)
            {
                GetAudio.Started += AudioOnStarted;
                GetAudio.Stopped += AudioOnStopped;
            }

            if (OptionText != null)
            {
                OptionText.ChangeParentTo(_optionBox, false);
                OptionText.X = TextXCoord;
                OptionText.Y = TextYCoord;
                OptionText.TextAlignment = TextAlignment.Center;
                OptionText.WordWrap = true;
                // Text is centered and wrapped to 165 units wide, starting at (17, 175) inside the
                // box.
                OptionText.Width = 165;
            }

            OptionPicture.ChangeParentTo(_optionBox, false);
            OptionPicture.Location = _isTramaOption ? new Point(TramaGraphicOffset, TramaGraphicOffset) : new Point(GraphicXCoord, GraphicYCoord);

            UnhighlightAfterAudio = true;
        }

        /// <summary>
        /// Disposes the content but keeps the box and rectangle, so Update can be called again. The
        /// fields keep pointing at the disposed objects until then.
        /// </summary>
        public void Clear()
        {
            _clickableRect.Location = _originalLocation;
            Unhighlight();
            IsCorrect = false;

            if (OptionPicture != null)
                OptionPicture.Dispose();

            if (OptionText != null)
            {
                OptionText.Dispose();
            }

            if (GetAudio != null)
            {
                GetAudio.Dispose();
            }
        }

        public void SetLocation(Point loc)
        {
            _clickableRect.Location = loc;
        }

        public void MakeVisible()
        {
            _optionBox.Visible = true;

            if (OptionText != null)
            {
                OptionText.Visible = true;
            }

            if (OptionPicture != null)
            {
                OptionPicture.Visible = true;
            }
        }

        public void MakeInvisible()
        {
            _optionBox.Visible = false;

            if (OptionText != null)
            {
                OptionText.Visible = false;
            }

            if (OptionPicture != null)
            {
                OptionPicture.Visible = false;
            }
        }

        /// <summary>
        /// Dims box, picture and text to 40% opacity. Requires a picture, as Ungray does.
        /// </summary>
        public void Gray()
        {
            OptionPicture.Gray();
            _optionBox.Gray();
            OptionPicture.Opacity = 0.4;
            _optionBox.Opacity = 0.4;
            if (OptionText != null)
            {
                OptionText.Gray();
                OptionText.Opacity = 0.4;
            }
        }

        public void Ungray()
        {
            _optionBox.Opacity = 1.0;
            _optionBox.Ungray();
            OptionPicture.Opacity = 1.0;
            OptionPicture.Ungray();

            if (OptionText != null)
            {
                OptionText.Opacity = 1.0;
                OptionText.Ungray();
            }
        }

        public void Highlight()
        {
            _optionBox.Highlight();
            Highlighted = true;
        }

        public void Unhighlight()
        {
            _optionBox.Unhighlight();
            Highlighted = false;
        }

        public void Enable()
        {
            _clickableRect.Enable();
        }

        public void Disable()
        {
            _clickableRect.Disable();
        }

        public void Dispose()
        {
            if (OptionText != null)
                OptionText.Dispose();

            if (GetAudio != null)
                GetAudio.Dispose();

            if (OptionPicture != null)
                OptionPicture.Dispose();

            if (_clickableRect != null)
                _clickableRect.Dispose();

            if (_optionBox != null)
                _optionBox.Dispose();
        }

        public void EnableDragging()
        {
            _clickableRect.Dragging.IsEnabled = true;
        }

        public void DisableDragging()
        {
            _clickableRect.Dragging.IsEnabled = false;
        }

        public bool IsCollidingWith(ISprite sprite)
        {
            return _clickableRect.IsCollidingWith(sprite);
        }

        /// <summary>
        /// Under Escuchar, the first play highlights, then unhighlights and leaves the flag set.
        /// The second play does the same and then clears the flag, so later plays leave the
        /// highlight alone. Without Escuchar, the flag clears after the first play.
        /// </summary>
        private void AudioOnStopped(object sender, AudioEventArgs audioEventArgs)
        {
            if (UnhighlightAfterAudio)
                Unhighlight();

            if (Student.LanguageSupportOptions == QuaviTix.Support.LanguageSupportOptions.Escuchar && _timesPlayed == 0)
            {
                _timesPlayed += 1;
            }
            else
            {
                UnhighlightAfterAudio = false;
                _timesPlayed += 1;
            }
        }

        private void AudioOnStarted(object sender, AudioEventArgs audioEventArgs)
        {
            if (UnhighlightAfterAudio)
                Highlight();
        }

        /// <summary>
        /// Pressing only highlights; Unhighlight or Clear removes it.
        /// </summary>
        private void ClickableRectOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            Highlight();
        }
    }
}
