/*
 * Runs a sentence-sorting exercise. The passage's problem, solution and distractor sentences
 * become selectable choices, and pressing one opens a draggable popup holding simplified text.
 * Dropping that popup on whichever of two areas is enabled raises the matching drop event. Create
 * must run before the other members, because it lays out the backgrounds and builds the selectable
 * text. EnableDropAreaOne or EnableDropAreaTwo then picks the area that accepts drops and prepares
 * the next video. After the host calls PopupPlaced, the sentence is grayed and the video plays,
 * and any state queued with GoToStateWhenAnimationFinished is entered when the video ends.
 */
namespace Imagine.Activities.SolveIt.Utilities
{
    using System;
    using System.Collections.Generic;
    using QuaviTix;
    using QuaviTix.DynamicDataPOCOs.English;
    using QuaviTix.Extensions;
    using Imagine.Interface.Components;
    using Imagine.Interface.Enum;
    using Imagine.Interface.Event;
    using Imagine.Interface.Factory;
    using Imagine.Interface.Framework;
    using Imagine.Interface.Manager;
    using Imagine.Interface.Media;
    using Imagine.Interface.Sprites;

    public class TextDragAndDrop : ITextDragAndDrop, IDisposable
    {
        /// <summary>
        /// Margin subtracted from the text area's width and height when items are aligned to its
        /// right or bottom edge, and when the popup is centred inside it.
        /// </summary>
        private const int DropShadowPadding = 15;

        public event DropOnArea DropOnAreaOne;

        public event DropOnArea DropOnAreaTwo;

        /// <summary>
        /// Raised after a pressed sentence has produced a new popup, carrying the sentence text.
        /// </summary>
        public event SentenceSelected SelectSentence;

        /// <summary>
        /// Raised only from the popup's exit button, just before RemovePopup runs.
        /// </summary>
        public event PopupRemoved PopupRemoved;

        /// <summary>
        /// Raised at the end of the Finished handler that PlayAnimation attaches, after any queued
        /// state change has run.
        /// </summary>
        public event AnimationFinished OnAnimationFinished;

        /// <summary>
        /// True while a popup for a pressed sentence is open and not yet placed or removed.
        /// </summary>
        public bool HasSelectedSentence { get; internal set; }

        public IText Passage { get { return this._selectableText.TextObject; } }

        public int SelectedSentenceIndex { get; internal set; }

        /// <summary>
        /// The getter returns a snapshot of every download started for popups and videos. Assigning
        /// null clears the collected wait events, and any other assigned value is ignored.
        /// </summary>
        public Imagine.Interface.Event.WaitEvent[] Downloads
        {
            get { return this._downloadWaitEvents.ToArray(); }
            set { if (value == null) { this._downloadWaitEvents.Clear(); } }
        }

        public ISprite CurrentPopup { get { return this._currentPopup; } }

        /// <summary>
        /// Index 1 is the exit button only while it is still parented to the popup, which
        /// CreatePopup does only outside the show-correct-answer state.
        /// </summary>
        public ISprite CurrentPopupExitButton { get { return this._currentPopup.Children[1]; } }

        public bool AreaOneEnabled { get { return this._canDropAreaOne; } }

        private bool _areaOneAnimationsEnabled = true;

        /// <summary>
        /// -1 means no state change is queued; any other value is handed to the state manager once
        /// the current video ends.
        /// </summary>
        private int _nextState = -1;

        /// <summary>
        /// Sentences already placed on an area; they are re-grayed after each selection change so
        /// they stay visibly used.
        /// </summary>
        private List<string> _chosenAnswers = new List<string>();

        private List<WaitEvent> _downloadWaitEvents = new List<WaitEvent>();

        private ProblemSolutionData.Passage _passage;

        private ISprite _areaTwoBackground;

        private ISprite _areaOneBackground;

        private ISprite _textAreaBackground;

        private ISelectableTextFactory _selectableTextFactory;

        private ISelectableText _selectableText;

        private IFactory _factory;

        private ISprite _currentPopup;

        private ILogger _logger;

        private bool _canDropAreaOne;

        private bool _canDropAreaTwo;

        private string _currentSelectedText;

        private string _popupText;

        /// <summary>
        /// True once the current popup has been dropped on an area; a placed popup then stays
        /// parented to that area instead of being disposed on the next selection.
        /// </summary>
        private bool _currentPopupPlaced;

