/*
 * Builds and lays out one question: its text with an optional speaker button and "question.<name>"
 * audio, an optional "graphicOrganizer.<name>" image, and a container holding one
 * UnderstandWhatIReadAnswer row per answer string. _questionAnswers keeps the rows in data order.
 * Layout may shuffle their on-screen order and records the visual-to-data mapping in
 * _visualToAnswerIndex. Rows call SelectAnswer when pressed. It keeps a single current selection
 * by data index, moves the highlight and raises AnswerSelected. The expected order is construct,
 * Download, Layout, then the input and visual methods, and finally Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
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
	public class UnderstandWhatIReadQuestion : IDisposable
	{
		readonly IRandomFactory                  _randomFactory;
		readonly IAudioManager                   _audioManager;
		readonly IButtonSprite                   _questionSpeakerButton;
		readonly IGraphic                        _graphicOrganizer;
		readonly IAudio                          _questionAudio;
		readonly IText                           _questionText;
		readonly IRectangleSprite                _questionContainer;
		readonly IRectangleSprite                _answersContainer;
		/// <summary>
		/// Always in data order; index i here is the i passed to the row's constructor.
		/// </summary>
		readonly List<UnderstandWhatIReadAnswer> _questionAnswers;
		/// <summary>
		/// Filled by Layout using Dictionary.Add, so Layout can run only once per instance; a
		/// second call throws on the repeated visual index.
		/// </summary>
		readonly Dictionary<int, int>            _visualToAnswerIndex;

	    readonly FontFamily _fontFamily;
        readonly Color _highlightColor;
		readonly int              _questionWidth;
        readonly int              _answerMargin;
        readonly int              _layoutBuffer;

		readonly string           _questionName;
		readonly uint             _questionFontSize;
		readonly bool             _shuffleAnswers;
		readonly bool             _hasGraphicOrganizer;
		readonly bool             _playsQaAudio;

		/// <summary>
		/// Data index of the selected row, not its visual position; -1 means nothing is selected.
		/// </summary>
		int _curAnswerSelection = -1;
        
        public event   EventHandler<PressEventArgs> AnswerSelected;
        public event   EventHandler<PressEventArgs> SpeakerPressed;


        public IButtonSprite QuestionSpeakerButton
        {
            get { return _questionSpeakerButton; }
        }

        public IGraphic GraphicOrganizer
        {
            get { return _graphicOrganizer; }
        }

        public IAudio QuestionAudio
        {
            get { return _questionAudio; }
        }

        public IText QuestionText
        {
            get { return _questionText; }
        }

        public IRectangleSprite QuestionContainer
        {
            get { return _questionContainer; }
        }

        public IRectangleSprite AnswersContainer
        {
            get { return _answersContainer; }
        }

        public List<UnderstandWhatIReadAnswer> QuestionAnswers
        {
            get { return _questionAnswers; }
        }

        public Point Location
        {
            get { return _questionContainer.Location; }
            set { _questionContainer.Location = value; }
        }

        public Color HighlightColor
        {
            get { return _highlightColor; }
        }

        public int QuestionWidth
        {
            get { return _questionWidth; }
        }

        public int LayoutBuffer
        {
            get { return _layoutBuffer; }
        }

        public FontFamily FontFamily
        {
            get { return _fontFamily; }
        }

        public string QuestionName
        {
            get { return _questionName; }
        }

        public int SelectedAnswer
        {
            get { return _curAnswerSelection; }
        }

        public bool PlaysQaAudio
        {
            get { return _playsQaAudio; }
        }

        public bool Visible
        {
            get { return _questionContainer.Visible; }
            set { _questionContainer.Visible = value; }
        }

        /// <summary>
        /// The answer rows are built last because their constructor reads HighlightColor,
        /// QuestionWidth, PlaysQaAudio and QuestionName from this object.
        /// </summary>
        public UnderstandWhatIReadQuestion(IMediaSet mediaSet,
                                            IFactory factory,
                                            string questionString,
                                            List<string> questionAnswerStrings,
                                            string questionName,
                                            int questionWidth,
                                            int answerMargin,
                                            uint questionFontSize,
                                            uint answerFontSize,
                                            FontFamily fontFamily,
                                            Color highlightColor,
                                            IRandomFactory randomFactory,
                                            bool playsQaAudio         = false,
                                            bool hasGraphicOrganizer  = false,
                                            bool shuffleAnswers       = true,
                                            ISprite parentSprite      = null,
                                            IAudioManager audioManager = null,
                                            int layoutBuffer = 10)
		{
		    _randomFactory       = randomFactory;
		    _audioManager        = audioManager;
			_questionName        = questionName;
			_highlightColor      = highlightColor;
			_questionWidth       = questionWidth;
            _answerMargin        = answerMargin;
            _layoutBuffer        = layoutBuffer;
			_questionFontSize    = questionFontSize;
			_fontFamily          = fontFamily;
            _shuffleAnswers      = shuffleAnswers;
            _hasGraphicOrganizer = hasGraphicOrganizer;
            _playsQaAudio        = playsQaAudio;

            _questionContainer = factory.RectangleFactory.Create(parentSprite);
            _questionText      = factory.TextFactory.Create(questionString, _questionContainer);

            if (_playsQaAudio)
            {
                _questionSpeakerButton = factory.ButtonFactory.Create(mediaSet, "speakerButton", "speakerButtonDown", "speakerButtonDown", _questionContainer);
			    _questionAudio         = factory.AudioFactory.Create(mediaSet, "question." + _questionName, AudioType.Dynamic);
            }

            if (_hasGraphicOrganizer)
            {
                var graphicName  = "graphicOrganizer." + _questionName;
                _graphicOrganizer = factory.GraphicFactory.Create(mediaSet, graphicName, _questionContainer);
            }

			// Answers sit in their own container inside the question container, so their locations
			// are relative to it.
			_answersContainer = factory.RectangleFactory.Create(_questionContainer);
			_questionAnswers  = new List<UnderstandWhatIReadAnswer>();

			for (var i = 0; i < questionAnswerStrings.Count; i++)
			{
				var answerString = questionAnswerStrings[i];
				// The loop index is the data index. It also becomes the number in each answer's
				// audio name.
				var questionAnswer = new UnderstandWhatIReadAnswer(mediaSet, factory, answerString, answerFontSize, i, this, _answersContainer, audioManager);
				_questionAnswers.Add(questionAnswer);
			}

			_visualToAnswerIndex = new Dictionary<int, int>();
		}

		/// <summary>
		/// Gathers every wait event for this question and all its answer rows into one flat array.
		/// </summary>
		public WaitEvent[] Download()
		{
			var events = new List<WaitEvent>();

			if (_playsQaAudio)
			{
				events.Add(_questionSpeakerButton.Download());
				events.Add(_questionAudio.Download());
			}

		    if (_hasGraphicOrganizer)
		    {
                events.Add(_graphicOrganizer.Download());
		    }

			foreach (var questionAnswer in _questionAnswers)
			{
				events.AddRange(questionAnswer.Download());
			}

			return events.ToArray();
		}

		/// <summary>
		/// Stacks the question vertically. The text goes at the top, the optional graphic below it,
		/// and then the answer rows. y tracks the next free vertical position.
		/// </summary>
		public void Layout()
		{
			_questionText.FontSize   = _questionFontSize;
			_questionText.FontFamily = _fontFamily;
			_questionText.WordWrap   = true;
			_questionText.Width      = _questionWidth;
			_questionText.Location   = Point.Origin;

		    _questionText.SetHighlightColor(_highlightColor);

            if (_playsQaAudio)
            {
                _questionSpeakerButton.PressEnded += QuestionSpeakerButtonOnPressEnded;
                _questionSpeakerButton.Enable();

                // With a width of 600, a 40-wide speaker and a buffer of 10, the text moves to x
                // 50 and narrows to 550.
                var horizontalLayoutBuffer = _questionSpeakerButton.Width + _layoutBuffer;
                _questionText.Width -= horizontalLayoutBuffer;
                _questionText.X += horizontalLayoutBuffer;

                // Read after the width change, so the speaker is centred on the text's final
                // wrapped height.
                _questionSpeakerButton.Location = new Point(0, (_questionText.Height - _questionSpeakerButton.Height) / 2); 
            }

            var y = _questionText.Y + _questionText.Height;
		    if (_playsQaAudio)
		    {
                // A speaker taller than the text gets a negative Y, so its bottom can lie below
                // the text. For example, with text 30 high and speaker 50 high, the speaker Y is
                // -10, its bottom is 40, and y becomes 40.
                y = Math.Max(y, _questionSpeakerButton.Y + _questionSpeakerButton.Height);
		    }

            if (_hasGraphicOrganizer)
            {
                // Only wider graphics are shrunk, by the ratio of the question width to the
                // graphic width. Narrower ones keep their size.
                if (_graphicOrganizer.Width > QuestionWidth)
                {
                    var resizeFactor = QuestionWidth / _graphicOrganizer.Width;
                    _graphicOrganizer.Resize(resizeFactor);
                }

                // Centred horizontally, with a gap of two buffers above and one buffer below.
                _graphicOrganizer.Location = new Point((QuestionWidth - _graphicOrganizer.Width) / 2, y + _layoutBuffer * 2);
                y = _graphicOrganizer.Y + _graphicOrganizer.Height + _layoutBuffer;
            }
            else
            {
                // Without a graphic, the gap before the answers is twice the question font size,
                // so font 24 leaves 48.
                y += (_questionFontSize * 2);
            }

            _answersContainer.Location = new Point(0, y);

			var answerIndices = new List<int>();

			for (var i = 0; i < _questionAnswers.Count; i++)
			{
				answerIndices.Add(i);
			}

            // The shuffle reorders only the index list; _questionAnswers itself keeps data order.
            if (_shuffleAnswers)
            {
                answerIndices.Shuffle(_randomFactory);
            }

			var location = 0.0;
		    
			// Each row is laid out before its Height is read, because the height depends on the
			// text wrapping set up in its Layout. For example, rows 40 and 60 high with a margin
			// of 10 are placed at y 0 and y 50.
			for (var visualIndex = 0; visualIndex < answerIndices.Count; visualIndex++)
			{
				var answerIndex  = answerIndices[visualIndex];
				var questionAnswer   = _questionAnswers[answerIndex];

			    questionAnswer.Location = new Point(0, location);

				questionAnswer.Layout();
				
				location += questionAnswer.Height + _answerMargin;
				
				_visualToAnswerIndex.Add(visualIndex, answerIndex);
			}
		}

		/// <summary>
		/// Maps an on-screen position to a data index. It throws KeyNotFoundException before Layout
		/// has run or when the index is past the last row.
		/// </summary>
		public int GetAnswerAtVisualIndex(int visualIndex)
		{
			return _visualToAnswerIndex[visualIndex];
		}

		/// <summary>
		/// Each answer row detaches and disposes its own parts before the question container is
		/// disposed.
		/// </summary>
		public void Dispose()
		{
            if(PlaysQaAudio)
            {
                _questionSpeakerButton.PressEnded -= QuestionSpeakerButtonOnPressEnded;
                _questionAudio.Dispose();
            }

			foreach (var answer in _questionAnswers)
			{
				answer.Dispose();
			}
			
			_questionContainer.Dispose();
		}

		/// <summary>
		/// The bounds check only rejects a row not in this question, since IndexOf returns -1 for
		/// those. Pressing the selected row again deselects it and then selects it again, which
		/// leaves the same look. The event's sender is the answer row.
		/// </summary>
		public void SelectAnswer(UnderstandWhatIReadAnswer answer, PressEventArgs args)
		{
			var selectedAnswerIndex = _questionAnswers.IndexOf(answer);

			if (selectedAnswerIndex < 0 || selectedAnswerIndex >= _questionAnswers.Count)
				return;

			if (_curAnswerSelection != -1)
			{
				_questionAnswers[_curAnswerSelection].VisualDeselect();
			}

			_curAnswerSelection = selectedAnswerIndex;

			_questionAnswers[_curAnswerSelection].VisualSelect();

		    AnswerSelected.RaiseEvent(answer, args);
		}

        void QuestionSpeakerButtonOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            SpeakerPressed.RaiseEvent(sender, pressEventArgs);
            _audioManager.Play(_questionAudio);
        }

	    /// <summary>
	    /// The enable flag also covers the answer rows, but a grayed row is always disabled, even
	    /// when enable is true.
	    /// </summary>
	    public void EnableInput(bool enable = true)
	    {
            if (PlaysQaAudio)
	        {
	            if (enable)
	            {
	                _questionSpeakerButton.Enable();
	            }
	            else
	            {
	                _questionSpeakerButton.Disable();
	            }
	        }
            foreach (var answer in _questionAnswers)
            {
                if (enable && !answer.IsGrayed)
                {
                    answer.InputEnable();
                }
                else
                {
                    answer.InputDisable();
                }
            }
	    }
        
        /// <summary>
        /// Takes a data index, not a visual one. Use GetAnswerAtVisualIndex to convert a visual
        /// position.
        /// </summary>
        public void VisualDisableAnswer(int answerIndex)
        {
            var answer = _questionAnswers[answerIndex];
            answer.VisualDisable();
        }
        
        /// <summary>
        /// The loop starts at 1, so the answer at data index 0 is the one left untouched. All the
        /// others are either hidden or grayed and disabled.
        /// </summary>
        public void VisualDisableIncorrectAnswers(bool hide)
        {
            for (var i = 1; i < _questionAnswers.Count; i++)
            {
                var answer = _questionAnswers[i];

                if (hide)
                {
                    answer.Visible = false;
                }
                else
                {
                    answer.VisualDisable();
                }
            }
        }

        /// <summary>
        /// Clears only the stored index. The previously selected row keeps its highlight, and the
        /// next SelectAnswer will not deselect it.
        /// </summary>
        public void ResetAnswerSelected()
        {
            _curAnswerSelection = -1;
        }
	}
}
