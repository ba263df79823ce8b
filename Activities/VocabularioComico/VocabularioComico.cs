/*
 * Runs a comic-strip vocabulary activity as a chain of numbered states that StateManager drives
 * one Interaction step at a time. The comic panels are first laid out as a shrunken two-row grid,
 * then enlarged and slid so each panel in turn sits mid-screen while its audio plays. Interior
 * panels get a clickable highlight that opens a Surprise animation with the target word, and an
 * arrow button advances through the panels. After the last panel the grid is restored, replaced by
 * four flashcards that slide in one per arrow press, and a Goodbye state hands off to the Next
 * button. The states share _panelNum as the cursor, plus the panel, highlight, audio and flashcard
 * lists built along the way.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Util;

namespace Imagine.Activities.VocabularioComico
{
    [ProductFeature(Product.AbrazoInfinity)]
    [ActivitySequenceName("VocabularioCómico")]
    [ActivityVisibility(ReleaseLevel.K1, ReleaseVisibility.Test)]
    public class VocabularioComico : Activity
    {
        /// <summary>
        /// State ids used by the [State] attributes and GoToState; the normal order is 1, then 2
        /// and 3 once per interior panel, then 4, then 5 once per flashcard, then 6.
        /// </summary>
        protected const int FirstPanelNum = 1;
        protected const int VocabPanelsNum = 2;
        protected const int SurpriseStateNum = 3;
        protected const int LastPanelNum = 4;
        protected const int ReviewNum = 5;
        protected const int GoodbyeNum = 6;

        /// <summary>
        /// Durations passed to panel moves and resizes, flashcard slides and arrow spins, all in
        /// the units those animation calls take.
        /// </summary>
        private const int TimeToMovePanels = 900;
        /// <summary>
        /// Panels are shrunk by 0.5 for the grid overview, which is why their stored grid points
        /// are doubled when the panels go back to full size; highlight graphics are scaled by 2.0.
        /// </summary>
        private const double ComicResizeFactor = 2.0;
        private const double ComicShrinkFactor = 0.5;
        private const int TimeToMoveFlashcards = 700;
        private const int TimeToRotate = 500;
        /// <summary>
        /// Added to every arrow rotation target, so the arrow makes two full turns before settling
        /// on its final angle.
        /// </summary>
        private const int NumOfDegreesToRotate = 720;
        /// <summary>
        /// Flashcards wait one 800-wide screen to the right and leave one screen to the left, while
        /// the current card sits at the origin.
        /// </summary>
        private static readonly Point NextFlashcardLocation = new Point(800, 0);
        private static readonly Point PreviousFlashcardLocation = new Point(-800, 0);
        /// <summary>
        /// Position the arrow is reset to before spinning in the plain-spin cases of PointTo and in
        /// FirstPanel.
        /// </summary>
        private static readonly Point ArrowLocation = new Point(660, 265);

        private IRectangleSprite _backgroundSprite; // only for spanish
        private IRectangleSprite _clickHighlightRectangle;
        private IButtonSprite _arrow;

        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private IAudio _instruct6;
        private IAudio _instruct7;

        private IAudio _targetWordAudio;
        private IAudio _instruct8;

        /// <summary>
        /// _panels and _panelAudios are indexed by panel number, while _highlightedPanels holds
        /// only the interior panels, so panel n's highlight is at index n - 1.
        /// </summary>
        private List<IGraphic> _panels;
        private List<IGraphic> _highlightedPanels;
        private List<IGraphic> _flashCards;
        private List<IAudio> _panelAudios;

        private VocabularioComicoDatasetData _datasetData;

        private string _narratorForAudio;
        /// <summary>
        /// Cursor shared by every state: 0 is the first panel, 1 through Count - 2 are interior
        /// panels, Count - 1 is the last panel, and larger values step through the flashcards in
        /// Review.
        /// </summary>
        private int _panelNum;
        /// <summary>
        /// Top-left corners of each panel in the shrunken grid, filled in FirstPanel and reused in
        /// LastPanel to send the panels back into the grid.
        /// </summary>
        private List<Point> _panelPoints;
        /// <summary>
        /// Gap between panels in the grid, computed by SetPadding from the shrunken panel sizes.
        /// </summary>
        private double _xBorder;
        private double _yBorder;
        /// <summary>
        /// Top-left corner that centers the current panel on the 800x600 stage; every panel is
        /// shifted by the same amount so this panel lands there.
        /// </summary>
        private Point _currentPanelLocation;

        /// <summary>
        /// Chooses between _animatedFlashCards and _flashCards; only the matching list is created
        /// in Init, so every flashcard access must check this flag first.
        /// </summary>
        private bool _isAnimatedDataset;
        private IAnimation _animation;
        private List<IAnimation> _animatedFlashCards;
        /// <summary>
        /// 400 minus half of panel 0's full width, measured before shrinking and added to every x
        /// when the grid is enlarged again.
        /// </summary>
        private double _firstPanelOffset;

        /// <summary>
        /// Read-only access for subclasses to the arrow, the panel cursor and the click rectangle.
        /// </summary>
        protected IButtonSprite test_arrow
        {
            get { return _arrow; }
        }

        protected int test_panelNum
        {
            get { return _panelNum; }
        }

        protected IRectangleSprite test_clickHighlightRectangle
        {
            get { return _clickHighlightRectangle; }
        }

        public VocabularioComico(ActivityDependencies dependencies)
            : base(dependencies)
        {
        }

        protected override void Init()
        {
            // Loads this DataSet's panels, narrator and comic name once; the rest of the activity
            // reads all of its asset names from _datasetData.
            _datasetData = new VocabularioComicoDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            // Suffix appended to every "VC_n_" instruction audio name, so the narrator gender
            // picks the voice files.
            _narratorForAudio = _datasetData.NarratorGender + "_esp";
            _panelNum = 0;
            _panels = new List<IGraphic>();
            _highlightedPanels = new List<IGraphic>();
            _panelAudios = new List<IAudio>();
            _panelPoints = new List<Point>();


            // DataSet 3 and every DataSet above 9 use animated flashcards; the rest use still
            // graphics.
            if (DataSet == 3 || DataSet > 9)
            {
                _animatedFlashCards = new List<IAnimation>();
                _isAnimatedDataset = true;
            }
            else
            {
                _flashCards = new List<IGraphic>();
                _isAnimatedDataset = false;
            }
        }

        [State(FirstPanelNum)]
        public void FirstPanel()
        {
            // Each case is one step of the state; StateManager supplies the Interaction number,
            // and a WaitFor in a case holds the next step until that event finishes.
            switch (StateManager.Interaction)
            {
                case 0:
                    _backgroundSprite = InitializeRectangleSprite(new Rect(0, 0, 800, 600));
                    _backgroundSprite.SetColor(new Color(255, 255, 255));

                    _arrow = InitializeButtonSprite("arrow", "arrow_hi");
                    _arrow.ZIndex = 10;
                    _arrow.Pressed += ArrowOnPressed;

                    for (int i = 0; i < _datasetData.Panels.Count; i++)
                    {
                        _panels.Add(InitializeGraphic(_datasetData.Panels[i].Graphic));
                        _panelAudios.Add(InitializeAudio(_datasetData.Panels[i].Audio, AudioType.Stream,
                                                         AudioRequirement.Mandatory, true));

                        // Only interior panels (index 1 through Count - 2) get a "_hi" highlight
                        // and a cue-point handler, which keeps _highlightedPanels one index behind
                        // _panels.
                        if (i > 0 && i < _datasetData.Panels.Count - 1)
                        {
                            _highlightedPanels.Add(InitializeGraphic(_datasetData.Panels[i].Graphic + "_hi"));
                            // When the panel's audio reaches its cue point, OnCuePointReached
                            // reveals that panel's highlight.
                            _panelAudios[i].CuePointReached += OnCuePointReached;

                        }
                    }

                    _instruct1 = InitializeAudio("VC_1_" + _narratorForAudio, AudioType.Instruction,
                                                 AudioRequirement.Mandatory, true);
                    _instruct2 = InitializeAudio("VC_2_" + _narratorForAudio, AudioType.Instruction,
                                                 AudioRequirement.Mandatory, true);

                    // While instruction 2 plays the arrow flashes, and it stops flashing when the
                    // audio stops.
                    _instruct2.Started += FlashArrow;
                    _instruct2.Stopped += StopFlashingArrow;

                    break;

                case 1:
                    // Computed before the shrink below, so it uses panel 0's full width.
                    _firstPanelOffset = 400 - _panels[0].Width / 2;
                    foreach (IGraphic panel in _panels)
                    {
                        panel.Resize(ComicShrinkFactor);
                    }
                    // Must run after the shrink, since the borders come from the shrunken sizes.
                    SetPadding();
                    double xOffset = 0;

                    // move panels into spanish comic format
                    for (int i = 0; i < _panels.Count(); i++)
                    {
                        // Indices 0 and 3 start a row at the left edge, and every other panel
                        // starts after its left neighbour, giving two rows of three.
                        switch (i)
                        {
                            case 0:
                            case 3:
                                xOffset = 0;
                                break;
                            default:
                                xOffset += _panels[i - 1].Width;
                                break;
                        }

                        double yOffset;
                        // Second-row panels sit below the panel three places before them.
                        if (i > 2)
                        {
                            yOffset = _panels[i - 3].Height + _yBorder;
                        }
                        else
                        {
                            yOffset = 0;
                        }

                        // Example: top-row widths of 240 with a border of 20 give x = 20, 280 and
                        // 540; a top height of 255 with a border of 30 gives y = 30 for row one
                        // and 315 for row two.
                        xOffset += _xBorder;
                        yOffset += _yBorder;

                        var endPoint = new Point(xOffset, yOffset);
                        _panels[i].Location = endPoint;
                        _panelPoints.Add(endPoint);
                    }

                    StateManager.WaitFor(AudioManager.Play(_instruct1));
                    break;

                case 2:
                    for (int i = 0; i < _panels.Count; i++)
                    {
                        // Each enlargement is waited on, while the move runs alongside it;
                        // doubling the grid point undoes the 0.5 shrink, e.g. grid x 20 plus an
                        // offset of 160 gives x 200.
                        StateManager.WaitFor(_panels[i].ResizeTo(1, TimeToMovePanels));
                        _panels[i].MoveTo(new Point(_panelPoints[i].X * 2 + _firstPanelOffset, _panelPoints[i].Y * 2),
                                          TimeToMovePanels);
                    }

                    // Highlights are scaled by 2.0 here, once the panels are back at full size.
                    foreach (IGraphic highlightedPanel in _highlightedPanels)
                    {
                        highlightedPanel.Resize(ComicResizeFactor);
                    }
                    break;

                case 3:
                    // Every panel except panel 0 is grayed, so only the panel whose audio is
                    // playing stands out.
                    for (int i = 1; i < _panels.Count; i++)
                    {
                        _panels[i].Gray();
                    }
                    StateManager.WaitFor(AudioManager.Play(_panelAudios[_panelNum]));
                    break;

                case 4:
                    // With _panelNum still 0, PointTo takes its plain-spin path, so the arrow ends
                    // at its base rotation.
                    _arrow.Location = ArrowLocation;
                    StateManager.WaitFor(SpinArrow());
                    break;

                case 5:
                    // Only DataSet 1 waits for instruction 2 to finish before the arrow is
                    // enabled; the others enable it while the instruction is still playing.
                    if (DataSet == 1)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2));
                    }
                    else
                    {
                        AudioManager.PlayInstruction(_instruct2);
                    }
                    _arrow.Enable();
                    break;

                case 6:
                    EnableUserInput(15000, false);
                    break;

                default:
                    // Any Interaction past the listed cases is handed to
                    // StateManager.RepeatInteraction.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(VocabPanelsNum)]
        public void VocabPanels()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Entered from ArrowOnPressed after _panelNum has advanced to an interior
                    // panel, so any running audio is cut and input is locked during the slide.
                    AudioManager.InterruptAudio();
                    DisableUserInput(true);
                    _arrow.Disable();
                    _arrow.StopFlashing();
                    _arrow.Visible = false;

                    _instruct3 = InitializeAudio("VC_3_" + _narratorForAudio, AudioType.Instruction,
                                                 AudioRequirement.Mandatory, true);
                    // Uses the current panel's full size, e.g. a 480x360 panel gives (160, 120).
                    _currentPanelLocation = GetCurrentPanelLocation();
                    break;

                case 1:
                    // Every panel moves by the same difference so the strip stays intact; the
                    // vertical shift is applied only at panel 3, where the second row starts.
                    var xDifference = _currentPanelLocation.X - _panels[_panelNum].X;
                    double yDifference = 0;
                    if (_panelNum == 3)
                    { 
                        yDifference = _currentPanelLocation.Y - _panels[_panelNum].Y;
                    }

                    foreach (var panel in _panels)
                    {
                        StateManager.WaitFor(panel.MoveTo(new Point(panel.X + xDifference, panel.Y + yDifference),
                                                          TimeToMovePanels));
                    }
                    break;
                
                case 2:
                    // Grays the panel just left and ungrays the new one, keeping one panel in
                    // color.
                    _panels[_panelNum - 1].Gray();
                    _panels[_panelNum].Ungray();
                    // DataSet 12 panel 2 places its highlight 5 units to the right; every other
                    // highlight sits exactly on its panel and stays hidden until the audio's cue
                    // point.
                    if (DataSet == 12 && _panelNum == 2)
                    {
                        _highlightedPanels[_panelNum - 1].Location = new Point(_panels[_panelNum].Location.X + 5,
                                                                               _panels[_panelNum].Location.Y);
                    }
                    else
                    {
                        _highlightedPanels[_panelNum - 1].Location = _panels[_panelNum].Location;
                    }
                    _highlightedPanels[_panelNum - 1].Visible = false;

                    // A rectangle over the top half of the highlight is the click target that
                    // leads to Surprise; it is rebuilt on every visit because Surprise disposes
                    // it.
                    _clickHighlightRectangle = InitializeRectangleSprite(
                        new Rect(_highlightedPanels[_panelNum - 1].X, _highlightedPanels[_panelNum - 1].Y,
                                 _highlightedPanels[_panelNum - 1].Width, _highlightedPanels[_panelNum - 1].Height / 2));
                    _clickHighlightRectangle.Pressed += HighlightedPanelOnPressed;
                    // Fully transparent, so only the blinking highlight shows, yet the rectangle
                    // still gets its Pressed event once enabled.
                    _clickHighlightRectangle.Opacity = 0;

                    StateManager.WaitFor(AudioManager.Play(_panelAudios[_panelNum]));
                    break;

                case 3:
                    _highlightedPanels[_panelNum - 1].StartBlinking();
                    // Instruction 3 is spoken only on the first interior panel or on a first-ever
                    // run; otherwise it is only registered as the last instruction, without being
                    // played.
                    if (IsFirstTimeEver || _panelNum == 1)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct3));
                    }
                    else
                    {
                        AudioManager.SetLastInstruction(_instruct3);
                    }
                    _clickHighlightRectangle.Visible = true;
                    break;

                case 4:
                    // The rectangle is enabled only after the audio and the instruction, so an
                    // early click can't skip them.
                    _clickHighlightRectangle.Enable();
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }


        [State(SurpriseStateNum)]
        public void Surprise()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Disposes the click rectangle first, so the panel can't be pressed again
                    // while the surprise runs.
                    _clickHighlightRectangle.Dispose();
                    DisableUserInput(true);
                    _panels[_panelNum].Disable();
                    // Loads the current panel's review animation and target-word audio up front,
                    // before the delay and playback steps that use them.
                    _animation = InitializeAnimation(_datasetData.Panels[_panelNum].ReviewAnimation); // this is a preloader
                    _instruct4 = InitializeAudio("VC_4_" + _narratorForAudio, AudioType.Instruction,
                                                 AudioRequirement.Mandatory, true);
                    _targetWordAudio = InitializeAudio(_datasetData.Panels[_panelNum].TargetWordAudio, AudioType.Stream,
                                                        AudioRequirement.Mandatory, true);
                    break;

                case 1:
                    _highlightedPanels[_panelNum - 1].StopBlinking();
                    // DataSet 8 panel 2 overrides the animation size before it is placed.
                    if (DataSet == 8 && _panelNum == 2)
                    {
                        _animation.Width = 522;
                        _animation.Height = 585;
                    }
                    // Rewinding to frame 0 makes the animation start from the beginning each time
                    // it is shown.
                    _animation.Location = AnimationLocation();
                    _animation.Seek(0, true);   // This is for if they click on the comic panel twice - it repeats the animation

                    StateManager.WaitFor(Delay(750));
                    break;

                case 2:
                    // The word audio is started without waiting, so it plays over the animation;
                    // the step ends when the animation ends.
                    AudioManager.Play(_targetWordAudio);
                    StateManager.WaitFor(_animation.Play());
                    break;

                case 3:
                    // The animation is disposed once played, and Surprise loads a new one on each
                    // visit.
                    _animation.Dispose();
                    _highlightedPanels[_panelNum - 1].Visible = false;
                    // _instruct4 is loaded again on each Surprise visit, so the flash handlers are
                    // attached to that new audio object.
                    _instruct4.Started += FlashArrow;
                    _instruct4.Stopped += StopFlashingArrow;
                    AudioManager.SetLastInstruction(_instruct4);
                    _arrow.Visible = true;
                    StateManager.WaitFor(SpinArrow());
                    break;

                case 4:
                    // Unhighlight clears the highlight ArrowOnPressed set on the previous press.
                    _arrow.Enable();
                    _arrow.Unhighlight();
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(LastPanelNum)]
        public void LastPanel()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Computed before any move, for the last panel (_panelNum == Count - 1), so
                    // the comic slides it to center.
                    _currentPanelLocation = GetCurrentPanelLocation(); // need to get this so the panel comic zooms to center
                    
                    _panels[_panelNum - 1].Disable();
                    _arrow.Disable();
                    _arrow.Visible = false;
                    DisableUserInput(true);
                    _instruct5 = InitializeAudio("VC_5_" + _narratorForAudio, AudioType.Instruction,
                                                 AudioRequirement.Mandatory, true);
                    break;

                case 1:
                    // Only a horizontal shift, since the last panel is on the same row as the
                    // panel before it.
                    var xDifference = _currentPanelLocation.X - _panels[_panelNum].X;

                    foreach (var panel in _panels)
                    {
                        StateManager.WaitFor(panel.MoveTo(new Point(panel.X + xDifference, panel.Y), TimeToMovePanels));

                    }
                    break;

                case 2:
                    _panels[_panelNum - 1].Gray();
                    _panels[_panelNum].Ungray();
                    StateManager.WaitFor(AudioManager.Play(_panelAudios[_panelNum]));
                    break;

                case 3:
                    // Ungrays every panel, shrinks each back to 0.5 (waiting on each resize) and
                    // sends it to its stored grid point, rebuilding the overview grid.
                    for (int i = 0; i < _panels.Count; i++)
                    {
                        _panels[i].Ungray();
                        StateManager.WaitFor(_panels[i].ResizeTo(ComicShrinkFactor, TimeToMovePanels));
                        _panels[i].MoveTo(_panelPoints[i], TimeToMovePanels);
                    }
                    break;

                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5));
                    break;

                case 5:
                    // Loads four flashcards, numbered 1 to 4, named from the comic graphic plus
                    // "_flashcard" and the number, with "_anim" added for animated datasets.
                    for (int i = 1; i < 5; i++)
                    {

                        if(_isAnimatedDataset)
                        {
                            _animatedFlashCards.Add(InitializeAnimation(_datasetData.ComicGraphic + "_flashcard" + i + "_anim"));
                        }
                        else
                        {
                            _flashCards.Add(InitializeGraphic(_datasetData.ComicGraphic + "_flashcard" + i));
                        }
                    }

                    // Fades out all panels, waiting on each fade, so only the flashcards remain.
                    foreach (var panel in _panels)
                    {
                        StateManager.WaitFor(panel.FadeOut(TimeToMovePanels));
                    }
                    break;

                case 6:
                    // Parks the first card off-screen right, because Review slides card _panelNum
                    // - 5 in from there and nothing earlier places card 0.
                    if (_isAnimatedDataset)
                    {
                        _animatedFlashCards[0].Location = NextFlashcardLocation;
                    }
                    else
                    {
                        _flashCards[0].Location = NextFlashcardLocation;
                    }
                    // Goes to Review without advancing _panelNum, so the first review pass runs at
                    // _panelNum == Count - 1.
                    StateManager.GoToState(ReviewNum);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(ReviewNum)]
        public void Review()
        {
            // The current flashcard is at index _panelNum - 5 and its word at Panels[_panelNum -
            // 4]; with six panels, the first pass runs at _panelNum 5 with card 0 and the word of
            // Panels[1].
            switch (StateManager.Interaction)
            {
                case 0:
                    _arrow.Disable();
                    _arrow.Visible = false;
                    DisableUserInput(true);
                    _instruct6 = InitializeAudio("VC_6_" + _narratorForAudio, AudioType.Instruction,
                                                 AudioRequirement.Mandatory, true);
                    _instruct6.Started += FlashArrow;
                    _instruct6.Stopped += StopFlashingArrow;
                    // DataSet 8 swaps in fixed word audio for two of the cards; all other cards
                    // use the TargetWordAudio of the matching panel.
                    if (DataSet == 8 && _panelNum - 4 == 1)
                    {
                        // purple hat dataset
                        _targetWordAudio = InitializeAudio("morado", AudioType.Stream,
                                                           AudioRequirement.Mandatory, true);
                    }
                    else if (DataSet == 8 && _panelNum - 4 == 4)
                    {
                        // pink brush dataset
                        _targetWordAudio = InitializeAudio("rosa", AudioType.Stream,
                                                           AudioRequirement.Mandatory, true);
                    }
                    else
                    {
                        _targetWordAudio = InitializeAudio(_datasetData.Panels[_panelNum - 4].TargetWordAudio, AudioType.Stream,
                                                           AudioRequirement.Mandatory, true);
                    }
                    break;

                case 1:
                    // Slides the previous card off to the left, parks the next card off to the
                    // right if one remains, and waits for the current card to slide to the origin.
                    if (_isAnimatedDataset)
                    {
                        if (_panelNum - 5 > 0)
                        {
                            _animatedFlashCards[_panelNum - 6].MoveTo(PreviousFlashcardLocation, TimeToMoveFlashcards);
                        }

                        if (_panelNum - 4 < _animatedFlashCards.Count)
                        {
                            _animatedFlashCards[_panelNum - 4].Location = NextFlashcardLocation;
                        }

                        StateManager.WaitFor(_animatedFlashCards[_panelNum - 5].MoveTo(Point.Origin,TimeToMoveFlashcards));
                    }
                    else
                    {
                        if (_panelNum - 5 > 0)
                        {
                            _flashCards[_panelNum - 6].MoveTo(PreviousFlashcardLocation, TimeToMoveFlashcards);
                        }

                        if (_panelNum - 4 < _flashCards.Count)
                        {
                            _flashCards[_panelNum - 4].Location = NextFlashcardLocation;
                        }
                        StateManager.WaitFor(_flashCards[_panelNum - 5].MoveTo(Point.Origin, TimeToMoveFlashcards));
                    }
                    
                    break;

                case 2:
                    break;

                case 3:
                    // An animated card loops while its word plays; ArrowOnPressed stops it when
                    // the arrow is pressed.
                    if (_isAnimatedDataset)
                    {
                        _animatedFlashCards[_panelNum - 5].Loop = true;
                        _animatedFlashCards[_panelNum - 5].Play(true);
                    }

                    StateManager.WaitFor(AudioManager.Play(_targetWordAudio));
                    break;

                case 4:
                    // Panels.Count + 2 is the pass that shows the last card (card 3 with six
                    // panels), so that pass goes on to Goodbye instead of showing the arrow.
                    if (_panelNum == _datasetData.Panels.Count + 2)
                    {
                        StateManager.GoToState(GoodbyeNum);
                    }
                    else
                    {
                        // SpinArrow aims at card _panelNum - 4, the next card waiting on the
                        // right; since _panelNum is past the panels, PointTo does its plain spin.
                        _arrow.Visible = true;
                        StateManager.WaitFor(SpinArrow());

                        AudioManager.SetLastInstruction(_instruct6);
                    }
                    break;

                case 5:
                    _arrow.Enable();
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(GoodbyeNum)]
        public void Goodbye()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    _instruct7 = InitializeAudio("VC_7_" + _narratorForAudio, AudioType.Instruction,
                                                 AudioRequirement.Mandatory, true);

                    _instruct8 = InitializeAudio("avanzar", AudioType.Instruction,
                                                 AudioRequirement.Mandatory, true);
                    // While the "avanzar" instruction plays, the Next button on the nav bar is
                    // highlighted, and it is unhighlighted when the audio stops.
                    _instruct8.Started += HighlightLetsGo;
                    _instruct8.Stopped += UnhighlightLetsGo;
                    break;

                case 1:
                    // DataSet 3 alone waits an extra 3800 before the goodbye line.
                    if (DataSet == 3)
                    {
                        StateManager.WaitFor(Delay(3800));
                    }
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_instruct7));

                    break;

                case 3:
                    // Enables the Next button and shows the nav bar, then plays the final
                    // instruction without waiting on it.
                    NavBar.EnableButton(NavBarButton.Next, false);
                    EnableUserInput(15000, false);
                    NavBar.LegacyShow();
                    AudioManager.PlayInstruction(_instruct8);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        private void UnhighlightLetsGo(object sender, AudioEventArgs audioEventArgs)
        {
            NavBar.Unhighlight(NavBarButton.Next);
        }

        private void HighlightLetsGo(object sender, AudioEventArgs audioEventArgs)
        {
            NavBar.Highlight(NavBarButton.Next);
        }

        /// <summary>
        /// Raised by the transparent click rectangle over the current panel's highlight.
        /// </summary>
        private void HighlightedPanelOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            StateManager.GoToState(SurpriseStateNum);
        }

        public void OnCuePointReached(object sender, CuePointReachedEventArgs cuePointReachedEventArgs)
        {
            // Subscribed only on interior panel audios, so _panelNum is at least 1 and index
            // _panelNum - 1 is in range whenever this runs.
            _highlightedPanels[_panelNum - 1].Visible = true;
        }

        /// <summary>
        /// The arrow is the only way forward: each press advances _panelNum, and the new value
        /// picks the next state.
        /// </summary>
        private void ArrowOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            _arrow.Highlight();
            _panelNum++;

            // Example with six panels: values 1 to 4 go to VocabPanels, 5 goes to LastPanel, and 6
            // and above go to Review.
            if (_panelNum < _datasetData.Panels.Count - 1)
            {
                StateManager.GoToState(VocabPanelsNum);
            }
            else if (_panelNum == _datasetData.Panels.Count - 1)
            {
                StateManager.GoToState(LastPanelNum);
            }
            else
            {
                // After the increment, index _panelNum - 6 is the card that was just shown, so its
                // looping animation stops before the next card slides in.
                if (_isAnimatedDataset)
                {
                    if (_animatedFlashCards[_panelNum - 6].IsPlaying)
                    {
                        _animatedFlashCards[_panelNum - 6].Stop();
                    }
                }
                StateManager.GoToState(ReviewNum);
            }
        }

        private void StopFlashingArrow(object sender, AudioEventArgs audioEventArgs)
        {
            _arrow.StopFlashing();
        }

        private void FlashArrow(object sender, AudioEventArgs audioEventArgs)
        {
            _arrow.StartFlashing();
        }

        /// <summary>
        /// Returns a fixed hand-placed point for listed DataSet/panel pairs, and falls back to a
        /// point based on the centered panel location for any other pair.
        /// </summary>
        private Point AnimationLocation()
        {
            if (DataSet == 1)
            {
                if (_panelNum == 1)
                {
                    return new Point(145 , 18);
                }
                if (_panelNum == 2)
                {
                    return new Point(142 , 15);
                }
                if (_panelNum == 4)
                {
                    return new Point(141 , 3);
                }
            }

            if (DataSet == 2)
            {
                if (_panelNum == 1)
                {
                    return new Point(136 , 14);
                }
                if (_panelNum == 4)
                {
                    return new Point(174 , 1);
                }
            }

            if (DataSet == 3)
            {
                if (_panelNum == 2)
                {
                    return new Point(209 , 15);
                }
                if (_panelNum == 4)
                {
                    return new Point(85 , 3);
                }
            }

            if (DataSet == 4)
            {
                if (_panelNum == 4)
                {
                    return new Point(149 , 5);
                }
            }

            if (DataSet == 5)
            {
                if (_panelNum == 1)
                {
                    return new Point(155 , 6);
                }
                if (_panelNum == 2)
                {
                    return new Point(135 , 7);
                }
                if (_panelNum == 4)
                {
                    return new Point(156 , 12);
                }
            }

            if (DataSet == 6)
            {
                if (_panelNum == 3)
                {
                    return new Point(93 , 14);
                }
            }

            if (DataSet == 7)
            {
                if (_panelNum == 1)
                {
                    return new Point(149 , 17);
                }
                if (_panelNum == 2)
                {
                    return new Point(134 , 18);
                }
                if (_panelNum == 4)
                {
                    return new Point(117 , 13);
                }
            }

            if (DataSet == 8)
            {
                if (_panelNum == 1)
                {
                    return new Point(142 , 16);
                }
                if (_panelNum == 2)
                {
                    return new Point(135 , 9);
                }
                if (_panelNum == 3)
                {
                    return new Point(142 , 11);
                }
            }

            if (DataSet == 10)
            {
                if (_panelNum == 1)
                {
                    return new Point( 116 , 17);
                }
                if (_panelNum == 2)
                {
                    return new Point(136 , 17);
                }
                if (_panelNum == 4)
                {
                    return new Point(116 , 14);
                }
            }

            if (DataSet == 11)
            {
                if (_panelNum == 1)
                {
                    return new Point(217 , 14);
                }
                if (_panelNum == 2)
                {
                    return new Point(209 , 14);
                }
                if (_panelNum == 3)
                {
                    return new Point(204 , 4);
                }
                if (_panelNum == 4)
                {
                    return new Point(78 , 1);
                }

            }

            if (DataSet == 12)
            {
                if (_panelNum < 3)
                {
                    return new Point(145 , 17);
                }

                if (_panelNum > 2)
                {
                     return new Point(  145 , 13);
                }
            }

            if (DataSet == 13)
            {
                if (_panelNum == 1)
                {
                    return new Point(158 , 15);
                }
                if (_panelNum == 2)
                {
                    return new Point(129 , 15);
                }
                if (_panelNum == 3)
                {
                    return new Point(189 , 5);
                }
                if (_panelNum == 4)
                {
                    return new Point(159 , 2);
                }
            }

            // Fallback: panels 1 and 2 are nudged 5 down for DataSets 6 to 10 and 4 up otherwise,
            // e.g. (160, 120) becomes (160, 125); later panels use the centered location
            // unchanged.
            if (_panelNum < 3)
            {
                if (DataSet > 5 && DataSet < 11)
                {
                    return new Point(_currentPanelLocation.X, _currentPanelLocation.Y + 5);
                }
                return new Point(_currentPanelLocation.X, _currentPanelLocation.Y - 4);
            }
            return _currentPanelLocation;
        }

        /// <summary>
        /// Reads the top-row widths (panels 0 to 2) and the left-column heights (panels 0 and 3),
        /// so at least four panels must exist.
        /// </summary>
        private void SetPadding()
        {
            var xTotal = _panels[0].Width;
            xTotal = xTotal + _panels[1].Width;
            xTotal = xTotal + _panels[2].Width;

            var yTotal = _panels[0].Height;
            yTotal = yTotal + _panels[3].Height;

            // Three panels across share four gaps, and two rows share three gaps; e.g. widths
            // totalling 720 leave 80, so the border is 20, and heights totalling 510 leave 90, so
            // the border is 30.
            var xTotalSpacing = 800 - xTotal;
            var yTotalSpacing = 600 - yTotal;

            _xBorder = xTotalSpacing / 4;
            _yBorder = yTotalSpacing / 3;
        }

        /// <summary>
        /// Centers the current panel on the 800x600 stage from its present size, so it must be
        /// called while the panels are at full size.
        /// </summary>
        private Point GetCurrentPanelLocation()
        {
            double halfWayWidth = _panels[_panelNum].Width / 2;
            double halfWayHeight = _panels[_panelNum].Height / 2;

            return new Point(400 - halfWayWidth, 300 - halfWayHeight);
        }

        /// <summary>
        /// Aims at the center of the next panel while one remains, and otherwise at the center of
        /// the flashcard at index _panelNum - 4.
        /// </summary>
        private WaitEvent SpinArrow()
        {
            Point point;

            if (_panelNum < _panels.Count - 1)
            {
                point = new Point(_panels[_panelNum + 1].Location.X + _panels[_panelNum + 1].Width / 2,
                                  _panels[_panelNum + 1].Location.Y + _panels[_panelNum + 1].Height / 2);
            }
            else if (_isAnimatedDataset)
            {
                point = new Point(_animatedFlashCards[_panelNum - 4].Location.X + _animatedFlashCards[_panelNum - 4].Width / 2,
                                  _animatedFlashCards[_panelNum - 4].Location.Y + _animatedFlashCards[_panelNum - 4].Height / 2);
            }
            else
            {
                point = new Point(
                    _flashCards[_panelNum - 4].Location.X + _flashCards[_panelNum - 4].Width / 2,
                    _flashCards[_panelNum - 4].Location.Y + _flashCards[_panelNum - 4].Height / 2);
            }

            return PointTo(point);
        }

        /// <summary>
        /// The angle is measured from the arrow's center, and the spin pivots on that center
        /// expressed relative to the arrow's top-left corner.
        /// </summary>
        private WaitEvent PointTo(Point point)
        {
            
            var spriteToRotateCenter = new Point(_arrow.X + _arrow.Width / 2, _arrow.Y + _arrow.Height / 2);

            double x = System.Math.Abs(point.X - spriteToRotateCenter.X);
            double y = System.Math.Abs(point.Y - spriteToRotateCenter.Y);
            // x and y are absolute distances, so this angle is always between 0 and 90 degrees.
            double angle = System.Math.Atan2(y, x) * 180 / System.Math.PI;

            // Undoes any earlier rotation so the new target angle is measured from zero.
            _arrow.Rotate(-_arrow.Rotation, true);

            // An aimed spin happens only for a target left of the arrow while an interior panel is
            // current; above it gives 180 + angle and below it 180 - angle, e.g. a 45-degree
            // target up and left turns to 225 + 720 = 945.
            if (point.X < spriteToRotateCenter.X && _panelNum < _panels.Count - 1 && _panelNum != 0)
            {
                if (point.Y < spriteToRotateCenter.Y)
                {
                    angle = 180 + angle;
                }
                else
                {
                    angle = 180 - angle; // can do this because both x and y are always positive (pointing north east)
                }
                return _arrow.RotateToAroundPoint((int)angle + NumOfDegreesToRotate, TimeToRotate, 
                    new Point(spriteToRotateCenter.X - _arrow.Location.X, spriteToRotateCenter.Y - _arrow.Location.Y));
            }

            // In every other case the arrow goes back to ArrowLocation and turns exactly two full
            // turns, ending at its base rotation.
            _arrow.Location = ArrowLocation;
            return _arrow.RotateToAroundPoint(NumOfDegreesToRotate, TimeToRotate, 
                new Point(spriteToRotateCenter.X - _arrow.Location.X, spriteToRotateCenter.Y - _arrow.Location.Y));
        }
    }
}