        private IMediaSet _mediaSet;

        private string _exitMediaName;

        private string _popupMediaName;

        private IStateManager _stateManager;

        private IAudioManager _audioManager;

        private IVideo _areaAnimation;

        /// <summary>
        /// Videos are taken from these lists in order, starting at a random index and wrapping to
        /// 0. The played counters below cap each list at one pass.
        /// </summary>
        private List<string> _areaOneAnimationNames;

        private List<string> _areaTwoAnimationNames;

        private int _areaOneAnimationIndex;

        private int _areaTwoAnimationIndex;

        private bool _areaTwoAnimationsEnabled;

        private Point _areaOneLocation;

        private Point _areaTwoLocation;

        private Point _textAreaLocation;

        private Point _popupStartLocation;

        /// <summary>
        /// Index into the passage solutions of the sentence shown by ShowCorrectAnswer in the
        /// area-two case.
        /// </summary>
        private int _solutionIndex;

        /// <summary>
        /// While set, the choices are reduced to the single expected sentence and its popup is
        /// built without an exit button. PopupPlaced clears it and restores the other choices.
        /// </summary>
        private bool _showCorrectAnswerState;

        private FontFamily _defaltFont;

        private ISprite _arrowIcon;

        private Point _arrowLocation;

        private IRandomFactory _randomFactory;

        private int _areaTwoPlayedAnimations;

        private int _areaOnePlayedAnimations;

        /// <summary>
        /// Height of the most recently built popup; RespaceChildren resets every placed popup to it
        /// before relayout.
        /// </summary>
        private double _popupHeight;

        private ISprite _listenButton;

        public TextDragAndDrop(
            IStateManager stateManager,
            IAudioManager audioManager,
            ILogger logger,
            ISelectableTextFactory textFactory,
            IFactory factory,
            IRandomFactory randomFactory,
            IMediaSet mediaSet)
        {
            this._mediaSet = mediaSet;
            this._factory = factory;
            this._audioManager = audioManager;
            this._logger = logger;
            this._stateManager = stateManager;
            this._selectableTextFactory = textFactory;
            this._randomFactory = randomFactory;
        }

