/*
 * Builds a multiple-choice screen component: a root rectangle holding a question area and an
 * answer area. The question area has one question box that shows keyed question parts (text,
 * graphics, animations, videos, audio). The answer area has one pressable box per answer, in
 * shuffled or given order. The constructors fix the answer order and then Init creates every
 * sprite and hides both areas, so callers must show them later. Layout happens only through
 * LayoutQuestionAndAnswers once IsDownloaded is true, and _key selects the part that
 * ShowQuestionPart and PlayQuestionMedia act on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities;
using Imagine.Activities.Framework;
using Imagine.Activities.Sprites;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Framework.Components.Implementation
{
	/// <summary>
	/// Answer indexes that callers see are display positions in the shuffled order, not positions
	/// in the answers list passed in. This holds for the AnswerSelected arguments, the highlight,
	/// gray and enable methods, and CorrectAnswer.
	/// </summary>
	public class MultipleChoice : IDisposable, IDownloadable, IMultipleChoice, IVisibleComponent
	{
		#region Constants

		/// <summary>
		/// Key under which the single-question constructor stores its question; it also becomes the
		/// current part.
		/// </summary>
		private const string DefaultKey = "Default";
		/// <summary>
		/// Size given to the plain rectangle question box when no question box media name is
		/// supplied.
		/// </summary>
		private const double DefaultQuestionBoxWidth = 325, DefaultQuestionBoxHeight = 219;
		/// <summary>
		/// Size of plain rectangle answer boxes made when no answer box media name is given;
		/// CreateAnswers also copies it into _answerBoxWidth and _answerBoxHeight, which the
		/// vertical layout reads.
		/// </summary>
		private const double DefaultAnswerBoxWidth = 200, DefaultAnswerBoxHeight = 151;

		#endregion

		#region Private Instance Constructor

		/// <summary>
		/// Does everything except sprite creation. The public constructors fill QuestionParts and
		/// _key first and then call Init, because CreateQuestion reads QuestionParts.
		/// </summary>
		private MultipleChoice(IRectangleFactory rectangleFactory, IGraphicFactory graphicFactory, ITextFactory textFactory, IAnimationFactory animationFactory, IAudioFactory audioFactory, IVideoFactory videoFactory, IButtonFactory buttonFactory, IRandomFactory randomFactory, IAudioManager audioManager, IMediaSet mediaSet, List<Answer> answers, Orientation orientation = Orientation.Up, uint textFontSize = 0, uint width = 0, uint height = 0, uint questionAreaWidth = 0, uint questionAreaHeight = 0, uint answerAreaWidth = 0, uint answerAreaHeight = 0, string questionBoxName = null, string questionBoxHighlightName = null, string questionBoxDimName = null, string answerBoxName = null, string answerBoxHighlightName = null, string answerBoxDimName = null, string questionCustomBackground = null, string questionCustomForeground = null, bool randomize = true, bool fitToQuestionBox = true)
		{
			_rectangleFactory = rectangleFactory;
			GraphicFactory = graphicFactory;
			_textFactory = textFactory;
			_animationFactory = animationFactory;
			_audioFactory = audioFactory;
			_videoFactory = videoFactory;
			_buttonFactory = buttonFactory;
			_audioManager = audioManager;
			MediaSet = mediaSet;

			_orientation = orientation;
			// IndexedAnswers is still empty at this point, so the TextFontSize setter only stores
			// the value and touches no answer box.
			TextFontSize = textFontSize;

			_questionCustomBackground = questionCustomBackground;
			_questionCustomForeground = questionCustomForeground;

			// A highlight or dim name without a base name is rejected. If all three are null, the
			// names stay null and CreateQuestion builds a plain rectangle instead of a button.
			if (questionBoxName != null || questionBoxHighlightName != null || questionBoxDimName != null)
			{
				if (questionBoxName == null)
				{
					throw new ArgumentNullException("questionBoxName cannot be null if highlight or dim is specified");
				}
				_questionBoxName = questionBoxName;
				_questionBoxHighlightName = questionBoxHighlightName;
				_questionBoxDimName = questionBoxDimName;
			}

			// The same rule applies to answer boxes. CreateAnswers casts a box to IButtonSprite
			// only when _answerBoxDimName is set, and this check ties that case to a box from the
			// button factory.
			if (answerBoxName != null || answerBoxHighlightName != null || answerBoxDimName != null)
			{
				if (answerBoxName == null)
				{
					throw new ArgumentNullException("answerBoxName cannot be null if highlight or dim is specified");
				}
				_answerBoxName = answerBoxName;
				_answerBoxHighlightName = answerBoxHighlightName;
				_answerBoxDimName = answerBoxDimName;
			}

			//Construct the random order, using each index exactly once
			var choices = new List<int>();
			for (var i = 0; i < answers.Count; i++)
			{
				choices.Add(i);
			}
			if (randomize)
			{
				// Draws one remaining original index at a time and removes it, so each index
				// appears once. Example with three answers: drawing 2 gives order [2] with [0,1]
				// left; drawing 0 gives [2,0] with [1] left; the last draw gives [2,0,1].
				while (choices.Count > 0)
				{
					var index = randomFactory.Next(0, choices.Count);
					_randomOrder.Add(choices[index]);
					choices.RemoveAt(index);
				}
			}
			else
			{
				// Without randomizing, the order is 0..n-1, so each display position equals the
				// original position.
				_randomOrder = choices;
			}
			int ctr = 0;
			// Each IndexedAnswer gets its display position as Index. With order [2,0,1],
			// answers[2] gets Index 0, answers[0] gets Index 1 and answers[1] gets Index 2.
			foreach (int orderNum in _randomOrder)
			{
				IndexedAnswers.Add(new IndexedAnswer(ctr, answers[orderNum]));
				ctr += 1;
			}
		}

		public MultipleChoice(IRectangleFactory rectangleFactory, IGraphicFactory graphicFactory, ITextFactory textFactory,
							  IAnimationFactory animationFactory, IAudioFactory audioFactory, IVideoFactory videoFactory,
							  IButtonFactory buttonFactory, IRandomFactory randomFactory, IAudioManager audioManager, IMediaSet mediaSet,
							  Question question, List<Answer> answers, Orientation orientation = Orientation.Up, uint textFontSize = 0,
							  uint width = 0, uint height = 0, uint questionAreaWidth = 0, uint questionAreaHeight = 0, uint answerAreaWidth = 0,
							  uint answerAreaHeight = 0, string questionBoxName = null, string questionBoxHighlightName = null, string questionBoxDimName = null,
							  string answerBoxName = null, string answerBoxHighlightName = null, string answerBoxDimName = null,
							  string questionCustomBackground = null, string questionCustomForeground = null, bool randomize = true) :
			  this(rectangleFactory, graphicFactory, textFactory, animationFactory, audioFactory, videoFactory, buttonFactory, randomFactory, audioManager, mediaSet, answers, orientation, textFontSize,
					width, height, questionAreaWidth, questionAreaHeight, answerAreaWidth, answerAreaHeight, questionBoxName, questionBoxHighlightName, questionBoxDimName, answerBoxName, answerBoxHighlightName, answerBoxDimName, questionCustomBackground, questionCustomForeground, randomize, true)
		{
			// The single question is selected as the current part, so PlayQuestionMedia works
			// without a key.
			QuestionParts[DefaultKey] = question;
			_key = DefaultKey;
			Init(width, height, questionAreaWidth, questionAreaHeight, answerAreaWidth, answerAreaHeight);
		}

		public MultipleChoice(IRectangleFactory rectangleFactory, IGraphicFactory graphicFactory, ITextFactory textFactory,
							  IAnimationFactory animationFactory, IAudioFactory audioFactory, IVideoFactory videoFactory,
							  IButtonFactory buttonFactory, IRandomFactory randomFactory, IAudioManager audioManager, IMediaSet mediaSet,
							  Dictionary<string, Question> questionParts, List<Answer> answers, Orientation orientation = Orientation.Up, uint textFontSize = 0,
							  uint width = 0, uint height = 0, uint questionAreaWidth = 0, uint questionAreaHeight = 0, uint answerAreaWidth = 0,
							  uint answerAreaHeight = 0, string questionBoxName = null, string questionBoxHighlightName = null, string questionBoxDimName = null,
							  string answerBoxName = null, string answerBoxHighlightName = null, string answerBoxDimName = null,
							  string questionCustomBackground = null, string questionCustomForeground = null, bool randomize = true) :
								this(rectangleFactory, graphicFactory, textFactory, animationFactory, audioFactory, videoFactory, buttonFactory, randomFactory, audioManager, mediaSet, answers, orientation, textFontSize,
									 width, height, questionAreaWidth, questionAreaHeight, answerAreaWidth, answerAreaHeight, questionBoxName, questionBoxHighlightName, questionBoxDimName, answerBoxName, answerBoxHighlightName, answerBoxDimName, questionCustomBackground, questionCustomForeground, randomize, true)
		{
			// The field now refers to the caller's dictionary instance, replacing the empty one
			// from the field initializer.
			QuestionParts = questionParts;
			// A current key is chosen only when there is exactly one part. With several parts,
			// _key stays null and PlayQuestionMedia throws until a key is given to it or to
			// ShowQuestionPart.
			if (questionParts.Count == 1)
			{
				using (var enumerator = QuestionParts.Keys.GetEnumerator())
				{
					enumerator.MoveNext();
					_key = enumerator.Current;
				}
			}
			Init(width, height, questionAreaWidth, questionAreaHeight, answerAreaWidth, answerAreaHeight);
		}

		#endregion

		#region Factories

		private readonly IRectangleFactory _rectangleFactory;
		protected readonly IGraphicFactory GraphicFactory;
		private readonly ITextFactory _textFactory;
		private readonly IAnimationFactory _animationFactory;
		private readonly IAudioFactory _audioFactory;
		private readonly IVideoFactory _videoFactory;
		private readonly IButtonFactory _buttonFactory;

		private readonly IAudioManager _audioManager;
		#endregion

		#region Media

		protected readonly IMediaSet MediaSet;

		#endregion

		#region  Media Name and Keys

		private readonly string _questionBoxName;
		private readonly string _questionBoxHighlightName;
		private readonly string _questionBoxDimName;

		private readonly string _answerBoxName;
		private readonly string _answerBoxHighlightName;
		private readonly string _answerBoxDimName;

		private readonly string _questionCustomForeground;
		private readonly string _questionCustomBackground;

		/// <summary>
		/// Current question part; it is set by the constructors, by ShowQuestionPart, and by
		/// PlayQuestionMedia when given a key.
		/// </summary>
		private string _key;
		#endregion

		#region Data

		protected readonly Dictionary<string, Question> QuestionParts = new Dictionary<string, Question>();
		/// <summary>
		/// Also holds the custom background and foreground graphics, keyed by their media names, so
		/// those names share the key space with question part keys.
		/// </summary>
		private readonly Dictionary<string, IGraphic> _questionGraphics = new Dictionary<string, IGraphic>();
		/// <summary>
		/// Audio per part. Audio is not a sprite, so ShowQuestionPart and GetQuestionPart ignore it
		/// and only PlayQuestionMedia and IsDownloaded read it.
		/// </summary>
		protected readonly Dictionary<string, IAudio> QuestionAudios = new Dictionary<string, IAudio>();
		private readonly Dictionary<string, IAnimation> _questionAnimations = new Dictionary<string, IAnimation>();
		private readonly Dictionary<string, IText> _questionTexts = new Dictionary<string, IText>();
		protected readonly Dictionary<string, IVideo> QuestionVideos = new Dictionary<string, IVideo>();
		/// <summary>
		/// Answers in display order, filled once by the constructor.
		/// </summary>
		protected readonly List<IndexedAnswer> IndexedAnswers = new List<IndexedAnswer>();
		/// <summary>
		/// Answer box sprites, index-aligned with IndexedAnswers; every index-based answer method
		/// indexes into this list.
		/// </summary>
		protected readonly List<ISprite> _answerBoxes = new List<ISprite>();

		/// <summary>
		/// Set when a question part supplies a ready-made sprite; Dispose then detaches those
		/// sprites from the question box before the tree is disposed.
		/// </summary>
		private bool _usingPassedInGraphics;
		private bool _usingPassedInAnimations;
		private bool _usingPassedInVideos;

		private ISprite _questionBox;
		private QuaviTix.Point _questionBoxAdjustment;
		private Point _questionCustomForegroundAdjustment;
		private Point _questionCustomBackgroundAdjustment;
		private Point _answerBoxAdjustment = Point.Origin;
		/// <summary>
		/// Answer box size used by layout. CreateAnswers sets it to the defaults for rectangle
		/// boxes, and LayoutQuestionAndAnswers refreshes it from the first box.
		/// </summary>
		private double _answerBoxWidth, _answerBoxHeight;
		private uint _textFontSize;
		private uint _questionFontSize;

		/// <summary>
		/// Original answer index for each display position, for example [2,0,1].
		/// </summary>
		private readonly List<int> _randomOrder = new List<int>();
		private Justification _questionJustification = Justification.Center;
		private Justification _answerJustification = Justification.Center;
		private Orientation _orientation = Orientation.Up;
		private uint _rows = 1;
		private Color _answerColor = Colors.Black;
		#endregion

		#region Event Handling

		/// <summary>
		/// Backing delegate, raised from each answer box's Pressed handler.
		/// </summary>
		private EventHandler<AnswerSelectedEventArgs> _answerSelected;
		public event EventHandler<AnswerSelectedEventArgs> AnswerSelected
		{
			add
			{
				_answerSelected += value;
			}
			remove
			{
				_answerSelected -= value;
			}
		}

		/// <summary>
		/// Protected backing delegate that derived classes can reach; it is raised from the
		/// question box's Pressed handler.
		/// </summary>
		protected EventHandler<PressEventArgs> _questionBoxPressed;
		public event EventHandler<PressEventArgs> QuestionBoxPressed
		{
			add
			{
				_questionBoxPressed += value;
			}
			remove
			{
				_questionBoxPressed -= value;
			}
		}

		#endregion

		#region Properties

		public ISprite QuestionBox { get { return _questionBox; } }

		public List<ISprite> Answers()
		{
			return _answerBoxes;
		}

		public IEnumerable<IText> AnswerTexts
		{
			get
			{
				// Takes the first IText child of each answer box and skips boxes with none, so the
				// count can be smaller than the number of answers.
				return _answerBoxes.Select(a => a.Children.FirstOrDefault(c => c is IText) as IText).Where(a => a != null);
			}
		}

		public double QuestionAreaWidth { get { return _questionAreaRectangleSprite.Width; } set { _questionAreaRectangleSprite.Width = value; } }
		public double QuestionAreaHeight { get { return _questionAreaRectangleSprite.Height; } set { _questionAreaRectangleSprite.Height = value; } }
		/// <summary>
		/// Margin kept inside the question box when oversized question graphics and animations are
		/// shrunk in ResizeAndCenterSpriteInQuestionBox.
		/// </summary>
		public uint QuestionBoxBufferSize { get; set; }
		/// <summary>
		/// Offset added after centering question graphics and animations. It takes effect in
		/// CenterQuestionContents during LayoutQuestionAndAnswers, not when set.
		/// </summary>
		public Point QuestionBoxAdjustment { get { return _questionBoxAdjustment; } set { _questionBoxAdjustment = value; } }
		public Point QuestionCustomForegroundAdjustment { get { return _questionCustomForegroundAdjustment; } set { _questionCustomForegroundAdjustment = value; } }
		public Point QuestionCustomBackgroundAdjustment { get { return _questionCustomBackgroundAdjustment; } set { _questionCustomBackgroundAdjustment = value; } }
		/// <summary>
		/// Offset added to each answer text after centering; it is applied in
		/// CenterAnswersContents.
		/// </summary>
		public Point AnswerBoxAdjustment { get { return _answerBoxAdjustment; } set { _answerBoxAdjustment = value; } }

		public double AnswerAreaWidth { get { return _answerAreaRectangleSprite.Width; } set { _answerAreaRectangleSprite.Width = value; } }
		public double AnswerAreaHeight { get { return _answerAreaRectangleSprite.Height; } set { _answerAreaRectangleSprite.Height = value; } }

		/// <summary>
		/// Sets the width of every box and of its first child. In Up orientation it also places the
		/// boxes edge to edge at y = 0. Example: a value of 200 with three boxes gives x = 0, 200
		/// and 400.
		/// </summary>
		public double AnswerBoxWidth
		{
			get { return _answerBoxWidth; }
			set
			{
				_answerBoxWidth = value;
				var curColCtr = 0d;
				foreach (ISprite answerBox in _answerBoxes)
				{
					answerBox.Width = value;
					if (answerBox.Children != null) answerBox.Children[0].Width = value;
					if (Orientation == Orientation.Up)
					{
						answerBox.Location = new Point(curColCtr, 0);
						curColCtr += value;
					}
				}
			}
		}
		/// <summary>
		/// Height counterpart of AnswerBoxWidth. Only in Right orientation are the boxes stacked
		/// top to bottom at x = 0, each starting where the previous one ended.
		/// </summary>
		public double AnswerBoxHeight
		{
			get { return _answerBoxHeight; }
			set
			{
				_answerBoxHeight = value;
				var curRowCtr = 0d;
				foreach (ISprite answerBox in _answerBoxes)
				{
					answerBox.Height = value;
					if (answerBox.Children != null) answerBox.Children[0].Height = value;
					if (Orientation == Orientation.Right)
					{
						answerBox.Location = new Point(0, curRowCtr);
						curRowCtr += value;
					}
				}
			}
		}

		/// <summary>
		/// Updates only the first child of each box, and only if it is text. CenterAnswersContents
		/// later applies the value to the answer texts again during layout.
		/// </summary>
		public uint TextFontSize
		{
			get { return _textFontSize; }
			set
			{
				_textFontSize = value;
				if (IndexedAnswers.Count > 0)
				{
					foreach (var answerBox in _answerBoxes)
					{
						if (answerBox.Children != null && answerBox.Children[0] is IText) ((Text)answerBox.Children[0]).FontSize = value;
					}
				}
			}
		}
		/// <summary>
		/// Applies to every text child of the question box; this needs the question box, which Init
		/// creates during construction.
		/// </summary>
		public uint QuestionFontSize
		{
			get { return _questionFontSize; }
			set
			{
				_questionFontSize = value;
				if (_questionBox.Children != null) foreach (var questionText in _questionBox.Children.OfType<IText>()) questionText.FontSize = value;
			}
		}

		/// <summary>
		/// Setting this repositions the question box at once.
		/// </summary>
		public Justification QuestionJustification
		{
			get { return _questionJustification; }
			set
			{
				_questionJustification = value;
				JustifyQuestion();
			}
		}
		/// <summary>
		/// Setting this relays out the answer boxes at once. LayoutAnswers reads _answerBoxes[0] in
		/// Up orientation, so this needs at least one answer box.
		/// </summary>
		public Justification AnswerJustification
		{
			get { return _answerJustification; }
			set
			{
				_answerJustification = value;
				LayoutAnswers();
			}
		}

		/// <summary>
		/// An unchanged value returns early, so no relayout is done.
		/// </summary>
		public Orientation Orientation
		{
			get
			{
				return _orientation;
			}
			set
			{
				if (_orientation == value)
					return;
				_orientation = value;
				LayoutAnswers();
			}
		}
		/// <summary>
		/// Setting this runs LayoutAnswers at once, which accepts only 1 or 2 in Up orientation and
		/// throws for any other value.
		/// </summary>
		public uint Rows { get { return _rows; } set { _rows = value; LayoutAnswers(); } }

		/// <summary>
		/// The setter skips the change while the area does not exist; the getter has no such check.
		/// </summary>
		public Point QuestionAreaLocation { get { return _questionAreaRectangleSprite.Location; } set { if (_questionAreaRectangleSprite != null) _questionAreaRectangleSprite.Location = value; } }
		public Point AnswerAreaLocation { get { return _answerAreaRectangleSprite.Location; } set { if (_answerAreaRectangleSprite != null) _answerAreaRectangleSprite.Location = value; } }
		/// <summary>
		/// The value is only stored. Texts read it when CreateQuestion and CreateAnswers create
		/// them during construction, so changing it later does not recolor existing texts.
		/// </summary>
		public Color AnswerColor { get { return _answerColor; } set { _answerColor = value; } }
		#endregion

		#region IVisibleComponent

		/// <summary>
		/// Position, size, z index and visibility of the whole component map to the root rectangle,
		/// which parents both areas.
		/// </summary>
		public double X
		{
			get { return _multipleChoiceRectangleSprite.X; }
			set { _multipleChoiceRectangleSprite.X = value; }
		}

		public double Y
		{
			get { return _multipleChoiceRectangleSprite.Y; }
			set { _multipleChoiceRectangleSprite.Y = value; }
		}

		public int ZIndex
		{
			get { return _multipleChoiceRectangleSprite.ZIndex; }
			set { _multipleChoiceRectangleSprite.ZIndex = value; }
		}

		public Point Location
		{
			get { return _multipleChoiceRectangleSprite.Location; }
			set { _multipleChoiceRectangleSprite.Location = value; }
		}

		public bool Visible
		{
			get { return _multipleChoiceRectangleSprite.Visible; }
			set { _multipleChoiceRectangleSprite.Visible = value; }
		}

		public double Width
		{
			get { return _multipleChoiceRectangleSprite.Width; }
			set { _multipleChoiceRectangleSprite.Width = value; }
		}

		public double Height
		{
			get { return _multipleChoiceRectangleSprite.Height; }
			set { _multipleChoiceRectangleSprite.Height = value; }
		}

		/// <summary>
		/// Reparents the root rectangle, carrying both areas and everything in them.
		/// </summary>
		public void ChangeParentTo(ISprite parent)
		{
			_multipleChoiceRectangleSprite.ChangeParentTo(parent, false);
		}

		#endregion

		#region 2D ScreenElements

		private IRectangleSprite _multipleChoiceRectangleSprite, _questionAreaRectangleSprite, _answerAreaRectangleSprite;

		/// <summary>
		/// Creates the root at 800x600 when width or height is 0, then the two area rectangles as
		/// its children. Example: with all sizes 0, the root is 800x600, the question area is
		/// 800x300 at (0,0) and the answer area is 800x300 at (0,300).
		/// </summary>
		private void Init(uint width, uint height, uint questionAreaWidth, uint questionAreaHeight, uint answerAreaWidth, uint answerAreaHeight)
		{
			_multipleChoiceRectangleSprite = _rectangleFactory.Create(new Rect(0, 0, width == 0 ? 800 : width, height == 0 ? 600 : height), null);
			_questionAreaRectangleSprite = _rectangleFactory.Create(new Rect(0, 0, questionAreaWidth, questionAreaHeight), _multipleChoiceRectangleSprite);
			_answerAreaRectangleSprite = _rectangleFactory.Create(new Rect(0, 0, answerAreaWidth, answerAreaHeight), _multipleChoiceRectangleSprite);
			// Must run before the answer area is placed, because its y position reads
			// QuestionAreaHeight.
			SizeQuestionAndAnswerAreas();
			_multipleChoiceRectangleSprite.Location = Point.Origin;
			_questionAreaRectangleSprite.Location = Point.Origin;
			_answerAreaRectangleSprite.Location = new Point(0, QuestionAreaHeight);
			// Question and answer sprites are created here but not laid out, and both areas start
			// hidden.
			CreateQuestion();
			CreateAnswers();
			HideQuestionArea();
			HideAnswerArea();
		}
		/// <summary>
		/// Fills only the sizes that are 0, using the full component width and half its height.
		/// </summary>
		private void SizeQuestionAndAnswerAreas()
		{
			if (QuestionAreaWidth == 0) QuestionAreaWidth = Width;
			if (QuestionAreaHeight == 0) QuestionAreaHeight = Height / 2;
			if (AnswerAreaWidth == 0) AnswerAreaWidth = Width;
			if (AnswerAreaHeight == 0) AnswerAreaHeight = Height / 2;
		}
		#endregion

		#region Show/Hide

		/// <summary>
		/// Besides the two areas, this also sets the custom background and foreground graphics
		/// visible when they exist.
		/// </summary>
		public void Show()
		{
			_questionAreaRectangleSprite.Visible = true;
			_answerAreaRectangleSprite.Visible = true;
			if (_questionCustomBackground != null && _questionGraphics.ContainsKey(_questionCustomBackground)) _questionGraphics[_questionCustomBackground].Visible = true;
			if (_questionCustomForeground != null && _questionGraphics.ContainsKey(_questionCustomForeground)) _questionGraphics[_questionCustomForeground].Visible = true;
		}

		public void Hide()
		{
			_questionAreaRectangleSprite.Visible = false;
			_answerAreaRectangleSprite.Visible = false;
			if (_questionCustomBackground != null && _questionGraphics.ContainsKey(_questionCustomBackground)) _questionGraphics[_questionCustomBackground].Visible = false;
			if (_questionCustomForeground != null && _questionGraphics.ContainsKey(_questionCustomForeground)) _questionGraphics[_questionCustomForeground].Visible = false;
		}


		/// <summary>
		/// Hides every sprite in all four question sprite dictionaries, including the custom
		/// background and foreground. It then shows whatever is stored under the key and shows the
		/// custom pair again. _key changes even when nothing matches, and the exception comes only
		/// after the hiding. A part with only audio counts as missing.
		/// </summary>
		public void ShowQuestionPart(string key)
		{
			var found = false;
			_key = key;
			foreach (var graphic in _questionGraphics.Values)
			{
				graphic.Visible = false;
			}
			foreach (var text in _questionTexts.Values)
			{
				text.Visible = false;
			}
			foreach (var animation in _questionAnimations.Values)
			{
				animation.Visible = false;
			}
			foreach (var video in QuestionVideos.Values)
			{
				video.Visible = false;
			}
			if (_questionGraphics.ContainsKey(key))
			{
				_questionGraphics[key].Visible = true;
				found = true;
			}
			if (_questionTexts.ContainsKey(key))
			{
				_questionTexts[key].Visible = true;
				found = true;
			}
			if (_questionAnimations.ContainsKey(key))
			{
				_questionAnimations[key].Visible = true;
				found = true;
			}
			if (QuestionVideos.ContainsKey(key))
			{
				QuestionVideos[key].Visible = true;
				found = true;
			}
			if (_questionCustomBackground != null && _questionGraphics.ContainsKey(_questionCustomBackground)) _questionGraphics[_questionCustomBackground].Visible = true;
			if (_questionCustomForeground != null && _questionGraphics.ContainsKey(_questionCustomForeground)) _questionGraphics[_questionCustomForeground].Visible = true;
			if (!found) throw new KeyNotFoundException("Key: [" + key + "]does not exist in any question media dictionary");
		}

		/// <summary>
		/// T must be exactly IText, IGraphic, IAnimation or IVideo. Any other type, including a
		/// concrete sprite class, throws KeyNotFoundException, as does a missing key. Audio cannot
		/// be fetched here.
		/// </summary>
		public T GetQuestionPart<T>(string key) where T : ISprite
		{
			if (typeof(T) == typeof(IText) && _questionTexts.ContainsKey(key)) return (T)_questionTexts[key];
			if (typeof(T) == typeof(IGraphic) && _questionGraphics.ContainsKey(key)) return (T)_questionGraphics[key];
			if (typeof(T) == typeof(IAnimation) && _questionAnimations.ContainsKey(key)) return (T)_questionAnimations[key];
			if (typeof(T) == typeof(IVideo) && QuestionVideos.ContainsKey(key)) return (T)QuestionVideos[key];
			throw new KeyNotFoundException(string.Format("Key \"{0}\" does not exist for type {1}.", key, typeof(T)));
		}

		public void ShowQuestionArea()
		{
			_questionAreaRectangleSprite.Visible = true;
		}
		public void HideQuestionArea()
		{
			_questionAreaRectangleSprite.Visible = false;
		}

		public void ShowAnswerArea()
		{
			_answerAreaRectangleSprite.Visible = true;
		}
		public void HideAnswerArea()
		{
			_answerAreaRectangleSprite.Visible = false;
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Custom background and foreground are disposed directly. Ready-made sprites from question
		/// parts are detached by setting their parent to null, so disposing the root does not reach
		/// them.
		/// </summary>
		public void Dispose()
		{
			if (_questionCustomBackground != null && _questionGraphics.ContainsKey(_questionCustomBackground)) _questionGraphics[_questionCustomBackground].Dispose();
			if (_questionCustomForeground != null && _questionGraphics.ContainsKey(_questionCustomForeground)) _questionGraphics[_questionCustomForeground].Dispose();

			// Passed in question data must be released
			if (_usingPassedInGraphics)
			{
				foreach (var graphic in _questionGraphics.Values)
				{
					graphic.ChangeParentTo(null, false);
				}
			}
			if (_usingPassedInAnimations)
			{
				foreach (var animation in _questionAnimations.Values)
				{
					animation.ChangeParentTo(null, false);
				}
			}
			if (_usingPassedInVideos)
			{
				foreach (var video in QuestionVideos.Values)
				{
					video.ChangeParentTo(null, false);
				}
			}

			// Now dispose of the screen element.  This disposes of its children as well.
			_multipleChoiceRectangleSprite.Dispose();
		}

		#endregion

		#region Create Question

		/// <summary>
		/// Rebuilds the question box and fills it with each part's media. Texts are created hidden,
		/// named media are made through the factories, and ready-made media are reparented. A
		/// part's media stays hidden until ShowQuestionPart; the custom graphics are visible from
		/// the start.
		/// </summary>
		protected virtual void CreateQuestion()
		{
			// Z index is kept track of to ensure that custom graphics can be placed on top of the question box but not in front of things like instructor animations etc.
			int defaultChildZIndex = 0;
			// A previous box is disposed before it is replaced.
			if (_questionBox != null) _questionBox.Dispose();

			// Create question box
			if (_questionBoxName != null)
			{
				// Builds a button box when a name was given; otherwise a plain rectangle placed at
				// (-1000,-1000) until JustifyQuestion moves it.
				_questionBox = _buttonFactory.Create(MediaSet, _questionBoxName, _questionBoxHighlightName, _questionBoxDimName, _questionAreaRectangleSprite);
			}
			else
			{
				_questionBox = _rectangleFactory.Create(new Rect(-1000, -1000, DefaultQuestionBoxWidth, DefaultQuestionBoxHeight), _questionAreaRectangleSprite);
			}
			// Forwards presses from whichever box was built to QuestionBoxPressed subscribers,
			// with this component as sender.
			_questionBox.Pressed += (sender, args) =>
				{
					_questionBoxPressed.RaiseEvent(this, new PressEventArgs());
				};

			var anyGraphics = false;
			var anyAnimations = false;
			var anyVideos = false;
			// Custom background
			if (!string.IsNullOrEmpty(_questionCustomBackground))
			{
				IGraphic existing;
				if (_questionGraphics.TryGetValue(_questionCustomBackground, out existing)) _questionGraphics[_questionCustomBackground].Dispose();
				_questionGraphics[_questionCustomBackground] = GraphicFactory.Create(MediaSet, _questionCustomBackground, _questionBox, false);
				_questionGraphics[_questionCustomBackground].ZIndex = defaultChildZIndex;
				_questionGraphics[_questionCustomBackground].Visible = true;
			}
			// Actual text and media
			foreach (var questionPart in QuestionParts)
			{
				var choice = questionPart.Value;
				if (!string.IsNullOrEmpty(choice.Text))
				{
					IText existing;
					// An existing entry for the same key is disposed before replacement, so
					// CreateQuestion can run again without leaving the old sprite in the box.
					if (_questionTexts.TryGetValue(questionPart.Key, out existing)) existing.Dispose();
					_questionTexts[questionPart.Key] = _textFactory.Create(choice.Text, _questionBox);
					// Question text also takes AnswerColor.
					_questionTexts[questionPart.Key].SetColor(AnswerColor);
					_questionTexts[questionPart.Key].Location = Point.Origin;
					_questionTexts[questionPart.Key].Visible = false;
				}
				// Load graphics from names
				if (!string.IsNullOrEmpty(choice.GraphicMediaName))
				{
					IGraphic existing;
					if (_questionGraphics.TryGetValue(questionPart.Key, out existing)) _questionGraphics[questionPart.Key].Dispose();
					_questionGraphics[questionPart.Key] = GraphicFactory.Create(MediaSet, choice.GraphicMediaName, _questionBox, false);
					_questionGraphics[questionPart.Key].Visible = false;
					anyGraphics = true;
				}
				// Pass graphics in data
				if (choice.GraphicMedia != null)
				{
					// The ready-made graphic moves into the question box one z level above the
					// box, and that level becomes defaultChildZIndex, which lifts the custom
					// foreground above it. Example: a box at z index 5 puts the media at 6 and the
					// foreground at 7. With no ready-made media, the foreground gets 1.
					choice.GraphicMedia.ChangeParentTo(_questionBox, false);
					defaultChildZIndex = choice.GraphicMedia.ZIndex = _questionBox.ZIndex + 1;
					_questionGraphics[questionPart.Key] = choice.GraphicMedia;
					_questionGraphics[questionPart.Key].Visible = false;
					_usingPassedInGraphics = true;
				}
				if (!string.IsNullOrEmpty(choice.AudioMediaName))
				{
					IAudio existing;
					if (QuestionAudios.TryGetValue(questionPart.Key, out existing)) QuestionAudios[questionPart.Key].Dispose();
					// Audio is not parented to the box; PlayQuestionMedia plays it through the
					// audio manager.
					QuestionAudios[questionPart.Key] = _audioFactory.Create(MediaSet, choice.AudioMediaName, AudioType.FX, AudioRequirement.Sync);
				}
				if (!string.IsNullOrEmpty(choice.AnimationMediaName))
				{
					IAnimation existing;
					if (_questionAnimations.TryGetValue(questionPart.Key, out existing)) _questionAnimations[questionPart.Key].Dispose();
					_questionAnimations[questionPart.Key] = _animationFactory.Create(MediaSet, choice.AnimationMediaName, _questionBox);
					_questionAnimations[questionPart.Key].Visible = false;
					anyAnimations = true;
				}
				// Pass animation in data
				if (choice.AnimationMedia != null)
				{
					choice.AnimationMedia.ChangeParentTo(_questionBox, false);
					defaultChildZIndex = choice.AnimationMedia.ZIndex = _questionBox.ZIndex + 1;
					_questionAnimations[questionPart.Key] = choice.AnimationMedia;
					_questionAnimations[questionPart.Key].Visible = false;
					_usingPassedInAnimations = true;
				}
				if (!string.IsNullOrEmpty(choice.VideoMediaName))
				{
					IVideo existing;
					if (QuestionVideos.TryGetValue(questionPart.Key, out existing)) QuestionVideos[questionPart.Key].Dispose();
					QuestionVideos[questionPart.Key] = _videoFactory.Create(_audioManager, MediaSet, choice.VideoMediaName, _questionBox);
					QuestionVideos[questionPart.Key].Visible = false;
					anyVideos = true;
				}
				// Pass video in data
				if (choice.VideoMedia != null)
				{
					choice.VideoMedia.ChangeParentTo(_questionBox, false);
					defaultChildZIndex = choice.VideoMedia.ZIndex = _questionBox.ZIndex + 1;
					QuestionVideos[questionPart.Key] = choice.VideoMedia;
					QuestionVideos[questionPart.Key].Visible = false;
					_usingPassedInVideos = true;
				}
				// Checked after each part, and the flags accumulate across parts. Throws when one
				// part names a graphic and another passes one in, or when a single part has both a
				// name and a ready-made graphic.
				if (anyGraphics && _usingPassedInGraphics) throw new ArgumentException("Different question parts passed in graphics and also expect the component to create graphics. All question parts must use the same type.");
				if (anyAnimations && _usingPassedInAnimations) throw new ArgumentException("Different question parts passed in animations and also expect the component to create animations. All question parts must use the same type.");
				if (anyVideos && _usingPassedInVideos) throw new ArgumentException("Different question parts passed in videos and also expect the component to create videos. All question parts must use the same type.");
			}
			// Created after all parts, so its z index can sit one above the highest ready-made
			// media level.
			if (!string.IsNullOrEmpty(_questionCustomForeground))
			{
				IGraphic existing;
				if (_questionGraphics.TryGetValue(_questionCustomForeground, out existing)) _questionGraphics[_questionCustomForeground].Dispose();
				_questionGraphics[_questionCustomForeground] = GraphicFactory.Create(MediaSet, _questionCustomForeground, _questionBox, false);
				_questionGraphics[_questionCustomForeground].ZIndex = defaultChildZIndex + 1;
				_questionGraphics[_questionCustomForeground].Visible = true;
			}
		}

		#endregion

		#region Create Answers

		/// <summary>
		/// Makes one box per IndexedAnswer in display order, so _answerBoxes[i] shows the answer
		/// with Index i. Old boxes are disposed first.
		/// </summary>
		protected virtual void CreateAnswers()
		{
			//Create answers
			if (_answerBoxes.Count != 0)
			{
				foreach (var screenElement in _answerBoxes)
				{
					screenElement.Dispose();
				}
				_answerBoxes.Clear();
			}

			foreach (var answer in IndexedAnswers)
			{
				ISprite screenElement;
				if (_answerBoxName != null)
				{
					screenElement = _buttonFactory.Create(MediaSet, _answerBoxName, _answerBoxHighlightName, _answerBoxDimName, _answerAreaRectangleSprite);
				}
				else
				{
					// Plain rectangle boxes also reset the stored box size to the defaults, which
					// the vertical layout reads.
					_answerBoxWidth = DefaultAnswerBoxWidth;
					_answerBoxHeight = DefaultAnswerBoxHeight;
					screenElement = _rectangleFactory.Create(new Rect(-1000, -1000, _answerBoxWidth, _answerBoxHeight), _answerAreaRectangleSprite);
				}
				// Each handler captures its own answer, so a press reports that box's answer and
				// its display index.
				var answer1 = answer;
				screenElement.Pressed += (sender, args) =>
										 {
											 _answerSelected.RaiseEvent(this, new AnswerSelectedEventArgs(answer1, answer1.Index));
										 };
				screenElement.Enable();

				var text = _textFactory.Create(answer.Text, screenElement);
				text.Location = Point.Origin;
				text.SetColor(AnswerColor);
				// The text is centered here and again in CenterAnswersContents, which also applies
				// the font size and AnswerBoxAdjustment.
				text.CenterOnParent();

				// The cast relies on the constructor, which accepts a dim name only together with
				// a base name, so this box was made by the button factory. The dim graphic starts
				// hidden.
				if (_answerBoxDimName != null)
				{
					//Set up the gray sprite
					((IButtonSprite)screenElement).GraySprite = GraphicFactory.Create(MediaSet, _answerBoxDimName, screenElement, false);
					((IButtonSprite)screenElement).GraySprite.Visible = false;
				}
				_answerBoxes.Add(screenElement);
			}
		}

		/// <summary>
		/// Does nothing until every media piece reports downloaded, so it has to be called once
		/// IsDownloaded is true. Order: read the box size, place the question box, center its
		/// contents relative to it, center the answer texts, then arrange the answer boxes.
		/// </summary>
		public void LayoutQuestionAndAnswers()
		{
			if (IsDownloaded)
			{
				if (_answerBoxes.Count > 0)
				{
					// Refreshes the stored size from the first box, which for button boxes may
					// differ from the defaults; the vertical branch of LayoutAnswers reads it.
					_answerBoxWidth = _answerBoxes[0].Width;
					_answerBoxHeight = _answerBoxes[0].Height;
				}
				JustifyQuestion();
				CenterQuestionContents();
				CenterAnswersContents();
				LayoutAnswers();
			}
		}

		/// <summary>
		/// Left puts the box's registration point and position at the area origin. Center puts it
		/// at the middle of the area, for example (400,150) for an 800x300 area. Right and other
		/// values throw.
		/// </summary>
		private void JustifyQuestion()
		{
			switch (QuestionJustification)
			{
				case Justification.Left:
					if (_questionBox != null)
					{
						_questionBox.RegPoint = Point.Origin;
						_questionBox.Location = Point.Origin;
					}
					break;
				case Justification.Center:
					if (_questionBox != null)
					{
						_questionBox.CenterRegPoint(false, false, true);
						_questionBox.Location = new Point(QuestionAreaWidth / 2, QuestionAreaHeight / 2);
					}
					break;
				default:
					throw new NotImplementedException("Justification.Right not yet supported.");
			}
		}

		/// <summary>
		/// Question texts are centered, and graphics and animations are shrunk if needed and
		/// centered with QuestionBoxAdjustment. Videos are not repositioned here.
		/// </summary>
		private void CenterQuestionContents()
		{
			foreach (var text in _questionTexts)
			{
				text.Value.CenterOnParent();
			}

			foreach (var graphicSprite in _questionGraphics.Values)
			{
				ResizeAndCenterSpriteInQuestionBox(graphicSprite, QuestionBoxBufferSize, QuestionBoxAdjustment);
			}

			foreach (var animationSprite in _questionAnimations.Values)
			{
				ResizeAndCenterSpriteInQuestionBox(animationSprite, QuestionBoxBufferSize, QuestionBoxAdjustment);
			}

			// Don't mess up spacing of custom graphics defined in the TPF
			if (_questionCustomBackground != null && _questionGraphics.ContainsKey(_questionCustomBackground))
			{
				// The custom graphics are also in _questionGraphics, so the loop above already
				// placed them. These calls place them again from the box center with their own
				// adjustments.
				ResizeAndCenterSpriteInQuestionBox(_questionGraphics[_questionCustomBackground], QuestionBoxBufferSize, QuestionCustomBackgroundAdjustment);
			}
			if (_questionCustomForeground != null && _questionGraphics.ContainsKey(_questionCustomForeground))
			{
				ResizeAndCenterSpriteInQuestionBox(_questionGraphics[_questionCustomForeground], QuestionBoxBufferSize, QuestionCustomForegroundAdjustment);
			}
		}

		/// <summary>
		/// Shrinks only sprites larger than the parent in either dimension. It leaves bufferSize of
		/// margin unless the parent is smaller than twice the buffer, in which case it uses the
		/// full parent size. Examples: a parent width of 325 with buffer 10 gives a maximum of 315;
		/// a parent width of 15 gives 15. The sprite is then placed at the parent center plus the
		/// adjustment: 325x219 with (5,-3) gives (167.5,106.5).
		/// </summary>
		private void ResizeAndCenterSpriteInQuestionBox(ISprite sprite, uint bufferSize, Point adjustment)
		{
			if (sprite.Width > sprite.ParentSprite.Width || sprite.Height > sprite.ParentSprite.Height)
			{
				double maxWidth;
				if (sprite.ParentSprite.Width - bufferSize < bufferSize)
				{
					maxWidth = sprite.ParentSprite.Width;
				}
				else
				{
					maxWidth = sprite.ParentSprite.Width - bufferSize;
				}
				double maxHeight;
				if (sprite.ParentSprite.Height - bufferSize < bufferSize)
				{
					maxHeight = sprite.ParentSprite.Height;
				}
				else
				{
					maxHeight = sprite.ParentSprite.Height - bufferSize;
				}
				sprite.Resize(maxWidth, maxHeight, true, true);
			}
			sprite.Location = new Point(sprite.ParentSprite.Width / 2, sprite.ParentSprite.Height / 2);
			var offsetX = sprite.X + adjustment.X;
			var offsetY = sprite.Y + adjustment.Y;
			sprite.Location = new Point(offsetX, offsetY);
			sprite.CenterRegPoint(false, true, false);
		}
		/// <summary>
		/// Touches only children whose runtime type is exactly Text. Each gets TextFontSize, is
		/// centered, and is then shifted by AnswerBoxAdjustment.
		/// </summary>
		private void CenterAnswersContents()
		{
			foreach (var textSprite in from answerBox in _answerBoxes from child in answerBox.Children where child.GetType() == typeof(Text) select child)
			{
				((Text)textSprite).FontSize = TextFontSize;
				((Text)textSprite).CenterOnParent();
				var offsetX = ((Text)textSprite).Location.X + AnswerBoxAdjustment.X;
				var offsetY = ((Text)textSprite).Location.Y + AnswerBoxAdjustment.Y;
				((Text)textSprite).Location = new Point(offsetX, offsetY);
			}
		}
		/// <summary>
		/// Arranges the answer boxes inside the answer area. Up lays them in one or two rows; any
		/// other orientation stacks them in one column.
		/// </summary>
		private void LayoutAnswers()
		{
			switch (Orientation)
			{
				case Orientation.Up:
					{
						// The width estimate uses the first box's natural width for every box. At
						// 800 or more, each box's Resize gets 795/total; for example, four boxes
						// of natural width 200 total 800 and give 0.99375. The threshold is fixed
						// and does not follow AnswerAreaWidth.
						var totalAnswerWidth = _answerBoxes[0].NaturalWidth * _answerBoxes.Count;
						if (totalAnswerWidth >= 800)
						{
							foreach (var answerBox in _answerBoxes)
							{
								answerBox.Resize(795 / totalAnswerWidth, true);
							}
						}
						if (Rows == 1)
						{
							_answerBoxes.EvenlyDistribute(Point.Origin, new Point(AnswerAreaWidth, 0));
						}
						else if (Rows == 2)
						{
							var totalCtr = _answerBoxes.Count;
							var numInFirstList = totalCtr / 2;
							// An odd count puts the extra box in the top row: five answers give 3
							// on top and 2 below, in display order.
							if (totalCtr % 2 == 1) //odd number of answers, we'll put the extra one on top
							{
								numInFirstList += 1;
							}
							var firstRow = new List<ISprite>(_answerBoxes.GetRange(0, numInFirstList));
							var secondRow = new List<ISprite>(_answerBoxes.GetRange(numInFirstList, (_answerBoxes.Count - numInFirstList)));
							switch (AnswerJustification)
							{
								case Justification.Left:
									// Left spreads each row over the full area width; the second
									// row sits 10 below the first row's height.
									firstRow.EvenlyDistribute(Point.Origin, new Point(AnswerAreaWidth, 0));
									secondRow.EvenlyDistribute(new Point(0, firstRow[0].Height + 10), new Point(AnswerAreaWidth, firstRow[0].Height + 10));
									break;
								case Justification.Center:
									// Each row's width is the sum of its box widths plus 10 per
									// box, centered in the area. Example: an 800 area with three
									// 200-wide boxes gives a row width of 630 and a start of 85,
									// so the boxes spread from 85 to 715. The second row sits 10
									// below the first row's height.
									double firstRowWidth = 0;
									foreach (var answer in firstRow)
									{
										firstRowWidth += answer.Width;
									}
									double secondRowWidth = 0;
									foreach (var answer in secondRow)
									{
										secondRowWidth += answer.Width;
									}
									firstRowWidth += (firstRow.Count) * 10; //buffer of 10px
									secondRowWidth += (secondRow.Count) * 10; //buffer of 10px
									var firstRowStart = (AnswerAreaWidth - firstRowWidth) / 2;
									var secondRowStart = (AnswerAreaWidth - secondRowWidth) / 2;
									firstRow.EvenlyDistribute(new Point(firstRowStart, 0), new Point(firstRowStart + firstRowWidth, 0));
									secondRow.EvenlyDistribute(new Point(secondRowStart, firstRow[0].Height + 10), new Point(secondRowStart + secondRowWidth, firstRow[0].Height + 10));
									break;
								default:
									throw new NotImplementedException("Justification.Right not yet supported.");
							}
						}
						else
						{
							// Rows of 0 or above 2 throw here, including when they are set through
							// the Rows property.
							throw new IndexOutOfRangeException("Only 1 or 2 rows are supported. You selected: " + Rows);
						}
						break;
					}
				default:
					{
						// A box wider than the area falls back to Left, so the column starts at x
						// = 0 rather than at a negative offset.
						var justification = _answerBoxWidth > AnswerAreaWidth ? Justification.Left : AnswerJustification;
						switch (justification)
						{
							case Justification.Left:
								_answerBoxes.EvenlyDistribute(Point.Origin, new Point(0, AnswerAreaHeight));
								break;
							case Justification.Center:
								// Example: an area width of 800 and a box width of 200 put the
								// column at x = 300.
								var x = (AnswerAreaWidth - _answerBoxWidth) / 2;
								_answerBoxes.EvenlyDistribute(new Point(x, 0), new Point(x, AnswerAreaHeight));
								break;
							default:
								throw new NotImplementedException("Justification.Right not yet supported.");
						}
						break;
					}
			}
		}

		#endregion

		#region Play

		/// <summary>
		/// A non-empty key also becomes the current part for later calls. Only the audio and
		/// animation under the current key are played; videos and text are not. Returns one wait
		/// event per started item, or an empty array when the part has neither.
		/// </summary>
		public WaitEvent[] PlayQuestionMedia(string key = null)
		{
			if (!string.IsNullOrEmpty(key)) _key = key;
			if (string.IsNullOrEmpty(_key))
			{
				throw new KeyNotFoundException(
					"No valid question part selected or none selected. Must call PlayQuestionMedia(key) or ShowQuestionPart(key) when there is more than one question part.");
			}
			var waitEvents = new List<WaitEvent>();
			if (QuestionAudios.ContainsKey(_key)) waitEvents.Add(_audioManager.Play(QuestionAudios[_key], false));
			if (_questionAnimations.ContainsKey(_key)) waitEvents.Add(_questionAnimations[_key].Play(true, -1, -1));
			return waitEvents.ToArray();
		}

		#endregion

		#region Utilities

		/// <summary>
		/// Button boxes use their own highlight, and rectangle boxes highlight each text child;
		/// other sprite types are left unchanged. The flashing and gray helpers below follow the
		/// same split.
		/// </summary>
		public void HighlightAnswers()
		{
			if (_answerBoxes.Count != 0)
			{
				for (var i = 0; i < _answerBoxes.Count; i++)
				{
					HighlightAnswer(_answerBoxes[i]);
				}
			}
		}
		protected void HighlightAnswer(ISprite answer)
		{
			if (answer is IButtonSprite)
			{
				((IButtonSprite)answer).Highlight();
			}
			else if (answer is IRectangleSprite)
			{
				//use children from rectangle for highlighting
				foreach (var child in answer.Children)
				{
					if (child is IText) ((IText)child).Highlight();
				}
			}
		}

		public void UnhighlightAnswers()
		{
			if (_answerBoxes.Count != 0)
			{
				for (var i = 0; i < _answerBoxes.Count; i++)
				{
					UnhighlightAnswer(_answerBoxes[i]);
				}
			}
		}
		protected void UnhighlightAnswer(ISprite answer)
		{
			if (answer is IButtonSprite)
			{
				((IButtonSprite)answer).Unhighlight();
			}
			else if (answer is IRectangleSprite)
			{
				foreach (var child in answer.Children)
				{
					if (child is IText) ((IText)child).Unhighlight();
				}
			}
		}

		/// <summary>
		/// Does nothing when there are no answer boxes. Otherwise the index is a display position
		/// and must lie within the list, or the List indexer throws.
		/// </summary>
		public void HighlightAnswer(int index)
		{
			if (_answerBoxes.Count != 0)
			{
				HighlightAnswer(_answerBoxes[index]);
			}
		}
		public void UnhighlightAnswer(int index)
		{
			if (_answerBoxes.Count != 0)
			{
				UnhighlightAnswer(_answerBoxes[index]);
			}
		}

		public void StartFlashingAnswer(int index)
		{
			if (_answerBoxes.Count != 0)
			{
				StartFlashingAnswer(_answerBoxes[index]);
			}
		}
		protected void StartFlashingAnswer(ISprite answer)
		{
			if (answer is IButtonSprite)
			{
				((IButtonSprite)answer).StartFlashing();
			}
			else if (answer is IRectangleSprite)
			{
				foreach (var child in answer.Children)
				{
					if (child is IText) ((IText)child).StartFlashing();
				}
			}
		}

		public void StopFlashingAnswer(int index)
		{
			if (_answerBoxes.Count != 0)
			{
				StopFlashingAnswer(_answerBoxes[index]);
			}
		}
		protected void StopFlashingAnswer(ISprite answer)
		{
			if (answer is IButtonSprite)
			{
				((IButtonSprite)answer).StopFlashing();
			}
			else if (answer is IRectangleSprite)
			{
				foreach (var child in answer.Children)
				{
					if (child is IText) ((IText)child).StopFlashing();
				}
			}
		}

		public void GrayAnswer(int index)
		{
			if (_answerBoxes.Count != 0)
			{
				GrayAnswer(_answerBoxes[index]);
			}
		}
		protected void GrayAnswer(ISprite answer)
		{
			if (answer is IButtonSprite)
			{
				((IButtonSprite)answer).Gray();
			}
			else if (answer is IRectangleSprite)
			{
				foreach (var child in answer.Children)
				{
					if (child is IText) ((IText)child).Gray();
				}
			}
		}

		public void UngrayAnswer(int index)
		{
			if (_answerBoxes.Count != 0)
			{
				UngrayAnswer(_answerBoxes[index]);
			}
		}
		protected void UngrayAnswer(ISprite answer)
		{
			if (answer is IButtonSprite)
			{
				((IButtonSprite)answer).Ungray();
			}
			else if (answer is IRectangleSprite)
			{
				foreach (var child in answer.Children)
				{
					if (child is IText) ((IText)child).Ungray();
				}
			}
		}

		public void EnableAnswer(int index)
		{
			if (_answerBoxes.Count != 0)
			{
				_answerBoxes[index].Enable();
			}
		}
		/// <summary>
		/// CreateAnswers already enables each box when it is created, so this is needed only after
		/// boxes were disabled.
		/// </summary>
		public void EnableAnswers()
		{
			foreach (var answerBox in _answerBoxes)
			{
				answerBox.Enable();
			}
		}
		public void DisableAnswer(int index)
		{
			if (_answerBoxes.Count != 0)
			{
				_answerBoxes[index].Disable();
			}
		}
		public void DisableAnswers()
		{
			foreach (var answerBox in _answerBoxes)
			{
				answerBox.Disable();
			}
		}
		public void EnableQuestionBox()
		{
			_questionBox.Enable();
		}
		public void DisableQuestionBox()
		{
			_questionBox.Disable();
		}
		/// <summary>
		/// Returns the display index of the last correct answer in display order, or -1 when none
		/// is marked correct. Example: with order [2,0,1] and answers[0] correct, it returns 1.
		/// </summary>
		public virtual int CorrectAnswer()
		{
			var index = -1;
			foreach (var answerIndexed in IndexedAnswers.Where(answerIndexed => answerIndexed.IsCorrect))
			{
				index = answerIndexed.Index;
			}

			return index;
		}
		/// <summary>
		/// Returns the internal list itself, not a copy; entry i is the original position of the
		/// answer shown at position i.
		/// </summary>
		public List<int> RandomizedOrder()
		{
			return _randomOrder;
		}

		/// <summary>
		/// This is a utility function that gets the text sprite component of the answer display window. This assumes that there is only a single text associated with the answer screen.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public IText GetAnswerText(int index)
		{
			// Returns null when the box has no text child; an index out of range throws.
			return _answerBoxes[index].Children.FirstOrDefault(s => s is IText) as IText;
		}
		#endregion

		#region Lifecycle
		/// <summary>
		/// Each category counts as downloaded when it is empty. The question box is checked only if
		/// it is a button. Answers are checked only when the first box is a button, and then every
		/// box is cast to a button, which holds because all boxes come from the same branch in
		/// CreateAnswers.
		/// </summary>
		public virtual bool IsDownloaded
		{
			get
			{
				var isQuestionBoxDownloaded = true;
				var areAnswersDownloaded = true;
				var areQuestionGraphicsDownloaded = true;
				var areQuestionAudiosDownloaded = true;
				var areQuestionAnimationsDownloaded = true;
				var areQuestionVideosDownloaded = true;

				if (_questionBox != null && _questionBox is IButtonSprite)
				{
					isQuestionBoxDownloaded = ((IButtonSprite)_questionBox).IsDownloaded;
				}
				if (_answerBoxes.Count > 0 && _answerBoxes[0] is IButtonSprite)
				{
					areAnswersDownloaded = _answerBoxes.All(x => ((IButtonSprite)x).IsDownloaded);
				}
				if (_questionGraphics.Count > 0)
				{
					areQuestionGraphicsDownloaded = _questionGraphics.Values.All(x => x.IsDownloaded);
				}
				if (QuestionAudios.Count > 0)
				{
					areQuestionAudiosDownloaded = QuestionAudios.Values.All(x => x.IsDownloaded);
				}
				if (_questionAnimations.Count > 0)
				{
					areQuestionAnimationsDownloaded = _questionAnimations.Values.All(x => x.IsDownloaded);
				}
				if (QuestionVideos.Count > 0)
				{
					areQuestionVideosDownloaded = QuestionVideos.Values.All(x => x.IsDownloaded);
				}
				return isQuestionBoxDownloaded && areAnswersDownloaded && areQuestionGraphicsDownloaded && areQuestionAudiosDownloaded && areQuestionAnimationsDownloaded && areQuestionVideosDownloaded;
			}
		}

		/// <summary>
		/// Wraps this component in a DownloadWaitEvent; LayoutQuestionAndAnswers does nothing until
		/// IsDownloaded becomes true.
		/// </summary>
		public DownloadWaitEvent Download()
		{
			return new DownloadWaitEvent(this);
		}

		public IMediaElementLoader MediaElementLoader { get; private set; }
		#endregion
	}
}
