/*
 * Builds a question whose answers the student toggles on and off, any number at a time, on top of
 * a multiple-correct sub-component created by a factory. The constructor wraps the strings as
 * question and answer data, sets fonts and widths, and stacks the answers under the question. Only
 * then does it create one hidden rectangle per answer, because each rectangle takes its size from
 * that answer. Presses on answer boxes and on answer texts both reach OnAnswerSelected. Grading,
 * scoring and the retry and reveal steps all work on the sub-component's answer indices, which the
 * rectangle list shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.ReadingAce;
using QuaviTix;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Manager;
using PressEventArgs = Imagine.Interface.Manager.PressEventArgs;
using Imagine.Activities.Extensions;

namespace Imagine.Activities.ReadingAce.QuestionManagers
{
	internal class RAQ_MultipleCorrect : ReadingAceQuestion
	{
        private const string DICT_STRING = "Default";

        protected readonly IMultipleCorrect _subComponent;
        private readonly List<IRectangleSprite> _fakeHighlights = new List<IRectangleSprite>(); 

        public RAQ_MultipleCorrect(IMediaSet mediaSet, IFactory componentFactory, IMultipleCorrectFactory m, string question, IEnumerable<string> answers, IEnumerable<string> correctAnswers, IAudioManager audioManager = null)
            : base(mediaSet, componentFactory, audioManager)
		{
            // The question is stored under DICT_STRING, and the same key retrieves its text part
            // later.
            var p = new Dictionary<string, Question>
            {
                {DICT_STRING, new Question(question, null, null, null, null, null, null, null, null)}
            };

            // An answer is flagged correct when its string appears in correctAnswers, so repeated
            // strings are all flagged.
            var candidate = new List<Answer>(answers.Select(s => new Answer(correctAnswers.Contains(s), s, null, null, null, null, null, null, null, null)));

            var data = new MultCorrectData(p, candidate)
            {
                MediaSet = mediaSet,
                Width = 315,
                QuestionAreaWidth = 285,
                AnswerAreaWidth = 315,
                QuestionBoxName = BLANK_SPRITE,
                QuestionBoxHighlightName = BLANK_SPRITE,
                QuestionBoxDimName = BLANK_SPRITE,
                AnswerBoxName = GetBoxMark(),
                AnswerBoxHighlightName = GetBoxSelectedMark(),
                AnswerBoxDimName = GetBoxMark(),
                CorrectBoxName = CORRECT_MARK,
                IncorrectBoxName = INCORRECT_MARK,
                Orientation = Orientation.ICC_X_AXIS,
                Randomize = true
            };

            _subComponent = m.CreateWithMediaset(data);
            _subComponent.ChangeParentTo(ContainerSprite);

            _subComponent.QuestionBox.Location = new Point(0, 0);
            _subComponent.GetQuestionPart<IText>(DICT_STRING).Width = 285;
            _subComponent.GetQuestionPart<IText>(DICT_STRING).FontFamily = FontFamily.Verdana;
            _subComponent.GetQuestionPart<IText>(DICT_STRING).FontSize = 20;
            // Measured after width and font are set, so the height reflects wrapping at 285
            // pixels.
            _subComponent.QuestionAreaHeight = (uint) _subComponent.GetQuestionPart<IText>(DICT_STRING).Height;
            _subComponent.QuestionBox.Height = (uint) _subComponent.GetQuestionPart<IText>(DICT_STRING).Height;
            _subComponent.ShowQuestionPart(DICT_STRING);

            double yAnswerPos = 0;
            // Fonts and widths are set on every text first, so the heights used for stacking below
            // are final; Height only ever grows, up to NaturalHeight.
            foreach (IText textpart in _subComponent.AnswerTexts)
            {
                textpart.FontFamily = FontFamily.Verdana;
                textpart.FontSize = 20;
                textpart.Location = new Point(35, 0);
                textpart.Width = 280;
                textpart.Height = Math.Max(textpart.Height, textpart.NaturalHeight);

                textpart.TextAlignment = TextAlignment.Left;
                textpart.VerticalContentAlignment = VerticalContentAlignment.Top;
            }

            // The i-th answer sprite is paired with the i-th text. Example: text heights 24, 48
            // and 24 place the answers at y 0, 24 and 72, giving yAnswerPos 96.
            for (int i = 0; i < _subComponent.Answers().Count; i++)
            {
                ISprite answer = _subComponent.Answers()[i];
                IText answerText = _subComponent.AnswerTexts.ToArray()[i];

                answer.Location = new Point(0, yAnswerPos);
                

                yAnswerPos += answerText.Height;
            }

            // Places the answers directly below the question area.
            _subComponent.AnswerAreaLocation = new Point(0, _subComponent.QuestionAreaHeight);
            _subComponent.AnswerAreaHeight = (uint) yAnswerPos;

            _subComponent.EnableAnswers();
            _subComponent.AnswerSelected += OnAnswerSelected;
            _subComponent.ShowAnswerArea();

            // Text presses are enabled too, so a press on the words toggles the answer just as a
            // press on its box does.
            foreach (IText textpart in _subComponent.AnswerTexts)
            {
                textpart.Enable();
                textpart.Pressed += OnAnswerTextSelected;
            }

            // The container takes the combined height of the question and answer areas.
            ContainerSprite.Height = _subComponent.Height = _subComponent.QuestionAreaHeight + _subComponent.AnswerAreaHeight;

            Question = _subComponent.GetQuestionPart<IText>(DICT_STRING);
            Question.SetHighlightColor(TEXT_HIGHLIGHT_COLOR);
            _subComponent.AnswerTexts.ToList().ForEach(x => x.SetHighlightColor(TEXT_HIGHLIGHT_COLOR));

            List<ISprite> answers2 = AllAnswers;
            // Rectangles are added in the same order as AllAnswers, so _fakeHighlights[i] belongs
            // to answer i.
            foreach (IRectangleSprite fake in answers2.Select(answer => componentFactory.RectangleFactory.Create(new Rect(0, 0, answer.Width, answer.Height), answer)))
            {
                fake.ZIndex = -1;
                fake.SetColor(FILL_HIGHLIGHT_COLOR);
                fake.Visible = false;
                _fakeHighlights.Add(fake); 
            }
        }

	    /// <summary>
	    /// The list properties return new lists each time, so callers can change them without
	    /// touching the sub-component's own collections.
	    /// </summary>
	    public override List<ISprite> AllAnswers
	    {
	        get { return new List<ISprite>(_subComponent.Answers()); }
	    }

        public override List<int> CorrectAnswers
        {
            get { return new List<int>(_subComponent.CorrectAnswers()); }
        }

        public override List<int> ResponseAnswers
        {
            get { return new List<int>(_subComponent.SelectedAnswers()); }
        }

        public override List<ISprite> CorrectMarks
	    {
            get { return new List<ISprite>(_subComponent.CorrectSprites); }
	    }

	    public override List<ISprite> IncorrectMarks
	    {
            get { return new List<ISprite>(_subComponent.IncorrectSprites); }
	    }

	    public override bool IsAnswered()
        {
            return _subComponent.SelectedAnswers().Any();
	    }
	
		public override bool IsResponseCorrect()
		{
            // Requires both sub-component flags to hold.
            return _subComponent.AllCorrect && _subComponent.NoneIncorrect;
		}

        public override bool GradeAndReport()
		{
            // Correctness is read before GradeSelectedAnswers shows the marks; Finished becomes
            // true only on a correct response.
            bool isCorrect = IsResponseCorrect();

            _subComponent.GradeSelectedAnswers(true);

		    Finished = isCorrect;

            return isCorrect;
        }

		public override short[] GetScoring()
		{
			// Each answer counts as one decision, less one for each wrong pick and one for each
			// missed correct answer. Example: 4 answers, correct {0,2}, chosen {0,1} gives 4 - 1 -
			// 1 = 2, returned as {2, 4}.
			int correct = AllAnswers.Count;
            correct -= ResponseAnswers.Count(x => !CorrectAnswers.Contains(x));
            correct -= CorrectAnswers.Count(x => !ResponseAnswers.Contains(x));

			return new short[] { ( short )correct, ( short )AllAnswers.Count };
		}

        public override void ForceCorrectAnswers()
	    {
	        // Every answer is first cleared of grade, dimming and highlights, then falls into one
	        // of three cases.
	        for (int i = 0; i < AllAnswers.Count(); i++)
	        {
                _subComponent.ClearAnswerGrade(i);
	            _subComponent.Answers()[i].Opacity = 1;
                _subComponent.AnswerTexts.ElementAt(i).UnHighlightAllText();
                FakeUnhighlightBox(i); 

                // A correctly chosen answer is shown graded correct and locked.
                if (ResponseAnswers.Contains(i) && CorrectAnswers.Contains(i))
	            {
                    _subComponent.GradeAnswer(i, true, true);
	                _subComponent.DisableAnswer(i);
	            }
                else if (CorrectAnswers.Contains(i))
	            {
                    // A correct answer the student missed gets a highlighted box and text and
                    // stays pressable.
                    FakeHighlightBox(i);
                    _subComponent.AnswerTexts.ElementAt(i).HighlightAllText();
                    _subComponent.EnableAnswer(i);
	            }
	            else
	            {
	                // Any other answer is deselected and locked.
	                _subComponent.DeselectAnswer(i);
                    _subComponent.DisableAnswer(i);
	            }
	        }
	    }

	    public override void ShowCorrectAnswers()
	    {
	        // Clears earlier grades and selections so that only the correct answers end up
	        // selected and graded.
	        ResetSelections();

	        foreach (int index in _subComponent.CorrectAnswers())
	        {
                _subComponent.SelectAnswer(index);
	        }

	        _subComponent.GradeSelectedAnswers(true);

	        Finished = true;
	    }

        public override void PrepareForNextAttempt()
        {
            List<int> usedIndices = new List<int>();
            // A visible correct or incorrect mark at index i means answer i was graded in the last
            // attempt, assuming the mark lists follow answer order.
            usedIndices.AddRange(CorrectMarks.Select((x, i) => i).Where(x => CorrectMarks[x].Visible));
            usedIndices.AddRange(IncorrectMarks.Select((x, i) => i).Where(x => IncorrectMarks[x].Visible));

            foreach (int index in usedIndices)
            {
                // Every graded answer is locked. Wrong ones also lose their mark and are dimmed to
                // 0.25, while correct ones keep theirs.
                _subComponent.DisableAnswer(index);
                _subComponent.AnswerTexts.ElementAt(index).UnHighlightAllText();
                FakeUnhighlightBox(index);
                
                if (!CorrectAnswers.Contains(index))
                {
                    _subComponent.ClearAnswerGrade(index);
                    _subComponent.Answers()[index].Opacity = 0.25;
                }
            }
        }

	    public override void ResetSelections()
	    {
            // Undoes grading, selection, dimming and both kinds of highlight, and enables all
            // answers again.
            _subComponent.ClearAllAnswerGrades();

            _subComponent.DeselectAllAnswers();
            _subComponent.UnhighlightAnswers();

	        _subComponent.EnableAnswers();

            _subComponent.Answers().ToList().ForEach(x => x.Opacity = 1);
            _subComponent.AnswerTexts.ToList().ForEach(x => x.UnHighlightAllText());
            FakeUnhighlightBoxes(); 
	    }

        public override ReadingAceQuestionType GetQuestionType()
	    {
	        return ReadingAceQuestionType.MultipleCorrect;
	    }

        protected override IEnumerable<string> GetHintAudio()
	    {
	        return HINT_MULTIPLE_CORRECT;
	    }

        public override void Dispose()
	    {
            // Unhooks every handler attached in the constructor before the base class disposes.
            _subComponent.AnswerSelected -= OnAnswerSelected;

            foreach (IText textpart in _subComponent.AnswerTexts)
            {
                textpart.Pressed -= OnAnswerTextSelected;
            }

	        base.Dispose();
	    }

	    public override WaitEvent[] Download()
		{
            // Adds the sub-component's wait event to those of the base class.
            var e = new List<WaitEvent> (base.Download());
            e.Add((WaitEvent) ((IDownloadable) _subComponent).Download());
            return e.ToArray();
		}

        private void OnAnswerTextSelected(object sender, PressEventArgs e)
        {
            // Looks up which answer text was pressed; when no match gives -1, OnAnswerSelected
            // throws.
            int index = _subComponent.AnswerTexts.ToList().IndexOf(x => x == (sender as IText), 0);
            OnAnswerSelected(sender, new AnswerSelectedEventArgs(null, index));
        }

        protected virtual void OnAnswerSelected(object sender, AnswerSelectedEventArgs answerSelectedEventArgs)
		{
            var index = answerSelectedEventArgs.Index;
            if (index != -1)
            { 
				// Toggles first, then highlights the answer to match its new selected state.
				_subComponent.ToggleAnswer(index);
                if (_subComponent.IsAnswerSelected(index))
                {
                    _subComponent.HighlightAnswer(index);
                }
				else
                {
	                _subComponent.UnhighlightAnswer(index);
                }
            }
            else
            {
				throw new ArgumentException(
					"OnAnswerSelected called from illegal object: " + sender);
            }
        }


	    protected virtual string GetBoxMark()
	    {
            return BOX_MARK;
	    }

        protected virtual string GetBoxSelectedMark()
	    {
            return BOX_SELECTED_MARK;
        }

        public void FakeHighlightBoxes()
        {
            AllAnswers.Select((x, i) => i).ToList().ForEach(FakeHighlightBox); 
        }

        public void FakeHighlightBox(int index)
        {
            // Out-of-range indices are ignored, so the default of -1 on FakeUnhighlightBox makes a
            // call with no argument do nothing.
            if (index < 0 || index >= _fakeHighlights.Count)
            {
                return;
            }
            _fakeHighlights[index].Visible = true;
        }

        public void FakeUnhighlightBoxes()
        {
            AllAnswers.Select((x, i) => i).ToList().ForEach(FakeUnhighlightBox); 
        }

        public void FakeUnhighlightBox(int index = -1)
        {
            if (index < 0 || index >= _fakeHighlights.Count)
            {
                return;
            }
            _fakeHighlights[index].Visible = false;
        }
	}
}