        /// <summary>
        /// Lays out the fixed sprites, builds the selectable passage text and picks random starting
        /// videos. Positions assume a stage 800 wide. For example, a text area 700×300 lands at
        /// (50, 20). Area one then sits at y = 300 - 15 + 20 + 20 = 325, and area two shares that
        /// y, with its right edge 15 inside the text area's right edge.
        /// </summary>
        public void Create(
            ISprite textAreaBackground,
            ISprite areaOneBackgournd,
            ISprite areaTwoBackground,
            ISprite arrow,
            ISprite listenButton,
            string popupMediaName,
            string exitMediaName,
            List<string> areaOneAnimationNames,
            List<string> areaTwoAnimationNames,
            ProblemSolutionData.Passage passage,
            Color HighlightColor,
            FontFamily defaultFont)
        {
            this._textAreaLocation = new Point((800 - textAreaBackground.Width) / 2, 20);
            this._areaOneLocation =
                new Point(this._textAreaLocation.X, textAreaBackground.Height - DropShadowPadding + this._textAreaLocation.Y + 20);
            this._areaTwoLocation =
                new Point(
                    textAreaBackground.Width - DropShadowPadding - areaTwoBackground.Width + this._textAreaLocation.X,
                    textAreaBackground.Height - DropShadowPadding + this._textAreaLocation.Y + 20);
            // Centres the arrow horizontally, offset by a further 6, and vertically within area
            // one's height.
            this._arrowLocation = new Point(
                (800 - arrow.Width - 6) / 2,
                ((areaOneBackgournd.Height - arrow.Height) / 2) + this._areaOneLocation.Y);

            this._textAreaBackground = textAreaBackground;
            this._areaOneBackground = areaOneBackgournd;
            this._areaTwoBackground = areaTwoBackground;
            this._arrowIcon = arrow;
            this._passage = passage;
            this._areaOneAnimationNames = areaOneAnimationNames;
            this._areaTwoAnimationNames = areaTwoAnimationNames;
            this._defaltFont = defaultFont;
            this._popupMediaName = popupMediaName;
            this._exitMediaName = exitMediaName;
            this._listenButton = listenButton;

            this._textAreaBackground.Location = this._textAreaLocation;
            this._areaOneBackground.Location = this._areaOneLocation;
            this._areaTwoBackground.Location = this._areaTwoLocation;
            this._arrowIcon.Location = this._arrowLocation;
            this._listenButton.Visible = true;
            this._listenButton.ZIndex = 200;
            // Puts the listen button in the text area's bottom-right corner, inset by the shadow
            // margin.
            this._listenButton.Location = new Point(
                this._textAreaBackground.Width
                - DropShadowPadding
                - this._listenButton.Width
                + this._textAreaBackground.X,
                this._textAreaBackground.Height
                - DropShadowPadding
                - this._listenButton.Height
                + this._textAreaBackground.Y);
            this._selectableText = this._selectableTextFactory.Create(this._passage.FullText);
            // Text stays unclickable until EnableClickOnText is called.
            this._selectableText.Disable();
            this._selectableText.ChangeParentTo(this._textAreaBackground, false);
            this._selectableText.ChangeChoicePressedEventType(PressType.PRESSED);
            this._selectableText.TextObject.FontSize = 21;
            this._selectableText.TextObject.CenterAndLeftJustifyOnParent(20);
            this._selectableText.TextObject.X -= 10;
            this._selectableText.TextObject.Y -= 10;
            // With toggle on, pressing a selected sentence again reports it as deselected, which
            // SelectableTextOnChoicePressed treats as closing the popup.
            this._selectableText.Toggle = true;
            this._selectableText.ChoicePressed += this.SelectableTextOnChoicePressed;
            this._selectableText.HighlightColor = HighlightColor;
            this._selectableText.TextObject.FontFamily = defaultFont;
            // Only the problem, solutions and distractors become pressable; any other passage text
            // is not a choice.
            this._selectableText.AddChoice(passage.Problem, 1);
            foreach (var solution in passage.Solutions)
            {
                this._selectableText.AddChoice(solution, 1);
            }

            foreach (var distractor in passage.Distractors)
            {
                this._selectableText.AddChoice(distractor, 1);
            }

            // The random factory supplies each list's starting index. SetupNextAnimation resets an
            // index to 0 whenever it reaches the list count.
            this._areaOneAnimationIndex = this._randomFactory.Next(this._areaOneAnimationNames.Count - 1);
            this._areaTwoAnimationIndex = this._randomFactory.Next(this._areaTwoAnimationNames.Count - 1);
        }

        /// <summary>
        /// Re-grays every placed sentence before enabling, so used sentences keep their gray look
        /// while the rest becomes clickable again.
        /// </summary>
        public void EnableClickOnText()
        {
            foreach (var splitTextPart in this._chosenAnswers)
            {
                this._selectableText.TextObject.GrayText(splitTextPart, 1);
            }

            this._selectableText.Enable();
        }

        /// <summary>
        /// Switches drops and videos to area one only, then prepares that area's next video so
        /// PopupPlaced has something to play.
        /// </summary>
        public void EnableDropAreaOne()
        {
            this._canDropAreaOne = true;
            this._canDropAreaTwo = false;
            this._areaTwoAnimationsEnabled = false;
            this._areaOneAnimationsEnabled = true;
            this.SetupNextAnimation();
        }

        /// <summary>
        /// Mirror of EnableDropAreaOne for area two.
        /// </summary>
        public void EnableDropAreaTwo()
        {
            this._canDropAreaTwo = true;
            this._canDropAreaOne = false;
            this._areaTwoAnimationsEnabled = true;
            this._areaOneAnimationsEnabled = false;
            this.SetupNextAnimation();
        }

        public void DisableClickOnText()
        {
            this._selectableText.Disable();
        }

        public void DisableDropAreaOne()
        {
            this._canDropAreaOne = false;
        }

        public void DisableDropAreaTwo()
        {
            this._canDropAreaTwo = false;
        }

        public void Dispose()
        {
            this._areaOneBackground.Dispose();
            this._areaTwoBackground.Dispose();
            this._textAreaBackground.Dispose();
            this._selectableText.Dispose();
            this._areaAnimation.SafeDispose();
            this._arrowIcon.Dispose();
            this._listenButton.Dispose();
        }

