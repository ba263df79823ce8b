/*
 * Models one multiple-choice question. Option binds an answer sprite, optionally paired with an
 * audio button, to a correctness flag. It raises OnSelected, with itself as sender, when the
 * answer is pressed. Decision subscribes to every option, counts presses in Attempts and records
 * the last pressed option before forwarding to OnDecisionMade. Its other methods set visibility,
 * enabling, highlighting and flashing on all options or on one by index, and Shuffle swaps options
 * between their existing screen positions.
 */
using System;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities
{
    public class Decision
    {
        /// <summary>
        /// Counts every selection, including repeated presses of the same option.
        /// </summary>
        public int Attempts { get; private set; }
        public Option[] Options;
        private readonly IRandomFactory _randomFactory;
        public delegate void DecisionMadeHandler(object sender, EventArgs args);
        public Option PreviousResponse;

        private DecisionMadeHandler _onDecisionMade;

        /// <summary>
        /// Index is the option's array position unless indices is given, in which case indices must
        /// be at least as long as options.
        /// </summary>
        public Decision(Option[] options, IRandomFactory randomFactory, int[] indices = null)
        {
            Options = options;
            _randomFactory = randomFactory;
            for (int i = 0; i < options.Length; i++)
            {
                options[i].Index = indices == null ? i : indices[i];
                options[i].OnSelected += OnOnSelected;
            }
        }

        private void OnOnSelected(object sender, EventArgs args)
        {
            Attempts += 1;
            // Option raises OnSelected with itself as sender, so this cast yields the pressed
            // option.
            PreviousResponse = sender as Option;
            if (_onDecisionMade != null)
                _onDecisionMade(sender, args);
        }

        public event DecisionMadeHandler OnDecisionMade
        {
            add { _onDecisionMade += value; }
            remove { _onDecisionMade -= value; }
        }

        public void Dispose()
        {
            foreach (Option o in Options)
                o.Dispose();
        }

        public void Hide()
        {
            foreach (Option o in Options)
                o.Visible = false;
        }

        /// <summary>
        /// Leaves only the correct options shown; each hidden option is also unhighlighted by the
        /// Visible setter.
        /// </summary>
        public void HideIncorrectOptions()
        {
            foreach (Option o in Options)
                o.Visible = o.IsCorrect;
        }

        public void Show()
        {
            foreach (Option o in Options)
                o.Visible = true;
        }

        public void Enable()
        {
            foreach (Option o in Options)
                o.Enable();
        }

        public void Disable()
        {
            foreach (Option o in Options)
                o.Disable();
        }

        public void Shuffle()
        {
            // Snapshot of positions in the original order; ToArray runs the query before Shuffle
            // reorders the array. Afterwards each option takes the position that array index had,
            // e.g. if the options at 0 and 1 trade places in the array, they also trade places on
            // screen. Index values are not changed.
            var points = Options.Cast<Option>().Select(o => o.Location);
            Point[] pointsArray = points.ToArray();
            Options.Shuffle(_randomFactory);
            for (int i = 0; i < Options.Length; i++)
                Options[i].Location = pointsArray[i];
        }

        /// <summary>
        /// -1 means all options; an index at or past the end is ignored.
        /// </summary>
        public void Highlight(int index = -1)
        {
            if (index == -1)
            {
                foreach (Option o in Options)
                    o.Highlight();
                return;
            }
            if (index < Options.Length)
                Options[index].Highlight();
        }

        public void HighlightCorrect()
        {
            Option correctOption = Options.FirstOrDefault(o => o.IsCorrect);
            if (correctOption != null)
                correctOption.Highlight();
        }

        public void Unhighlight(int index = -1)
        {
            if (index == -1)
            {
                foreach (Option o in Options)
                    o.Unhighlight();
                return;
            }
            if (index < Options.Length)
                Options[index].Unhighlight();
        }

        public void StartFlashing(int index = -1)
        {
            if (index == -1)
            {
                foreach (Option o in Options)
                {
                    // Applies only to the all-options case; flashing a single index ignores
                    // BeenSelected.
                    if (!o.BeenSelected)
                        o.StartFlashing();
                }
                return;
            }
            if (index < Options.Length)
                Options[index].StartFlashing();
        }

        public void StopFlashing(int index = -1)
        {
            if (index == -1)
            {
                foreach (Option o in Options)
                    o.StopFlashing();
                return;
            }
            if (index < Options.Length)
                Options[index].StopFlashing();
        }
    }

    public class Option
    {
        protected Activity activity;
        protected readonly Point ORIGIN = new Point(0, 0);
        public delegate void OnSelectedHandler(object sender, EventArgs args);
        public ISprite Media { get; set; }
        public ISprite AudioMedia { get; set; }
        public IAudio RollOverAudio { get; private set; }
        public bool IsEnabled { get { return Media.IsEnabled; } }
        /// <summary>
        /// An explicit interface cast, so it throws InvalidCastException if Media does not
        /// implement IGrayable; the same holds for the IHighlightable casts below.
        /// </summary>
        public bool IsGrayed { get { return ((IGrayable)Media).IsGrayed; } }
        public bool IsCorrect { get; private set; }
        public bool LoopAudio;
        /// <summary>
        /// Set true by each press of Media; Decision.StartFlashing(-1) skips options that have it
        /// set.
        /// </summary>
        public bool BeenSelected;
        public int Index;

        private OnSelectedHandler _onSelected;
        public Point Location 
        { 
            get 
            {
                return AudioMedia != null ? AudioMedia.Location.AddY(-10) : Media.Location;    
            }
            set
            {
                if (AudioMedia != null)
                {
                    // The audio button sits 10 px lower, and the answer is shifted right by the
                    // audio button's natural width. Location reads back the position that was
                    // set.
                    AudioMedia.Location = value.AddY(10);
                    // E.g. setting (100,50) with an audio button of NaturalWidth 40 puts the
                    // button at (100,60) and the answer at (140,50).
                    Media.Location = value.AddX(AudioMedia.NaturalWidth); 
                }
                else
            	    Media.Location = value;
            }
        }


        public bool Visible
        {
            get { return Media.Visible; }
            set
            {
                // Hiding also clears any highlight on the answer sprite.
                if (!value)
                    Unhighlight();
    
                Media.Visible = value;
                if (AudioMedia != null)
                    AudioMedia.Visible = value;
                // Runs on every assignment, shown or hidden, including the one in initialize
                // during construction.
                activity.AudioManager.InterruptSingleChannelSfx();
            }
        }

        public Option(Activity activity, IGraphic graphic, Point location, ISprite highlight = null,
            IAudio rollOverAudio = null, bool loop = false, bool correct = false, bool initVisible = false)
        {
            // Media is assigned inside initialize, so the highlight sprite can only be attached
            // afterwards.
            initialize(activity, graphic, location, rollOverAudio, loop, correct, initVisible);
            if (highlight != null)
                ((IGraphic)Media).HighlightSprite = highlight;
        }

        public Option(Activity activity, IText text, Point location, Color? highlightColor = null,
            IAudio rollOverAudio = null, bool loop = false, bool correct = false, bool initVisible = false)
        {
            initialize(activity, text, location, rollOverAudio, loop, correct, initVisible);
            if (highlightColor != null)
            {
                // Only the red, green and blue components are passed on.
                Color color = highlightColor.Value;
                ((IText)Media).SetHighlightColor(color.R, color.G, color.B);
            }
        }

        public Option(Activity activity, IButtonSprite answerButton, IButtonSprite audioButton, Point location, IAudio rollOverAudio = null, 
            bool loop = false, bool correct = false, bool initVisible = false)
        {
            // Two-button form: pressing the answer selects it, and pressing the audio button plays
            // RollOverAudio.
            initialize(activity, answerButton, audioButton, location, rollOverAudio, loop, correct, initVisible);
        }

        public void Dispose()
        {
            Media.Dispose();
        }

        private void initialize(Activity activity, ISprite media, Point location, IAudio rollOverAudio = null, bool loopAudio = false,
            bool isCorrectOption = false, bool initVisible = false)
        {
            this.activity = activity;
            Media = media;
            RollOverAudio = rollOverAudio;
            LoopAudio = loopAudio;
            // Must follow the assignments of activity and Media, because the Visible setter uses
            // both; Location likewise needs Media set first.
            Visible = initVisible;
            IsCorrect = isCorrectOption;
            Location = location;
            BeenSelected = false;
            Media.Pressed += Media_PressedHandler;
        }

        private void initialize(Activity activity, ISprite media, ISprite audioMedia, Point location, IAudio rollOverAudio = null,
            bool loopAudio = false, bool isCorrectOption = false, bool initVisible = false)
        {
            this.activity = activity;
            Media = media;
            AudioMedia = audioMedia;
            RollOverAudio = rollOverAudio;
            LoopAudio = loopAudio;
            // AudioMedia is assigned before this line, so the audio button's visibility is set
            // together with the answer's.
            Visible = initVisible;
            IsCorrect = isCorrectOption;
            Location = location;
            BeenSelected = false;
            Media.Pressed += Media_PressedHandler;
            // Only this overload wires the audio button, so AudioMedia_PressedHandler never fires
            // for single-sprite options.
            AudioMedia.Pressed += AudioMedia_PressedHandler;
        }

        public event OnSelectedHandler OnSelected
        {
            add { _onSelected += value; }
            remove { _onSelected -= value; }
        }

        public void Enable()
        {
            // A grayed option is left disabled. With an audio button but no RollOverAudio, the
            // button is hidden rather than enabled when it is an IButtonSprite.
            if (!((IGrayable)Media).IsGrayed)
            {
                Media.Enable();
                if (AudioMedia != null)
                {
                    if (RollOverAudio != null)
                        AudioMedia.Enable();
                    else if (AudioMedia is IButtonSprite)
                        AudioMedia.Visible = false;
                }
            }
        }

        public void Disable()
        {
            Media.Disable();
            if (AudioMedia != null)
                AudioMedia.Disable();
        }

        public void Highlight()
        {
            ((IHighlightable)Media).Highlight();
        }

        public void Unhighlight()
        {
            ((IHighlightable)Media).Unhighlight();
        }

        public void StartFlashing()
        {
            ((IHighlightable)Media).StartFlashing();
        }

        public void StopFlashing()
        {
            ((IHighlightable)Media).StopFlashing();
        }

        public void Gray()
        {
            ((IGrayable)Media).Gray();
        }

        public void Ungray()
        {
            ((IGrayable)Media).Ungray();
        }

        private void Media_PressedHandler(object sender, PressEventArgs args)
        {
            // Set before OnSelected is raised, so subscribers such as Decision already see it
            // true.
            BeenSelected = true;
            if (_onSelected != null)
                _onSelected(this, new EventArgs());
        }

        private void AudioMedia_PressedHandler(object sender, PressEventArgs e)
        {
            if (RollOverAudio != null)
            {
                // SFX-type clips go through PlaySfx, which receives LoopAudio; other audio types
                // go through Play, and LoopAudio is not used.
                if (RollOverAudio.AudioType == AudioType.SFX)
                    activity.AudioManager.PlaySfx(RollOverAudio, 0.5f, LoopAudio, true);
                else
                    activity.AudioManager.Play(RollOverAudio, false);
            }
        }
    }
}
