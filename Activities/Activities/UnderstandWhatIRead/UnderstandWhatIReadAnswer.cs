/*
 * One answer row of a multiple-choice question: a rectangle container holding a radio button and
 * the answer text, plus a speaker button and a dynamic audio clip when the owning question plays
 * QA audio. The constructor copies highlight colour, width and the audio flag from the question,
 * so those must already be set on it. Callers use Download, then Layout, which positions the
 * children and attaches the press handlers, and finally Dispose, which detaches them. A press on
 * the container is handed back to the question's SelectAnswer, and a press on the speaker raises
 * SpeakerPressed and plays the clip.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Activities.UnderstandWhatIRead
{
    public class UnderstandWhatIReadAnswer : IDisposable
    {
        /// <summary>
        /// Optional. Only the speaker press handler uses it.
        /// </summary>
        readonly IAudioManager _audioManager;
        readonly IRectangleSprite _answerContainer;
        readonly IButtonSprite _radioButton;
        readonly IButtonSprite _speakerButton;
        readonly IText _answerText;
        readonly IAudio _answerAudio;

        readonly Color _highlightColor;
        readonly int _questionWidth;

        readonly UnderstandWhatIReadQuestion _question;

        /// <summary>
        /// When false, _speakerButton and _answerAudio are never created and stay null, so every
        /// use of them is guarded by this flag.
        /// </summary>
        readonly bool _playsQaAudio;
        
        public event EventHandler<PressEventArgs> SpeakerPressed;


        public IButtonSprite SpeakerButton
        {
            get { return _speakerButton; }
        }


        public IButtonSprite RadioButton
        {
            get { return _radioButton; }
        }

        public IAudio AnswerAudio
        {
            get { return _answerAudio; }
        }

        public IText AnswerText
        {
            get { return _answerText; }
        }

        public IRectangleSprite AnswerContainer
        {
            get { return _answerContainer; }
        }

        public Point Location
        {
            get { return _answerContainer.Location; }
            set { _answerContainer.Location = value; }
        }

        public double Height
        {
            // Row height is the taller of the leading button and the text. The radio button counts
            // only when there is no speaker. For example, with a 40-high speaker and 60-high
            // wrapped text the row is 60. The value is recomputed on each read, so it follows the
            // text's current wrapped height.
            get { return Math.Max(_playsQaAudio ? _speakerButton.Height : _radioButton.Height, _answerText.Height); }
        }

        public bool Visible
        {
            get { return _answerContainer.Visible; }
            set { _answerContainer.Visible = value; }
        }

        public bool IsGrayed
        {
            get { return _answerText.IsGrayed; }
        }
        
        /// <summary>
        /// answerNum is the zero-based data index of the answer. The audio name adds one, so answer
        /// 0 of question "q3" loads "answer.q3.1".
        /// </summary>
        public UnderstandWhatIReadAnswer (IMediaSet mediaSet,
                                            IFactory factory,
                                            string answerText,
                                            uint fontSize,
                                            int answerNum,
                                            UnderstandWhatIReadQuestion question,
                                            ISprite parentSprite = null,
                                            IAudioManager audioManager = null)
        {
            _audioManager = audioManager;
            _highlightColor = question.HighlightColor;
            _questionWidth  = question.QuestionWidth;

            _question       = question;
            _playsQaAudio   = question.PlaysQaAudio;

            _answerContainer = factory.RectangleFactory.Create(parentSprite);

            _radioButton   = factory.ButtonFactory.Create(mediaSet, "radioButton", "radioButtonSelected", "radioButtonGray", _answerContainer);
            _answerText    = factory.TextFactory.Create(answerText, _answerContainer);

            _answerText.FontSize = fontSize;
           
            if(_playsQaAudio)
            {
                _speakerButton = factory.ButtonFactory.Create(mediaSet, "speakerButton", "speakerButtonDown", "speakerButtonDown", _answerContainer);
                var filename = "answer." + question.QuestionName + "." + (answerNum + 1);
                _answerAudio   = factory.AudioFactory.Create(mediaSet, filename, AudioType.Dynamic);
            }
        }

        /// <summary>
        /// Downloads the radio button first, then the speaker and audio when QA audio plays. The
        /// question collects these into its own list.
        /// </summary>
        public WaitEvent[] Download()
        {
            var events = new List<WaitEvent>
                           {
                               _radioButton.Download()
                           };

            if(_playsQaAudio)
            {
                events.Add(_speakerButton.Download());
                events.Add(_answerAudio.Download());
            }
            
            return events.ToArray();
        }

        /// <summary>
        /// Lays the row out left to right: an optional speaker at the origin, then the radio
        /// button, then text filling the rest of the question width. The gap between pieces is half
        /// the question's LayoutBuffer. For example, with a buffer of 10, a 40-wide speaker and a
        /// 24-wide scaled radio, the radio sits at x 45 and the text starts at 74.
        /// </summary>
        public void Layout()
        {
            double xDelta = 0;
            var layoutBuffer = _question.LayoutBuffer / 2;

            if(_playsQaAudio)
            {
                _speakerButton.Location = Point.Origin;
                _speakerButton.PressEnded += SpeakerButtonOnPressEnded;
                _speakerButton.Enable();

                xDelta = _speakerButton.Width + layoutBuffer;
            }

            // The radio button takes no input itself. Selection comes only from the container's
            // press handler attached below.
            _radioButton.Disable();
            // Scaled before its width is read, so the text offset uses the reduced width.
            _radioButton.Resize(0.8);

            _radioButton.Location = new Point(xDelta, 0);

            var x = xDelta + _radioButton.Width + layoutBuffer;

            _answerText.FontFamily = _question.FontFamily;
            _answerText.WordWrap   = true;
            // Width must be set before the text's Height is read below, because wrapping at this
            // width decides the row height.
            _answerText.Width      = _questionWidth - x;
            _answerText.SetHighlightColor(_highlightColor);
            _answerText.Location   = new Point(x, (Height - _answerText.Height) / 2);

            //force the buttons to be centered on the answer text
            _radioButton.Y = (Height - _radioButton.Height) / 2;

            if(_playsQaAudio)
            {
                _speakerButton.Y = (Height - _speakerButton.Height) / 2;
            }

            // The container spans the full question width and row height, so a press anywhere on
            // the row selects it.
            _answerContainer.Resize(_questionWidth, Height);
            _answerContainer.Enable();
            _answerContainer.PressEnded += AnswerContainerOnPressEnded;
        }

        /// <summary>
        /// Handlers are detached before disposal. The audio is disposed on its own because it is
        /// not created under the container.
        /// </summary>
        public void Dispose()
        {
            _answerContainer.PressEnded -= AnswerContainerOnPressEnded;

            if(_playsQaAudio)
            {
                _speakerButton.PressEnded -= SpeakerButtonOnPressEnded;

                _answerAudio.Dispose();
            }

            _answerContainer.Dispose();
        }

        /// <summary>
        /// Re-enables only the container and speaker. The radio button stays disabled as set in
        /// Layout.
        /// </summary>
        public void InputEnable()
        {
            _answerContainer.Enable();

            if(_playsQaAudio)
            {
                _speakerButton.Enable();
            }
        }

        public void InputDisable()
        {
            _answerContainer.Disable();

            if (_playsQaAudio)
            {
                _speakerButton.Disable();
            }
        }

        /// <summary>
        /// Grays the text, which is what IsGrayed reads. The question's EnableInput checks that
        /// flag to keep such rows disabled.
        /// </summary>
        public void VisualDisable()
        {
            _answerText.Gray();
            _radioButton.ShowDepressed();
            _answerContainer.Disable();

            if(_playsQaAudio)
            {
                _speakerButton.Gray();
                _speakerButton.Disable();
            }
        }
        
        /// <summary>
        /// Used by the question's SelectAnswer. VisualDeselect undoes it when another row is
        /// chosen.
        /// </summary>
        public void VisualSelect()
        {
            _radioButton.Highlight();
            Highlight();
        }

        public void VisualDeselect()
        {
            _radioButton.ShowNormal();
            Unhighlight();
        }

        public void Highlight()
        {
            _answerText.Highlight();
        }

        public void Unhighlight()
        {
            _answerText.Unhighlight();
        }

        /// <summary>
        /// The question decides which row was chosen and clears the previous one.
        /// </summary>
        void AnswerContainerOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            _question.SelectAnswer(this, pressEventArgs);
        }

        /// <summary>
        /// Listeners are notified before the clip starts playing.
        /// </summary>
        void SpeakerButtonOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            SpeakerPressed.RaiseEvent(sender, pressEventArgs);
            _audioManager.Play(_answerAudio);
        }
    }
}