        /// <summary>
        /// Plays the prepared video over the active area. The text is disabled while it runs, and
        /// afterwards either the queued state is entered or the next video is prepared. If
        /// SetupNextAnimation already disposed the video because the active list was used up, the
        /// same follow-up runs at once without playing anything, and OnAnimationFinished is not
        /// raised.
        /// </summary>
        private void PlayAnimation()
        {
            if (this._areaAnimation.IsDisposed)
            {
                if (this._nextState != -1)
                {
                    this._areaAnimation.SafeDispose();
                    this._listenButton.Enable();
                    this.EnableClickOnText();
                    // The queued state is cleared only after GoToState so that a state entered
                    // here sees no pending transition left over.
                    this._stateManager.GoToState(this._nextState);
                    this._nextState = -1;
                }
                else
                {
                    this.EnableClickOnText();
                    this._listenButton.Enable();
                    this.SetupNextAnimation();
                }

                return;
            }

            this._areaAnimation.Location = this._canDropAreaOne ? this._areaOneLocation : this._areaTwoLocation;
            // These handlers attach to the video object current at this call; SetupNextAnimation
            // replaces that object, so later plays use fresh handlers.
            this._areaAnimation.Started += (sender, args) => { this.DisableClickOnText(); };
            this._areaAnimation.Finished += delegate
            {
                if (this._nextState != -1)
                {
                    this._areaAnimation.SafeDispose();
                    this._listenButton.Enable();
                    this.EnableClickOnText();
                    this._stateManager.GoToState(this._nextState);
                    this._nextState = -1;
                }
                else
                {
                    this.EnableClickOnText();
                    this._listenButton.Enable();
                    this.SetupNextAnimation();
                }

                if (this.OnAnimationFinished != null)
                {
                    this.OnAnimationFinished(this, new AnimationFinishedArgs());
                }
            };

            this._areaAnimation.Play();
        }

        /// <summary>
        /// Replaces the current video with the next name from the enabled area's list and starts
        /// its download, adding the wait event to Downloads. Area one takes precedence when both
        /// flags are set. Once an area has played as many videos as its list holds, or neither area
        /// is enabled, the video is only disposed. PlayAnimation treats that disposed state as the
        /// signal to skip playback.
        /// </summary>
        private void SetupNextAnimation()
        {
            // Wrap indices first so the random start or the previous increment never reads past
            // the end of the list.
            if (this._areaOneAnimationIndex >= this._areaOneAnimationNames.Count)
            {
                this._areaOneAnimationIndex = 0;
            }

            if (this._areaTwoAnimationIndex >= this._areaTwoAnimationNames.Count)
            {
                this._areaTwoAnimationIndex = 0;
            }

            if (this._areaOneAnimationsEnabled && this._areaOnePlayedAnimations < this._areaOneAnimationNames.Count)
            {
                this._areaAnimation.SafeDispose();
                this._areaAnimation = this._factory.VideoFactory.Create(
                    this._audioManager,
                    this._mediaSet,
                    this._areaOneAnimationNames[this._areaOneAnimationIndex], 
                    null);
                this._areaOneAnimationIndex++;
                this._areaOnePlayedAnimations++;
                this._downloadWaitEvents.Add(this._areaAnimation.Download());
            }
            else if (this._areaTwoAnimationsEnabled && this._areaTwoPlayedAnimations < this._areaTwoAnimationNames.Count)
            {
                this._areaAnimation.SafeDispose();
                this._areaAnimation = this._factory.VideoFactory.Create(
                    this._audioManager,
                    this._mediaSet,
                    this._areaTwoAnimationNames[this._areaTwoAnimationIndex],
                    null);
                this._areaTwoAnimationIndex++;
                this._areaTwoPlayedAnimations++;
                this._downloadWaitEvents.Add(this._areaAnimation.Download());
            }
            else
            {
                this._areaAnimation.SafeDispose();
            }
        }

        /// <summary>
        /// Only records the state; PlayAnimation performs the transition after the next video
        /// finishes or is skipped.
        /// </summary>
        public void GoToStateWhenAnimationFinished(int nextState)
        {
            this._nextState = nextState;
        }

