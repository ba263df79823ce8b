/*
 * Runs a multiple-choice question whose choices are words inside a passage of selectable text. For
 * each choice the constructor places three sprites at the word's position: a blank sprite, a
 * correct mark and an incorrect mark. These sprites go into lists indexed in the order of
 * selectables, and CorrectAnswers holds the correct words' indices in that same list. Responses
 * are positions of the selected choices in the component's choice list, and grading, forced and
 * shown answers use them directly as indices into the mark lists. Graded choices are recorded with
 * a colour in _disabledChoices, and OnChoicePressed undoes presses on them so that colour stays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Factory;

namespace Imagine.Activities.ReadingAce.QuestionManagers
{
	/// <summary>
	/// Question built around an ISelectableText to manage multiple choice text questions for ReadingAce
	/// </summary>
	internal sealed class RAQ_SelectableText : ReadingAceQuestion
	{
		private readonly ISelectableText _subComponent;
		/// <summary>
		/// Maps each choice locked by grading or display to the highlight colour it must keep;
		/// OnChoicePressed reads it and ResetSelections empties it.
		/// </summary>
		private readonly Dictionary<WordOccurrence, Color> _disabledChoices = new Dictionary<WordOccurrence, Color>();
		/// <summary>
		/// Used by ForceCorrectAnswers for correct choices the learner did not pick.
		/// </summary>
		private static readonly Color FORCE_CORRECT_COLOR = new Color(0, 92, 255);

		public RAQ_SelectableText(IMediaSet mediaSet, IFactory componentFactory, ISelectableTextFactory answerFactory,
			string questionText, string answerText, IList<WordOccurrence> selectables, IEnumerable<WordOccurrence> correctWords, IAudioManager audioManager = null)
			: base(mediaSet, componentFactory, audioManager)
		{
			Question = componentFactory.TextFactory.Create(questionText, ContainerSprite);
			Question.FontFamily = FontFamily.Default;
			Question.FontSize = 20;
			Question.Width = 285;
			Question.Location = new Point(0, 0);
			_subComponent = answerFactory.Create(answerText);
			_subComponent.Width = 315;
			// Placed below the question with a 10-pixel gap; it must be positioned before the
			// loop, which adds this location to each word position.
			_subComponent.Location = new Point(0, Question.Height + 10);
			_subComponent.TextObject.FontFamily = FontFamily.Default;
			_subComponent.TextObject.FontSize = 20;
			_subComponent.Enable();
			_subComponent.ChoicePressed += OnChoicePressed;
			_subComponent.ChangeParentTo(ContainerSprite, false);
			foreach (var answer in selectables)
			{
				_subComponent.AddChoice(answer.Word, answer.Occurrence);
				// NthIndexOf finds the character index of this occurrence of the word, and
				// ConvertPositionToLocation turns it into a point local to the text object.
				Point indexLocation = _subComponent.TextObject.ConvertPositionToLocation(answerText.NthIndexOf(answer.Word, answer.Occurrence, true));
				indexLocation += _subComponent.Location + new Point(5, 0); //magic number: 5 represents some horizontal space around each answer. Tweak it to adjust locations of correct marks.
				// The blank sprite sits a further 5 right and 10 down, while both marks share the
				// same spot.
				ISprite answerSprite = CreateMark(mediaSet, componentFactory, BLANK_SPRITE, ContainerSprite, indexLocation + new Point(5, 10));
				ISprite correctMark = CreateMark(mediaSet, componentFactory, CORRECT_MARK, ContainerSprite, indexLocation);
				ISprite incorrectMark = CreateMark(mediaSet, componentFactory, INCORRECT_MARK, ContainerSprite, indexLocation);
				AllAnswers.Add(answerSprite);									  //adding to abstract class property allows abstraction of full list of possible answer positions
				CorrectMarks.Add(correctMark);
				IncorrectMarks.Add(incorrectMark);
			}
			// Container height is taken after the choices are added so it spans the answer text.
			ContainerSprite.Height = _subComponent.Y + _subComponent.Height;
			foreach (var word in correctWords)
				CorrectAnswers.Add(selectables.IndexOf(word));
			Question.SetHighlightColor(TEXT_HIGHLIGHT_COLOR);
			_subComponent.HighlightColor = TEXT_HIGHLIGHT_COLOR;
		}//constructor

		public override List<int> ResponseAnswers
		{
			get
			{
				// Each selected choice becomes its position in the full choice list; with choices
				// [a, b, c] and b and c selected, the result is [1, 2].
				List<WordOccurrence> allChoices = _subComponent.GetChoicesWithOccurrences().ToList();
				List<WordOccurrence> chosen = _subComponent.GetSelectedChoicesWithOccurrences().ToList();
				List<int> responseIndices = chosen.Select(x => allChoices.IndexOf(x)).ToList();
				return responseIndices;
			}
		}

		public override bool IsAnswered()
		{
			return _subComponent.GetSelectedChoices().Any();
		}//IsAnswered
		public override bool IsResponseCorrect()
		{
			// Right only with exactly the correct set, in any order: with correct {1, 3},
			// selecting {3, 1} passes, while {1} or {1, 2} fails.
			return (ResponseAnswers.Count == CorrectAnswers.Count && ResponseAnswers.All(i => CorrectAnswers.Contains(i)));
		}//IsResponseCorrect
		public override bool GradeAndReport()
		{
			bool correct = IsResponseCorrect();
			List<int> ResponseAnswersClone = new List<int>(ResponseAnswers); //ResponseAnswers getter pulls a new list each time, so the loop below works on a stable copy.
			// Each picked choice shows the matching mark and is locked, with the highlight colour
			// if correct or gray if wrong, which OnChoicePressed then enforces.
			foreach (int i in ResponseAnswersClone)
				if (CorrectAnswers.Contains(i))
				{
					CorrectMarks[i].Visible = true;
					IncorrectMarks[i].Visible = false;
					DisableChoice(_subComponent.GetChoicesWithOccurrences().ElementAt(i), TEXT_HIGHLIGHT_COLOR);
				}//if
				else
				{
					CorrectMarks[i].Visible = false;
					IncorrectMarks[i].Visible = true;
					DisableChoice(_subComponent.GetChoicesWithOccurrences().ElementAt(i), _subComponent.TextObject.GetGrayColor());
				}//else
			Finished = correct;
			return correct;
		}//GradeAndReport
		public override short[] GetScoring()
		{
			// Starts from the number of choices and subtracts one per wrong pick and one per
			// missed correct choice; with 5 choices, correct {1, 3} and picks {1, 4}, the score is
			// 5 - 1 - 1 = 3, returned as {3, 5}.
			int numerator = AllAnswers.Count;
			numerator -= ResponseAnswers.Count(x => !CorrectAnswers.Contains(x));
			numerator -= CorrectAnswers.Count(x => !ResponseAnswers.Contains(x));
			return new[] { (short)numerator, (short)AllAnswers.Count };
		}//GetScoring
		public override void ForceCorrectAnswers()
		{
			//hide all checks
			CorrectMarks.Union(IncorrectMarks).ToList().ForEach(x => x.Visible = false);

			//unhighlight everything
			_subComponent.TextObject.UnHighlightAllText();

			//for every remaining choice, highlight the correct options
			for (int i = 0; i < _subComponent.GetChoices().Count(); i++)
				if (ResponseAnswers.Contains(i) && CorrectAnswers.Contains(i))
				{
					// Correct choices the learner picked get their check mark and the usual
					// highlight; correct ones not picked are coloured with FORCE_CORRECT_COLOR but
					// get no mark.
					CorrectMarks[i].Visible = true;
					ColorText(_subComponent.GetChoicesWithOccurrences().ElementAt(i), TEXT_HIGHLIGHT_COLOR);
				}//if
				else if (CorrectAnswers.Contains(i))
					ColorText(_subComponent.GetChoicesWithOccurrences().ElementAt(i), FORCE_CORRECT_COLOR);
				else
				{
					// A wrong choice that is still selected is passed to SelectChoice, then locked
					// in black so later presses on it are undone.
					if (_subComponent.GetSelectedChoicesWithOccurrences().Contains(_subComponent.GetChoicesWithOccurrences().ElementAt(i)))
						_subComponent.SelectChoice(i);
					DisableChoice(_subComponent.GetChoicesWithOccurrences().ElementAt(i), Colors.Black);
				}//else
		}//ForceCorrectAnswers
		public override void ShowCorrectAnswers()
		{
			// ResetSelections empties _disabledChoices first; without that, Dictionary.Add would
			// throw for a choice already locked by an earlier grading.
			ResetSelections();
			foreach (int index in CorrectAnswers)
			{
				_subComponent.SelectChoice(index);
				CorrectMarks[index].Visible = true;
				// Locks each correct choice with the highlight colour so presses on it are undone.
				_disabledChoices.Add(_subComponent.GetChoicesWithOccurrences().ElementAt(index), TEXT_HIGHLIGHT_COLOR);
			}//foreach
			Finished = true;
		}//ShowCorrectAnswers
		public override void PrepareForNextAttempt()
		{
			var responses = new List<int>();
			// Collects the indices of every choice that currently shows a correct or incorrect
			// mark.
			responses.AddRange(CorrectMarks.Select((x, i) => i).Where(x => CorrectMarks[x].Visible));
			responses.AddRange(IncorrectMarks.Select((x, i) => i).Where(x => IncorrectMarks[x].Visible));
			// Only wrong picks are cleared: the cross is hidden, the choice goes through
			// SelectChoice and its text is grayed, while correct picks keep their check mark.
			// Their _disabledChoices entries stay, so presses on them are still undone.
			foreach (int index in responses.Where(i => !CorrectAnswers.Contains(i)))
			{
				IncorrectMarks[index].Visible = false;
				_subComponent.SelectChoice(index);
				ColorText(_subComponent.GetChoicesWithOccurrences().ElementAt(index), _subComponent.TextObject.GetGrayColor());
			}//foreach
		}//PrepareForNextAttempt
		public override void ResetSelections()
		{
			// Hides every mark, clears selection and highlighting, and forgets all locked choices,
			// returning the question to its unanswered look.
			CorrectMarks.Union(IncorrectMarks).ToList().ForEach(x => x.Visible = false);
			_subComponent.ClearSelections();
			_subComponent.TextObject.UnHighlightAllText();
			_disabledChoices.Clear();
		}//ResetSelections
		public override ReadingAceQuestionType GetQuestionType()
		{
			return ReadingAceQuestionType.SelectableText;
		}//GetQuestionType
		protected override IEnumerable<string> GetHintAudio()
		{
			return ReadingAceQuestion.HINT_SELECTABLE_TEXT;
		}//GetHintAudio
		public override void Dispose()
		{
			// Detaches the press handler before the base class disposes the rest.
			_subComponent.ChoicePressed -= OnChoicePressed;
			base.Dispose();
		}//Dispose
		public override WaitEvent[] Download()
		{
			var events = base.Download().ToList();
			// Each blank, correct and incorrect sprite must also be an IGraphic for Cast to
			// succeed; their wait events follow the base ones.
			events.AddRange(AllAnswers.Cast<IGraphic>().Select(g => g.Download()));
			events.AddRange(CorrectMarks.Cast<IGraphic>().Select(g => g.Download()));
			events.AddRange(IncorrectMarks.Cast<IGraphic>().Select(g => g.Download()));
			return events.ToArray();
		}//Download
		private void OnChoicePressed(object sender, ChoicePressEventArgs e)
		{
			// The key is built from word and occurrence like those DisableChoice stores, so only
			// locked choices match, and the stored colour is reapplied after the reselect.
			WordOccurrence wo = new WordOccurrence(e.ChoicePressed, e.ChoiceOccurrence);
			if (_disabledChoices.ContainsKey(wo)) //clicking on disabled text attempts to reenable it, then doesn't result in disabling from the selected event; we don't want any effect.
			{
				_subComponent.SelectChoice(e.ChoicePressed, e.ChoiceOccurrence);
				ColorText(wo, _disabledChoices[wo]);
			}
		}//OnChoicePressed
		private void DisableChoice(WordOccurrence toDisable, Color color)
		{
			// Adds or overwrites, so regrading a choice replaces its colour instead of throwing on
			// a duplicate key.
			if (!_disabledChoices.ContainsKey(toDisable))
				_disabledChoices.Add(toDisable, color);
			else
				_disabledChoices[toDisable] = color;
		}//DisableChoice
		private void ColorText(WordOccurrence toColor, Color color)
		{
			// The text object's highlight colour is swapped only for this one highlight and then
			// restored, so later highlights keep whatever colour was set before.
			Color priorColor = _subComponent.TextObject.GetHighlightColor();
			_subComponent.TextObject.SetHighlightColor(color);
			_subComponent.TextObject.HighlightText(toColor.Word, toColor.Occurrence, false, false, true, 0);
			_subComponent.TextObject.SetHighlightColor(priorColor);
		}//ColorText
	}//class
}//namespace
