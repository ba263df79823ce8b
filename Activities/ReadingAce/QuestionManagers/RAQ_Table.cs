/*
 * A grid question in which the learner picks table cells, and each cell index lines up with the
 * flag at the same index in the expected-selection list. The constructor builds the question text
 * and a table from the supplied factory. Layout later sizes the label text once and only then
 * enables the cells. Grading compares selected cells with the flags, and the follow-up methods
 * restyle each cell by index from the same lists.
 */
#region
using System;
using System.Collections.Generic;
using System.Linq;

using QuaviTix;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Generic;
#endregion

namespace Imagine.Activities.ReadingAce.QuestionManagers
{
	public class RAQ_Table : ReadingAceQuestion
	{
		#region Constants
		private static readonly Color CELL_NEUTRAL_COLOR = Colors.LightGray;
		private static readonly Color CELL_HIGHLIGHT_COLOR = FILL_HIGHLIGHT_COLOR;
		private static readonly Color CELL_DIM_COLOR = Colors.Gray;
		#endregion

		#region Local Data
		private readonly List<bool>  _shouldBeSelected = new List<bool>();
		private readonly ISelectableTable _subComponent;
		private          bool             _layoutComplete;
		#endregion

		#region Constructors
		public RAQ_Table(
			IMediaSet   mediaSet,
			IFactory    componentFactory,
			ISelectableTableFactory tableFactory,
			string         question,
			IEnumerable<string> rowHeaders,
			IEnumerable<string> colHeaders,
			IEnumerable<bool> shouldBeSelected,
			int                  cellHeight = 75,
			IAudioManager audioManager = null)
			: base(mediaSet, componentFactory, audioManager)
		{

			Question = componentFactory.TextFactory.Create(question, ContainerSprite);
			Question.FontFamily = FontFamily.Verdana;
			Question.FontSize = 20;
			Question.Location = new Point(0, 0);
			Question.Width = 285;
			var colHeadersList = colHeaders.ToList();

			// The table sits 10 units below the question text. Cell width splits 315 across the
			// column count plus one, minus 3; with 4 column headers that is 315 / 5 - 3 = 60.
			_subComponent = tableFactory.Create(mediaSet, new Point(0, Question.Height + 10), rowHeaders.ToList(), colHeadersList, Colors.LightGray, Colors.LightSlateGray, BOX_MARK, BOX_SELECTED_MARK, CORRECT_MARK, INCORRECT_MARK, 30, 30, 315d / (colHeadersList.Count + 1) - 3, cellHeight, 20);
			_subComponent.ShowTable();
			_subComponent.GetRootSprite().ChangeParentTo(ContainerSprite, false);
			// The container grows to reach the bottom edge of the reparented table.
			ContainerSprite.Height = _subComponent.GetRootSprite().Location.Y + _subComponent.GetRootSprite().Height;

			// Cell i is checked against flag i, so IsResponseCorrect throws if there are fewer
			// flags than cells.
			_shouldBeSelected.AddRange(shouldBeSelected);

			Question.SetHighlightColor(TEXT_HIGHLIGHT_COLOR);
		}
		#endregion

		#region Properties

		public override List<ISprite> AllAnswers
		{
			get { return _subComponent.SelectableCells.Select(c => c.Checkbox).ToList(); }
		}

		public override List<int> CorrectAnswers
		{
			// The result is the indices whose flag is true, so [false, true, true] gives [1, 2].
			get { return _shouldBeSelected.Select((x, i) => i).Where(i => _shouldBeSelected[i]).ToList(); }
		}

		public override List<int> ResponseAnswers
		{
			get
			{
				List<int> result = new List<int>();
				for (int i = 0; i < _subComponent.SelectableCells.Count; i++)
				{
					if (_subComponent.SelectableCells[i].IsSelected())
						result.Add(i);
				}
				return result;
			}
		}

		public override List<ISprite> CorrectMarks
		{
			get { return _subComponent.SelectableCells.Select(c => c.CorrectMark).ToList(); }
		}

		public override List<ISprite> IncorrectMarks
		{
			get { return _subComponent.SelectableCells.Select(c => c.IncorrectMark).ToList(); }
		}
		#endregion

		#region Methods

		public override bool IsAnswered()
		{
			return _subComponent.SelectableCells.Any(i => i.IsSelected());
		}

		public override bool IsResponseCorrect()
		{

			// A selected cell that shows the incorrect graphic counts as unselected. The answer is
			// right only when no cell differs from its flag.
			List<bool> isSelected = _subComponent.SelectableCells.Select(i => i.IsSelected() && !i.IsIncorrectGraphicVisible()).ToList();
			return isSelected.Where((t, i) => t != _shouldBeSelected[i]).Any() == false;
		}