        /// <summary>
        /// Builds a popup whose child 0 is the fitted text and, outside show-correct-answer mode,
        /// whose child 1 is an exit button. Text clicks and the listen button stay disabled until
        /// the popup is removed or its video finishes. The caller is expected to position the
        /// returned sprite at the computed start location.
        /// </summary>
        private ISprite CreatePopup()
        {
            this.DisableClickOnText();
            this._listenButton.Disable();
            this._currentPopupPlaced = false;
            var text = this._factory.TextFactory.Create(this.GetPopupText(this._currentSelectedText));
            var popupBackground = this._factory.GraphicFactory.Create(this._mediaSet, this._popupMediaName);
            var exitButton = this._factory.GraphicFactory.Create(this._mediaSet, this._exitMediaName);

            this._downloadWaitEvents.Add(popupBackground.Download());
            this._downloadWaitEvents.Add(exitButton.Download());

            popupBackground.ZIndex = 300;
            exitButton.ZIndex = 400;

            this._popupHeight = popupBackground.Height;

            // Centres the popup inside the visible part of the text area, which is the background
            // less the shadow margin.
            this._popupStartLocation = new Point(
                ((this._textAreaBackground.Width - DropShadowPadding - popupBackground.Width) / 2) + this._textAreaLocation.X,
                ((this._textAreaBackground.Height - DropShadowPadding - popupBackground.Height) / 2) + this._textAreaLocation.Y);

            popupBackground.Enable();
            popupBackground.Dragging.IsEnabled = true;
            popupBackground.PressEnded += this.TextBoxOnPressEnded;
            text.FontFamily = this._defaltFont;
            text.FontSize = 40;
            text.ChangeParentTo(popupBackground, false);
            // Fitting starts from 40. If the size is unchanged, the text already fit and is set to
            // 20, so short sentences do not appear oversized.
            text.FitTextToHeight(popupBackground.Height);

            if (text.FontSize == 40)
            {
                text.FontSize = 20;
            }

            text.CenterAndLeftJustifyOnParent(10);

            if (!this._showCorrectAnswerState)
            {
                exitButton.ChangeParentTo(popupBackground, false);
                // Centres the exit button on the popup's top-right corner: x is width minus half
                // the button width, y is minus half its height.
                exitButton.Location =
                    new Point(
                        popupBackground.Width - (exitButton.Width / 2),
                        -exitButton.Height + (exitButton.Height / 2));
                exitButton.PressEnded += delegate
                                             {
                                                 if (this.PopupRemoved != null)
                                                 {
                                                    this.PopupRemoved(this, new PopupRemovedArgs());
                                                 }

                                                 this.RemovePopup();
                                             };
            }

            exitButton.Enable();

            return popupBackground;
        }

        /// <summary>
        /// The problem maps to its simplified form, a distractor is shown verbatim, and any other
        /// sentence is looked up as a solution's simplified form.
        /// </summary>
        private string GetPopupText(string selection)
        {
            if (this._passage.isProblem(selection))
            {
                return this._passage.SimplifiedProblem;
            }

            if (this._passage.isDistractor(selection))
            {
                return selection;
            }

            return this._passage.GetSimplifiedSolution(selection);
        }

        /// <summary>
        /// Called by the host after accepting a drop. It records the sentence, restores the hidden
        /// choices if the correct answer was being shown, and starts the area video. It then
        /// removes the sentence as a choice and re-grays placed sentences. The popup is hidden but
        /// kept, because it now lives on the drop area and RespaceChildren lays it out later.
        /// </summary>
        public void PopupPlaced()
        {
            this._chosenAnswers.Add(this._currentSelectedText);
            if (this._showCorrectAnswerState)
            {
                // Solutions already placed are skipped so they are not offered twice; distractors
                // are all re-added.
                foreach (var solution in this._passage.Solutions)
                {
                    if (!this._chosenAnswers.Contains(solution))
                    {
                        this._selectableText.AddChoice(solution, 1);
                    }
                }

                foreach (var distractor in this._passage.Distractors)
                {
                    this._selectableText.AddChoice(distractor, 1);
                }

                this._showCorrectAnswerState = false;
            }

            this.HasSelectedSentence = false;
            // The video starts before the choice list is updated; its Started handler disables
            // text until it ends.
            this.PlayAnimation();

            this._selectableText.RemoveChoice(this._currentSelectedText, 1);
            this._selectableText.ClearSelections();
            foreach (var chosenAnswer in this._chosenAnswers)
            {
                this._selectableText.TextObject.GrayText(chosenAnswer, 1);
            }

            this._currentSelectedText = null;
            this._popupText = null;

            this._currentPopup.Visible = false;
            // Keeps the text child visible for when the popup is shown again inside its drop area.
            this._currentPopup.Children[0].Visible = true;
        }

