/*
 * Provides the base class for one on-screen ReadingAce question, holding the shared sprite tree,
 * answer lists and optional hint support. The constructor builds a container 325 wide with a
 * hidden shield that blocks input and a hidden finished mark. Only when an audio manager is
 * supplied does it add a hint button on the same spot and a hint audio sequence filled from the
 * subclass's GetHintAudio. Subclasses supply grading, scoring and selection through the abstract
 * members. Setting Finished to true shows the mark, hides the hint and disables input, and Dispose
 * unhooks and disposes the hint objects before disposing the container.
 */
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Imagine.Activities.ReadingAce.QuestionManagers
{
	public abstract class ReadingAceQuestion : IDisposable
	{
	    protected static readonly string[] HINT_MULTIPLE_CHOICE = new [] { "hintMultipleChoice" };
	    protected static readonly string[] HINT_MULTIPLE_CORRECT = new [] { "hintMultipleCorrect1", "hintMultipleCorrect2" };
	    protected static readonly string[] HINT_SELECTABLE_TEXT   = new [] { "hintSelectableText1", "hintSelectableText2" };
	    protected static readonly string[] HINT_ORDERING = new [] { "hintOrdering1", "hintOrdering2" };
	    protected static readonly string[] HINT_TABLE = new [] { "hintTable1", "hintTable2" };

        protected static readonly Color TEXT_HIGHLIGHT_COLOR = new Color(255, 92, 0);
	    protected static readonly Color FILL_HIGHLIGHT_COLOR = new Color(255, 174, 127);
        protected const string CORRECT_MARK = "mark_correct";
		protected const string INCORRECT_MARK = "mark_incorrect";
		protected const string BOX_MARK = "mark_box";
		protected const string BOX_SELECTED_MARK = "mark_box_selected";
	    protected const string HINT_MARK = "mark_hint";
		protected const string BLANK_SPRITE = "blank";

        protected ReadingAceQuestion(IMediaSet mediaSet, IFactory componentFactory, IAudioManager audioManager = null)
		{
			AllAnswers = new List<ISprite>();
			CorrectAnswers = new List<int>();
			ResponseAnswers = new List<int>();
			CorrectMarks = new List<ISprite>();
			IncorrectMarks = new List<ISprite>();

			// The height starts at 0. Disable reads the container's size again on each call, so
			// the shield covers whatever height the container has by then.
			ContainerSprite = componentFactory.RectangleFactory.Create(new Rect(0, 0, 325, 0), null);

			// The shield is a child of the container at ZIndex 10, above the marks (2) and the
			// hint button (1). Because it does not pass events through, it swallows presses on the
			// question while visible, which is how Disable blocks input.
			EventShield = componentFactory.RectangleFactory.Create(new Rect(0, 0, ContainerSprite.Width, ContainerSprite.Height), ContainerSprite);
			EventShield.Enable();
			EventShield.PassthroughEvents = false;
			EventShield.Visible = false;
			EventShield.ZIndex = 10;

			FinishedMark = CreateMark(mediaSet, componentFactory, CORRECT_MARK, ContainerSprite, new Point(285, 0));

            if (audioManager != null)
            {
                HintButton = componentFactory.GraphicFactory.Create(mediaSet, HINT_MARK, ContainerSprite, false);
                HintButton.Enable();
                HintButton.Pressed += OnHintButton;
                HintButton.PassthroughEvents = true;
                HintButton.ZIndex = 1;
                // The hint button and the finished mark share one slot, and Finished hides the
                // button when the mark appears.
                HintButton.Location = FinishedMark.Location;

                HintAudio = new AudioSequence();
                // GetHintAudio runs inside this base constructor, before any derived constructor
                // body, so an override must not rely on fields the subclass sets in its own
                // constructor.
                foreach (var hint in GetHintAudio())
                    HintAudio.Audios.Add(componentFactory.AudioFactory.Create(mediaSet, hint, AudioType.Narration, AudioRequirement.Required));

                AudioManager = audioManager;
            }
        }

		/// <summary>
		/// The finalizer leaves managed sprites alone; only an explicit Dispose releases them and
		/// runs the hint cleanup.
		/// </summary>
		~ReadingAceQuestion()
		{
		}


		public ISprite ContainerSprite { get; private set; }
		private IRectangleSprite EventShield { get; set; }
		public IText Question { get; protected set; }
		public virtual List<ISprite> AllAnswers { get; private set; }
		public virtual List<int> CorrectAnswers { get; private set; }
		public virtual List<int> ResponseAnswers { get; private set; }
		public virtual List<ISprite> CorrectMarks { get; private set; }
		public virtual List<ISprite> IncorrectMarks { get; private set; }
		public virtual ISprite FinishedMark { get; private set; }
		/// <summary>
		/// Finished reads the mark's visibility rather than a field of its own. Assigning false
		/// does nothing, so this setter cannot reopen a finished question.
		/// </summary>
		public bool Finished
		{
			get
			{
				return FinishedMark.Visible;
			}
			protected set
			{
				if (value)
				{
                    FinishedMark.Visible = true;

			        if (IsHintActive)
			            HintButton.Visible = false;

					Disable();
				}
			}
		}

        public IGraphic HintButton { get; private set; }
        protected AudioSequence HintAudio { get; private set; }
        protected IAudioManager AudioManager { get; private set; }
        /// <summary>
        /// True only for an instance constructed with an audio manager that has not yet been
        /// disposed, because Dispose clears AudioManager.
        /// </summary>
        public bool IsHintActive => AudioManager != null && HintButton != null && HintAudio != null;

        /// <summary>
        /// Returns null instead of throwing for an index outside AllAnswers, such as -1 or
        /// AllAnswers.Count.
        /// </summary>
        public ISprite GetSpriteByIndex(int index)
		{
			if (index < 0 || index >= AllAnswers.Count)
				return null;

			return AllAnswers[index];
		}

		/// <summary>
		/// Searches linearly by reference and returns -1 when the sprite is not in AllAnswers.
		/// </summary>
		public int GetIndexBySprite(ISprite sprite)
		{
			for (int i = 0; i < AllAnswers.Count; ++i)
				if (sprite == AllAnswers[i])
					return i;

			return -1;
		}

		/// <summary>
		/// Marks start hidden and let presses pass through, so they never block the answers beneath
		/// them.
		/// </summary>
		protected static IGraphic CreateMark(IMediaSet mediaSet, IFactory componentFactory, string mediaName, ISprite parent, Point location)
		{
			var mark = componentFactory.GraphicFactory.Create(mediaSet, mediaName, parent, false);
			mark.Visible = false;
			mark.PassthroughEvents = true;
			mark.ZIndex = 2;
			mark.Location = location;
			return mark;
		}

        public abstract bool IsAnswered();
        public abstract bool IsResponseCorrect();
        public abstract bool GradeAndReport();
        public abstract short[] GetScoring();
		public abstract void ForceCorrectAnswers();
		public abstract void ShowCorrectAnswers();
		public abstract void PrepareForNextAttempt();
		public abstract void ResetSelections();
        public abstract ReadingAceQuestionType GetQuestionType();

        public virtual WaitEvent[] Download()
        {
            var resources = new List<WaitEvent>();

            if (IsHintActive)
            {
                resources.Add(HintButton.Download());
                resources.Add(HintAudio.Download());
            }

            // FinishedMark is typed as ISprite, so only a mark that is an IGraphic adds a download
            // event.
            if (FinishedMark is IGraphic)
                resources.Add((FinishedMark as IGraphic).Download());

			return resources.ToArray();
		}

		public virtual void Layout()
		{

		}

		/// <summary>
		/// Leaves the shield up once Finished is set, so a finished question stays locked even if
		/// Enable is called.
		/// </summary>
		public void Enable()
		{
			if (!Finished)
				EventShield.Visible = false;
		}

		public void Disable()
		{
			EventShield.Location = new Point(0, 0);
			EventShield.Width = ContainerSprite.Width;
			EventShield.Height = ContainerSprite.Height;
			EventShield.Visible = true;
		}

		public bool IsEnabled()
		{
			return !EventShield.Visible;
		}

		/// <summary>
		/// Compares counts only: 3 responses against 3 answers returns true.
		/// </summary>
		public virtual bool HasAllAnswersSelected()
		{
			return ResponseAnswers.Count == AllAnswers.Count;
		}

		/// <summary>
		/// True when some answers were picked, all of them correct, but not every correct one, and
		/// no incorrect mark is showing. With CorrectAnswers {1, 3}, responses {1} give true, {1,
		/// 3} give false because nothing is missing, and {1, 2} give false because 2 is not
		/// correct.
		/// </summary>
		public virtual bool HasOnlyButNotEnoughCorrect()
		{
			bool anyResponses = ResponseAnswers.Any();
			bool responsesCorrect = ResponseAnswers.All(x => CorrectAnswers.Contains(x));
			bool missingAnswers = CorrectAnswers.Any(x => !ResponseAnswers.Contains(x));
			bool incorrectHidden = !IncorrectMarks.Any(x => x.Visible);

			return anyResponses && responsesCorrect && missingAnswers && incorrectHidden;
		}

        /// <summary>
        /// Unsubscribes from Pressed before disposing the hint button. Clearing AudioManager makes
        /// IsHintActive false, so a later press or Dispose skips the hint objects disposed here.
        /// </summary>
        public virtual void Dispose()
        {
            if (IsHintActive)
            {
                HintButton.Pressed -= OnHintButton;
                HintButton.Dispose();

                HintAudio.Audios.ForEach(x => x.Dispose());

                AudioManager = null;
            }

            ContainerSprite.Dispose();
            GC.SuppressFinalize(this);
		}

        private void OnHintButton(object sender, PressEventArgs e)
        {
            // Checks IsHintActive again because Dispose clears AudioManager, then plays the whole
            // hint sequence.
            if (IsHintActive)
                AudioManager.Play(HintAudio, false);
        }

        protected abstract IEnumerable<string> GetHintAudio();
	}
}
