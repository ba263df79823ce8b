/*
 * Presents a sequencing question: the answer strings arrive in their correct order, are numbered
 * 0, 1, 2 and so on in that order, and are handed to a drag-to-order component that is then
 * shuffled for the player. Reading the player's order, grading and feedback are all passed on to
 * that component. A press on any item marks the question as attempted and raises the
 * answer-selected event, and grading clears that mark again. The mark sprite accessors work only
 * when the component also implements the test interface.
 */
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Extensions;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using System.Collections.Generic;
using System.Linq;

namespace Imagine.Activities.NewsbreakComprehension
{
	public class NBC_Sequence : NewsbreakComprehensionQuestion
	{
		/// <summary>
		/// Created in the constructor, parented to the question's container, and used by every
		/// override below.
		/// </summary>
		private readonly IDragToOrder _dragToOrderComponent;

		/// <summary>
		/// After construction this equals the number of answers, which sizes CorrectAnswers.
		/// </summary>
		private int _answerCount;

		private bool _attempted;

		public NBC_Sequence(NbComprehensionQuestionData questionData, IMediaSet mediaSet, IFactory componentFactory, uint questionWidth, IDragToOrderFactory dragToOrderFactory)
			: base(questionData, componentFactory, questionWidth, null)
		{
			ComprehensionQuestionType = NewsbreakComprehensionQuestionType.Sequence;
			// Each answer's index is its position in questionData.Answers, so answers A, B, C
			// become the pairs (A,0), (B,1), (C,2).
			List<StringOrderPair> stringList = questionData.Answers.Select(delegate(string answer)
			{
				int index = _answerCount;
				_answerCount = index + 1;
				return new StringOrderPair(answer, index);
			}).ToList();
			// Places the list 15 below the question text, so a text height of 40 gives an offset
			// of 55.
			int top = (int)(QuestionText.Height + 15);
			_dragToOrderComponent = dragToOrderFactory.CreateWithMediaset(mediaSet, CORRECT_MARK, INCORRECT_MARK, stringList, QuestionText.Location.AddY(top), questionWidth, 14, FontFamily.SourceSansPro_Regular);
			_dragToOrderComponent.ChangeParentTo(ContainerSprite);
			_dragToOrderComponent.TextBackgroundColor = _orderColor;
			_dragToOrderComponent.LineSpacing = 7;
			_dragToOrderComponent.PressBegan += new System.EventHandler(OnAnswerMoved);
			_dragToOrderComponent.Enable();
			// Shuffling comes after the pairs carry their correct indices, so each scrambled item
			// still knows its correct slot.
			_dragToOrderComponent.Shuffle();
		}

		public override List<ISprite> AllAnswers
		{
			get
			{
				// Ordering by CorrectIndex makes list entry n belong to the answer whose correct
				// position is n.
				if (_dragToOrderComponent is IDragToOrderForTest)
				{
					return (_dragToOrderComponent as IDragToOrderForTest).TextList().OrderBy((DraggableOrderedText x) => x.CorrectIndex).Select((DraggableOrderedText x) => (ISprite)x.CorrectMarkGraphic).ToList();
				}
				else
				{
					throw new System.Exception("In order to protect the DragToOrder object and its subcomponents, this accessor is only available from within testing environments.");
				}
			}
		}

		public override List<int> CorrectAnswers
		{
			get
			{
				// The correct order is simply 0 to n-1, for example [0, 1, 2] for three answers.
				return Enumerable.Range(0, _answerCount).ToList();
			}
		}

		public override List<int> ResponseAnswers
		{
			get
			{
				return _dragToOrderComponent.ReportCurrentOrder();
			}
		}

		public override List<ISprite> CorrectMarks
		{
			get
			{
				if (_dragToOrderComponent as IDragToOrderForTest == null)
				{
					throw new System.Exception("In order to protect the DragToOrder object and its subcomponents, this accessor is only available from within testing environments.");
				}
				return (_dragToOrderComponent as IDragToOrderForTest).TextList().OrderBy((DraggableOrderedText x) => x.CorrectIndex).Select((DraggableOrderedText x) => (ISprite)x.CorrectMarkGraphic).ToList();
			}
		}

		public override List<ISprite> IncorrectMarks
		{
			get
			{
				if (_dragToOrderComponent as IDragToOrderForTest == null)
				{
					throw new System.Exception("In order to protect the DragToOrder object and its subcomponents, this accessor is only available from within testing environments.");
				}
				return (_dragToOrderComponent as IDragToOrderForTest).TextList().OrderBy((DraggableOrderedText x) => x.CorrectIndex).Select((DraggableOrderedText x) => (ISprite)x.IncorrectMarkGraphic).ToList();
			}
		}

		public override bool GradeResponse()
		{
			// Clearing the flag makes GetRemainingResponses report 1 again until the next press.
			_attempted = false;
			return _dragToOrderComponent.CheckAnswers(true, true);
		}

		public override int GetRemainingResponses()
		{
			if (!_attempted)
			{
				return 1;
			}
			return 0;
		}

		public override void HideIncorrectFeedback()
		{
			_dragToOrderComponent.HideIncorrectFeedback();
		}

		public override bool IsResponseCorrect()
		{
			// Makes the same check as GradeResponse, but with both flags false.
			return _dragToOrderComponent.CheckAnswers(false, false);
		}

		public override WaitEvent Download()
		{
			return _dragToOrderComponent.Download();
		}

		public override void ForceCorrectAnswers()
		{
			_dragToOrderComponent.ShowOrderFeedback(false);
		}

		public override void Layout()
		{
			_dragToOrderComponent.Layout();
		}

		private void OnAnswerMoved(object sender, System.EventArgs e)
		{
			_attempted = true;
			_answerSelected.RaiseEvent(this, (AnswerSelectedEventArgs)null);
		}

		public override void StartFlashingCorrectAnswers()
		{
		}

		public override void StopFlashingCorrectAnswers()
		{
		}
	}
}
