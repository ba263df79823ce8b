/*
 * Runs a drag-to-order reading question: the given answers are numbered 0..n-1 in the order passed
 * in, and that numbering is the correct order. A drag component shows the answers for the learner
 * to rearrange. Grading and feedback are handed to the drag component. The class itself tracks
 * only whether an item has been pressed since the last reset, through the component's PressBegan
 * event, and derives a partial score from pairwise order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.ReadingAce.QuestionManagers
{
	internal sealed class RAQ_Ordering : ReadingAceQuestion
	{
		private readonly IDragToOrder _subComponent;
		/// <summary>
		/// Number of answers, set once in the constructor; it bounds CorrectAnswers and the scoring
		/// denominator.
		/// </summary>
		private int _answerCount;
		/// <summary>
		/// Set by a press on the drag component and cleared by PrepareForNextAttempt and
		/// ForceCorrectAnswers; it is all IsAnswered reports.
		/// </summary>
		private bool _attempted;

		public RAQ_Ordering(IMediaSet mediaSet, IFactory componentFactory, IDragToOrderFactory dragFactory, string question, IEnumerable<string> answers, IAudioManager audioManager = null)
			: base(mediaSet, componentFactory, audioManager)
		{
			Question = componentFactory.TextFactory.Create(question, ContainerSprite);
			Question.FontFamily = FontFamily.Default;
			Question.FontSize = 20;
			Question.Location = new Point(0, 0);
			Question.Width = 285;
			_answerCount = 0;
			// The counter is bumped inside the Select lambda, which runs when ToList enumerates,
			// so answers get 0, 1, 2 and so on in input order and _answerCount ends equal to the
			// answer count; for three answers it ends at 3.
			List<StringOrderPair> stringList = answers.Select(s => new StringOrderPair(s, _answerCount++)).ToList();
			_subComponent = dragFactory.CreateWithMediaset(mediaSet, CORRECT_MARK, INCORRECT_MARK,
															stringList, new Point(0, Question.Height + 10), 315, 20, FontFamily.Default);
			_subComponent.ChangeParentTo(ContainerSprite);
			_subComponent.TextBackgroundColor = Colors.LightGray;
			_subComponent.Enable();
			_subComponent.PressBegan += OnAnswerMoves;
			_subComponent.Layout();
			// Height is read after Layout so the container covers the laid-out list; Shuffle then
			// scrambles the items, which were handed over in input order, that is, the correct
			// order.
			ContainerSprite.Height = _subComponent.Location.Y + _subComponent.Height;
			_subComponent.Shuffle();
			Question.SetHighlightColor(TEXT_HIGHLIGHT_COLOR);
		}//constructor

		public override List<ISprite> AllAnswers
		{
			get
			{
				// Only a component that also implements IDragToOrderForTest exposes its items;
				// they are sorted by CorrectIndex so list position matches answer index, and any
				// other component makes this accessor throw.
				if (_subComponent is IDragToOrderForTest)
					return ((IDragToOrderForTest)_subComponent).TextList().OrderBy(x => x.CorrectIndex).Select(x => (ISprite)x.CorrectMarkGraphic).ToList();
				throw new Exception(
					"In order to protect the DragToOrder object and its subcomponents, this accessor is only available from within testing environments.");
			}
		}

		public override List<int> CorrectAnswers
		{ 
			get
			{
				// The correct order is simply 0..n-1 because each answer was numbered by its input
				// position; with four answers this is [0, 1, 2, 3].
				return Enumerable.Range(0, _answerCount).ToList(); 
			}
		}

		public override List<int> ResponseAnswers
		{ 
			// A fresh list from the drag component on every read, holding the item numbers in
			// their current order.
			get { return _subComponent.ReportCurrentOrder(); }
		}

		public override List<ISprite> CorrectMarks
		{ 
			get
			{
				// Same test-only gate and CorrectIndex ordering as AllAnswers.
				if (_subComponent is IDragToOrderForTest)
					return ((IDragToOrderForTest)_subComponent).TextList().OrderBy(x => x.CorrectIndex).Select(x => (ISprite)x.CorrectMarkGraphic).ToList();
				throw new Exception(
					"In order to protect the DragToOrder object and its subcomponents, this accessor is only available from within testing environments.");
			}
		}

		public override List<ISprite> IncorrectMarks
		{ 
			get
			{
				// Same test-only gate and ordering, returning each item's incorrect-mark graphic.
				if (_subComponent is IDragToOrderForTest)
					return ((IDragToOrderForTest)_subComponent).TextList().OrderBy(x => x.CorrectIndex).Select(x => (ISprite)x.IncorrectMarkGraphic).ToList();
				throw new Exception(
					"In order to protect the DragToOrder object and its subcomponents, this accessor is only available from within testing environments.");
			}
		}

		public override bool IsAnswered()
		{
			return _attempted;
		}//IsAnswered
		/// <summary>
		/// Ordering has no partial-selection state, so this check and HasOnlyButNotEnoughCorrect
		/// always return false.
		/// </summary>
		public override bool HasAllAnswersSelected()
		{
			return false;
		}//HasAllAnswersSelected
		public override bool HasOnlyButNotEnoughCorrect()
		{
			return false;
		}//HasOnlyButNotEnoughCorrect
		public override bool IsResponseCorrect()
		{
			// Checks the current order with both CheckAnswers flags false, whereas GradeAndReport
			// passes true for both.
			return _subComponent.CheckAnswers(false, false);
		}//IsResponseCorrect
		public override bool GradeAndReport()
		{
			bool correct = _subComponent.CheckAnswers(true, true);
			// Finished follows the result, so a wrong order leaves Finished false.
			Finished = correct;
			return correct;
		}//GradeAndReport
		public override short[] GetScoring()
		{
			int numerator = 0;
			// Number of item pairs, n(n-1)/2; with 4 answers it is 6. For a response [1, 0, 2, 3]
			// only the pair (1, 0) is out of order, so the result is {5, 6}. Both values are cast
			// to short.
			int denominator = (_answerCount * (_answerCount - 1)) / 2;
			// Counts pairs whose reported order values are in the correct order relative to each other;
			// ResponseAnswers is re-read on every access, so each comparison pulls a fresh order
			// from the drag component.
			for( int i = 0; i < ResponseAnswers.Count; i++ )
				for( int j = i + 1; j < ResponseAnswers.Count; j++ )
					if( ResponseAnswers[i] < ResponseAnswers[j] )
						numerator++;
			return new[] { (short)numerator, (short)denominator };
		}//GetScoring
		public override void ForceCorrectAnswers()
		{
			// Clears the attempt flag too, so IsAnswered reports false until an item is pressed
			// again.
			_subComponent.ShowOrderFeedback( false );
			_attempted = false;
		}//ForceCorrectAnswers
		public override void ShowCorrectAnswers()
		{
			// Feedback is hidden without reshuffling, then the items move to the correct order and
			// are checked, so the feedback shown belongs to the correct arrangement.
			ResetSelections(false);
			_subComponent.MoveAllToCorrectOrder();
			_subComponent.CheckAnswers(true, true);
			Finished = true;
		}//ShowCorrectAnswers
		public override void PrepareForNextAttempt()
		{
			// Only the incorrect feedback is hidden; the items keep their current order for the
			// next attempt.
			_subComponent.HideIncorrectFeedback();
			_attempted = false;
		}//PrepareForNextAttempt
		public override void ResetSelections()
		{
			// The public reset hides feedback and also reshuffles.
			ResetSelections(true);
		}//ResetSelections
		private void ResetSelections(bool shuffle)
		{
			_subComponent.HideFeedback();
			if (shuffle)
				_subComponent.Shuffle();
		}//ResetSelections
		public override ReadingAceQuestionType GetQuestionType()
		{
			return ReadingAceQuestionType.Ordering;
		}//GetQuestionType
		protected override IEnumerable<string> GetHintAudio()
		{
			return HINT_ORDERING;
		}//GetHintAudio
		public override void Dispose()
		{
			// Detaches the press handler before the base class disposes the rest.
			_subComponent.PressBegan -= OnAnswerMoves;
			base.Dispose();
		}//Dispose
		public override WaitEvent[] Download()
		{
			List<WaitEvent> events = base.Download().ToList();
			// The drag component must also implement IDownloadable or this cast throws; its wait
			// event joins the base events.
			events.Add(((IDownloadable)_subComponent).Download());
			return events.ToArray();
		}//Download
		public override void Layout()
		{
			// The drag component is laid out before the base layout runs.
			_subComponent.Layout();
			base.Layout();
		}//Layout
		private void OnAnswerMoves(object sender, EventArgs e)
		{
			// Raised on PressBegan, so the start of any press counts as an attempt.
			_attempted = true;
		}
	}//class
}//namespace