		public override bool GradeAndReport()
		{
			var correct = IsResponseCorrect();
			// Correctness is computed before the feedback marks change the cells.
			_subComponent.ShowAnswerFeedback(_shouldBeSelected);

			foreach (var index in ResponseAnswers)
			{
				_subComponent.SelectableCells[index].CheckboxSelected.Ungray();
			}
			Finished = correct;
			return correct;
		}

		public override short[] GetScoring()
		{
			// The score starts from the total number of cells and loses one for each wrong pick
			// and one for each missed cell. With 6 cells, correct {1,2} and response {2,4}, the
			// score is 6 - 1 - 1 = 4, giving {4, 6}.
			var numQuestionCorrect = AllAnswers.Count;
			numQuestionCorrect -= ResponseAnswers.Count(x => !CorrectAnswers.Contains(x));
			numQuestionCorrect -= CorrectAnswers.Count(x => !ResponseAnswers.Contains(x));

			return new[] { (short)numQuestionCorrect, (short)AllAnswers.Count };
		}

		public override void ForceCorrectAnswers()
		{
			// A cell that is both chosen and correct shows correct feedback and is locked. A
			// correct cell that was not chosen is highlighted and left enabled. Every other cell
			// is cleared and locked.
			for (int i = 0; i < AllAnswers.Count(); i++)
			{
				var cell = _subComponent.SelectableCells[i];
				cell.HideFeedback();
				cell.SetCellColor(CELL_NEUTRAL_COLOR);
				if (ResponseAnswers.Contains(i) && CorrectAnswers.Contains(i))
				{
					cell.ShowCorrectFeedback();
					cell.Disable(false);
				}
				else if (CorrectAnswers.Contains(i))
				{
					cell.SetCellColor(CELL_HIGHLIGHT_COLOR);
					cell.Enable(false);
				}
				else
				{
					cell.Unselect();
					cell.Disable(false);
				}
			}
		}

		public override void ShowCorrectAnswers()
		{
			// Clearing every cell first leaves only the expected cells selected and marked.
			ResetSelections();

			for (int i = 0; i < _shouldBeSelected.Count; i++)
			{
				if (_shouldBeSelected[i])
				{
					_subComponent.SelectableCells[i].Select();
					_subComponent.SelectableCells[i].ShowCorrectFeedback();
				}
			}
			Finished = true;
		}

		public override void PrepareForNextAttempt()
		{
			// The selections are copied because Unselect below changes what ResponseAnswers
			// returns during the loop.
			var userResponse = new List<int>(ResponseAnswers);
			foreach (var responseAnswer in userResponse)
			{
				var table = _subComponent.SelectableCells[responseAnswer];
				table.Disable(false);
				// Wrong picks are cleared and dimmed, while right picks stay selected but locked.
				if (!CorrectAnswers.Contains(responseAnswer))
				{
					table.HideFeedback();
					table.Unselect();
					table.SetCellColor(CELL_DIM_COLOR);
				}
				else
				{
					table.SetCellColor(CELL_NEUTRAL_COLOR);
				}
			}
		}

		public override void ResetSelections()
		{
			foreach (var cell in _subComponent.SelectableCells)
			{
				cell.Enable(false);
				cell.Unselect();
				cell.HideFeedback();
				cell.SetCellColor(CELL_NEUTRAL_COLOR);
			}
		}

		public override ReadingAceQuestionType GetQuestionType()
		{
			return ReadingAceQuestionType.Table;
		}

		protected override IEnumerable<string> GetHintAudio()
		{
			return HINT_TABLE;
		}

		public override WaitEvent[] Download()
		{
			var events = base.Download().ToList();
			// The table's own download wait event is appended to the base events.
			events.Add(((IDownloadable) _subComponent).Download());
			return events.ToArray();
		}

		public override void Layout()
		{
			base.Layout();
			// The flag makes the label sizing and cell enabling run only on the first Layout call.
			if (!_layoutComplete)
			{
				_subComponent.LayoutCells();

				double smallestTextSize = double.MaxValue;
				// The first pass fits each row and column label to the cell size and records the
				// smallest resulting font. Single-line labels are also fitted to width.
				foreach (var text in _subComponent.RowLabels.Union(_subComponent.ColumnLabels).Select(x => x.TextSprite))
				{
					text.FontFamily = FontFamily.Verdana;
					text.Width = _subComponent.CellWidth;
					text.FitTextToHeight(_subComponent.CellHeight);
					if (!text.GetTextMeshText(false).Contains("\n"))
					{
						text.FitTextToWidth();
					}
					if (text.FontSize < smallestTextSize)
						smallestTextSize = text.FontSize;
				}

				// The second pass applies that smallest font size to every label so all labels
				// match.
				foreach (var text in _subComponent.RowLabels.Union(_subComponent.ColumnLabels).Select(x => x.TextSprite))
				{
					text.FontSize = smallestTextSize;
				}

				_subComponent.EnableSelectableCells();
				_layoutComplete = true;
			}
		}

		public ISelectableTable GetTable()
		{
			return _subComponent;
		}

		#endregion
	}

}