        /// <summary>
        /// Discards the open popup, clears highlights and re-enables text and the listen button. It
        /// then re-lays out the popups already placed on the active area. Calling it with no popup
        /// does nothing.
        /// </summary>
        public void RemovePopup()
        {
            if (this._currentPopup == null)
            {
                return;
            }

            this._currentPopup.Dispose();
            this._selectableText.ClearSelections();
            foreach (var chosenAnswer in this._chosenAnswers)
            {
                this._selectableText.TextObject.GrayText(chosenAnswer, 1);
            }

            // Runs after ClearSelections and after the re-graying, using the selected text before
            // it is reset to null below.
            this._selectableText.UnHighlightChoice(this._currentSelectedText, 1);
            this._currentSelectedText = null;
            this._popupText = null;
            this._listenButton.Enable();
            this.EnableClickOnText();
            this.HasSelectedSentence = false;
            if (this._canDropAreaOne)
            {
                this.RespaceChildren(this._areaOneBackground, 50, 0);
            }
            else
            {
                this.RespaceChildren(this._areaTwoBackground, 50, 0);
            }
        }

        /// <summary>
        /// Narrows the choices to the expected sentence and highlights it. In area one that is the
        /// problem. In area two it is the first solution not yet placed; if every solution is
        /// placed, the previous _solutionIndex is reused.
        /// </summary>
        public void ShowCorrectAnswer()
        {
            if (this._canDropAreaOne)
            {
                this.RemovePopup();
                this._listenButton.Disable();
                this._selectableText.RemoveAllChoices();
                this._selectableText.AddChoice(this._passage.Problem, 1);
                this._selectableText.HighlightChoice(this._passage.Problem, 1);
                this.EnableClickOnText();
                this._showCorrectAnswerState = true;
            }
            else
            {
                // The search runs before RemovePopup, which does not touch _chosenAnswers, so the
                // result is the same either way.
                for (int i = 0; i < this._passage.Solutions.Count; i++)
                {
                    if (!this._chosenAnswers.Contains(this._passage.Solutions[i]))
                    {
                        this._solutionIndex = i;
                        break;
                    }
                }

                this.RemovePopup();
                this._listenButton.Disable();
                this._selectableText.RemoveAllChoices();
                this._selectableText.AddChoice(this._passage.Solutions[this._solutionIndex], 1);
                this._selectableText.HighlightChoice(this._passage.Solutions[this._solutionIndex], 1);
                this.EnableClickOnText();
                this._showCorrectAnswerState = true;
            }
        }

        /// <summary>
        /// Handles presses on the passage. A deselect closes the popup. A select discards any
        /// unplaced popup, builds a new one for the sentence at the start location, records its
        /// sentence index and raises SelectSentence. Placed popups are left alone because they now
        /// belong to a drop area.
        /// </summary>
        private void SelectableTextOnChoicePressed(object sender, ChoicePressEventArgs choicePressEventArgs)
        {
            if (!choicePressEventArgs.ChoiceSelected)
            {
                this.HasSelectedSentence = false;
                this._currentPopup.SafeDispose();
                return;
            }

            if (!this._currentPopupPlaced)
            {
                this._currentPopup.SafeDispose();
            }

            this._currentSelectedText = choicePressEventArgs.ChoicePressed;
            this.SelectedSentenceIndex = this._passage.SentenceIndex(this._currentSelectedText);
            this._currentPopup = this.CreatePopup();
            foreach (var chosenAnswer in this._chosenAnswers)
            {
                this._selectableText.TextObject.GrayText(chosenAnswer, 1);
            }
            
            this._currentPopup.Location = this._popupStartLocation;
            this.HasSelectedSentence = true;
            if (this.SelectSentence != null)
            {
                var sentenceSelectedArgs = new SentenceSelectedArgs { Text = this._currentSelectedText };
                this.SelectSentence(this, sentenceSelectedArgs);
            }
        }

        /// <summary>
        /// End of a popup drag. A release inside an enabled area is treated as a drop, with area
        /// one checked first. Otherwise the popup slides back to its start location over 250 with
        /// linear easing.
        /// </summary>
        private void TextBoxOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            if (this._areaOneBackground.HitTest(pressEventArgs.Point) && this._canDropAreaOne)
            {
                this.Dropped(this._areaOneBackground, this.DropOnAreaOne);
                return;
            }

            if (this._areaTwoBackground.HitTest(pressEventArgs.Point) && this._canDropAreaTwo)
            {
                this.Dropped(this._areaTwoBackground, this.DropOnAreaTwo);
                return;
            }

            this._currentPopup.MoveTo(this._popupStartLocation, 250, EaseType.Linear);
        }

        /// <summary>
        /// Moves the popup into the area, restacks all popups there and locks it. The exit button
        /// at child index 1 is removed, which leaves only the text child that the layout helpers
        /// cast to IText. The drop event carries the sentence text so the host can judge it and
        /// then call PopupPlaced or RemovePopup.
        /// </summary>
        private void Dropped(ISprite selectedBackground, DropOnArea dropEvent)
        {
            this._currentPopup.ChangeParentTo(selectedBackground, false);
            this.CenterOnParent(selectedBackground, 50, 0);
            this.DisableClickOnText();
            var dropArgs = new DropOnAreaArgs { TextDropped = this._currentSelectedText };
            if (!this._showCorrectAnswerState)
            {
                this._currentPopup.Children[1].Dispose();
            }

            this._currentPopupPlaced = true;
            this._currentPopup.Disable();

            if (dropEvent != null)
            {
                dropEvent(this, dropArgs);
            }
        }

        /// <summary>
        /// Centres each child horizontally and stacks it at topMargin + index × (padding + child
        /// height). If the last child would pass 10 above the parent's bottom, every child is
        /// resized to an equal share. Example: parent height 300, three children 100 high, margin
        /// 50, padding 0. The last bottom would be 350 &gt; 290, so each becomes (300 - 10 - 50) /
        /// 3 = 80, placed at 50, 130 and 210.
        /// </summary>
        private void CenterOnParent(ISprite parent, float topMargin, float padding)
        {
            if (parent.Children.Count <= 0)
            {
                return;
            }

            var counter = 0;
            foreach (var child in parent.Children)
            {
                child.Location = new Point((parent.Width - child.Width) / 2, topMargin + padding * counter + counter * child.Height);
                counter++;
            }

            ISprite sprite = parent.Children[parent.Children.Count - 1];
            double x = 20;
            if (sprite.Y + sprite.Height > parent.Height - 10)
            {
                double height = (parent.Height - 10 - topMargin - padding * parent.Children.Count)
                                / parent.Children.Count;

                counter = 0;
                foreach (var child in parent.Children)
                {
                    child.Height = height;
                    child.Location = new Point(
                        (parent.Width - child.Width) / 2,
                        topMargin + padding * counter + counter * child.Height);
                    // Child 0 of a placed popup is its text, which is why Dropped removes the exit
                    // button before this layout runs.
                    var text = (IText)child.Children[0];
                    text.FitTextToHeight(child.Height);
                    text.CenterAndLeftJustifyOnParent();
                    // The running minimum starts at 20, so each text is set to the smallest left
                    // position seen so far, and texts after a far-left one line up with it.
                    if (text.X < x)
                    {
                        x = text.X;
                    }

                    text.X = x;
                    counter++;
                }
            }
        }

        /// <summary>
        /// Resets every child to the popup height, stacks them from 0, drops font size to 20 and
        /// re-justifies text. Each text takes the largest left position seen so far. CenterOnParent
        /// then applies the final margin, padding and overflow shrink.
        /// </summary>
        private void RespaceChildren(ISprite parent, float topMargin, float padding)
        {
            if (parent.Children.Count <= 0)
            {
                return;
            }

            var currentChild = 0;
            double x = 0;
            foreach (var child in parent.Children)
            {
                child.Height = this._popupHeight;
                child.Y = currentChild * child.Height;
                var text = (IText)child.Children[0];
                text.FontSize = 20;
                text.CenterAndLeftJustifyOnParent();
                if (text.X > x)
                {
                    x = text.X;
                }

                text.X = x;
                currentChild++;
            }

            this.CenterOnParent(parent, topMargin, padding);
        }
    }
}
