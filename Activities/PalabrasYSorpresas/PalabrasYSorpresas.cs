/*
 * Runs a three-word Spanish vocabulary activity as a chain of states. First a jack-in-the-box is
 * cranked once per word, and each crank pops out an icon and shows its word, then its article.
 * Next the user drags a crayon onto the matching plain icon, which uncovers a colored copy beneath
 * it. Last, the colored icons are dragged into boxes inside a sentence, and the sentence audio
 * then highlights each word and icon as its cue points arrive. Each state method switches on
 * StateManager.Interaction, and the phases share progress through _dataSetNum, which is reset to 0
 * between phases.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using QuaviTix.Effects;

namespace Imagine.Activities.PalabrasYSorpresas
{
    /// <summary>
    /// Palabras Sorpresas Espanol
    /// </summary>
    [ProductFeature(Product.LanguageFluency)]
    [ActivityVisibility(ReleaseLevel.Pillar, ReleaseVisibility.Invisible)]
    public class PalabrasYSorpresas : Activity
    {
        #region Constants

        // Instructions, jack-in-the-box state.
        protected const int IntroState = 1;

        // Crank state for jack-in-the-box.
        protected const int JackInTheBoxCrankState = 2;

        // Drawing state with 'instructions' and color selection for icons.
        protected const int DrawingStateSetUp = 3;

        // Drawing state to select the icon to be colored.
        protected const int SelectIconDrawState = 4;

        // Drawing state to color the individual icons after selecting icon and crayon.
        protected const int DrawIconState = 5;

        // Rebus state with 'instructions' and non-interactive icon presentation.
        protected const int RebusState = 6;

        // Rebus state to select individual icon to be dragged to appropriate box (meaning sentence).
        protected const int SelectRebusState = 7;

        // Reward state if correct icon is dragged.
        protected const int CorrectRebusState = 8;

        // Interactions.
        private const int CrankHandleInteraction = 1;
        /// <summary>
        /// Interaction indices that GoToInteraction loops back to in Crank_State: 1 is the
        /// handle-frame step (CrankHandleInteraction) and 4 is the lid-frame step.
        /// </summary>
        private const int JackBoxLidInteraction = 4;
        /// <summary>
        /// Loop target in Draw_Icon_State: interaction 1 is the step that uncovers the colored icon
        /// by another 9 units.
        /// </summary>
        private const int ColorTheIconInteraction = 1;
        /// <summary>
        /// Used both as a case label and as a loop target in Rebus_State, so that case 4 runs once
        /// for each screen column of icons.
        /// </summary>
        private const int IconHighlightAndPlayAudio = 4;
        /// <summary>
        /// Used as the Delay between lid animation frames in Crank_State, not as a spatial
        /// distance.
        /// </summary>
        private const int DistanceBetween = 25;
        /// <summary>
        /// Duration passed to every MoveTo, FadeIn and FadeOut that does not give its own value.
        /// </summary>
        private const int FadeNum = 500;

        // Crank counter.
        private const int CrankMin = 3;
        /// <summary>
        /// CrankMin and CrankMax are the bounds passed to RandomFactory.Next to pick how many full
        /// seven-frame handle cycles one crank plays.
        /// </summary>
        private const int CrankMax = 6;
        #endregion

        #region Variables

        /// <summary>
        /// Built in the constructor and used only in Init to load _data.
        /// </summary>
        private readonly PalabrasYSorpresasDataProvider _dataProvider;
        /// <summary>
        /// Dataset read throughout the activity. Words is indexed 0, 1 and 2 directly, so the
        /// dataset must hold at least three words. Sentence and SentenceAudio are used only in the
        /// rebus phase.
        /// </summary>
        private PalabrasYSorpresasDatasetData _data;

        // Variables in State.
        private IGraphic _backgroundJack;
        private IGraphic _frontOfJackBox;
        private IGraphic _backOfJackBox;
        private IGraphic _springOfJackBox;
        private IGraphic _springMask;
        /// <summary>
        /// The eight lid frames, _lidOfJackBox through _lid8OfJackBox, are shown one at a time by
        /// Crank_State to animate the lid opening.
        /// </summary>
        private IGraphic _lidOfJackBox;
        private IGraphic _lid2OfJackBox;
        private IGraphic _lid3OfJackBox;
        private IGraphic _lid4OfJackBox;
        private IGraphic _lid5OfJackBox;
        private IGraphic _lid6OfJackBox;
        private IGraphic _lid7OfJackBox;
        private IGraphic _lid8OfJackBox;
        /// <summary>
        /// The seven handle frames are cycled by Crank_State. _handle1HiOfJackBox is the highlight
        /// that BlinkAction alternates with frame 1 while the box waits for a crank.
        /// </summary>
        private IGraphic _handle1OfJackBox;
        private IGraphic _handle1HiOfJackBox;
        private IGraphic _handle2OfJackBox;
        private IGraphic _handle3OfJackBox;
        private IGraphic _handle4OfJackBox;
        private IGraphic _handle5OfJackBox;
        private IGraphic _handle6OfJackBox;
        private IGraphic _handle7OfJackBox;
        private IGraphic _backgroundDrawing;
        /// <summary>
        /// Plain icons, one per word. They pop out of the box, are then reused as the coloring
        /// targets, and are disposed only when the rebus phase starts.
        /// </summary>
        private IGraphic _icon1Holder;
        private IGraphic _icon2Holder;
        private IGraphic _icon3Holder;
        /// <summary>
        /// Colored icons, one per word. They sit under the plain icons while coloring and are the
        /// draggable pieces in the rebus phase.
        /// </summary>
        private IGraphic _colorIcon1;
        private IGraphic _colorIcon2;
        private IGraphic _colorIcon3;
        /// <summary>
        /// Crayons, one per word. Crayon i colors icon i, whatever shuffled position it is given.
        /// </summary>
        private IGraphic _crayonHolder1;
        private IGraphic _crayonHolder2;
        private IGraphic _crayonHolder3;
        /// <summary>
        /// Blinking marker placed behind the crayon for the current word until that crayon is
        /// pressed.
        /// </summary>
        private IGraphic _crayonHighlight;
        private IGraphic _backgroundRebus;
        /// <summary>
        /// Masks, one per word, placed at the colored icons' rebus positions with z-index 0 and
        /// made opaque in Rebus_State.
        /// </summary>
        private IGraphic _iconMask1;
        private IGraphic _iconMask2;
        private IGraphic _iconMask3;
        /// <summary>
        /// Sentence boxes, one per target word. Box i is where colored icon i must be dropped.
        /// </summary>
        private IGraphic _box1;
        private IGraphic _box2;
        private IGraphic _box3;
        /// <summary>
        /// In every one of these lists, index i matches _data.Words[i]. The handlers and states
        /// depend on that match, so any new list must keep the same order.
        /// </summary>
        private List<IGraphic> _handleList;
        private List<IGraphic> _lidList;
        private List<IGraphic> _iconHolderList;
        private List<IGraphic> _coloredIconHolderList;
        private List<IGraphic> _crayonHolderList;
        private List<IGraphic> _iconMaskList;
        private List<IGraphic> _rebusBoxes;
        /// <summary>
        /// Number of icons already dropped into their boxes. Select_Rebus_State re-enables only the
        /// icons from this index upward, because words are placed in order 0, 1, 2.
        /// </summary>
        private int _iconNumLeft;
        /// <summary>
        /// Current word index, from 0 to 2, in each phase; every phase resets it to 0. During
        /// sentence playback it instead counts the icons highlighted so far.
        /// </summary>
        private int _dataSetNum;
        /// <summary>
        /// Index of the next handle frame to show. After a full crank it wraps back to 0, so the
        /// next crank starts at frame 0.
        /// </summary>
        private int _crankNum;
        /// <summary>
        /// Full handle cycles finished in the current crank. It is compared against
        /// _randomCrankNum.
        /// </summary>
        private int _crankCycleNum;
        private int _randomCrankNum;
        /// <summary>
        /// Index of the next lid frame to show. It is reset to 0 after the lid is fully open.
        /// </summary>
        private int _lidNum;
        /// <summary>
        /// Next entry of _sentenceWordList to turn blue in OnCuePointReached.
        /// </summary>
        private int _wordIndex;
        /// <summary>
        /// Number of cue points handled so far. It indexes _cuePointList, and the entry before it
        /// names the item to un-highlight.
        /// </summary>
        private int _cuePoints;
        /// <summary>
        /// Screen column currently being introduced in Rebus_State: 0 is the left column, 1 the
        /// middle and 2 the right. It is never reset.
        /// </summary>
        private int _highlightColoredIcon;
        /// <summary>
        /// Word and then article labels, one per word. They are created in Crank_State case 7 and
        /// disposed with the jack graphics.
        /// </summary>
        private IText[] _iconTextHolderList;
        /// <summary>
        /// Text items for the sentence tokens that are not target words, in sentence order. They
        /// receive the "word" cue points.
        /// </summary>
        private List<IText> _sentenceWordList;
        /// <summary>
        /// Layout cursor shared by CreateSentence and CreateBox. The first line is at y 140, and a
        /// wrapped line moves to x 60, y 280. Nothing resets it, so the sentence can be laid out
        /// only once.
        /// </summary>
        private double _startX = 60;
        private double _startY = 140;
        /// <summary>
        /// Centers of the word and article labels, indexed by word. Each sits below the matching
        /// resting point in _iconJackHolderPoints.
        /// </summary>
        private readonly List<Point> _textHolderPoints = new List<Point>
            {
                new Point(160, 250),
                new Point(410, 230),
                new Point(640, 250)
            };

        /// <summary>
        /// Resting points of the popped icons above the box, indexed by word, so the three icons
        /// end up in a row.
        /// </summary>
        private readonly List<Point> _iconJackHolderPoints = new List<Point>
            {
                new Point(160, 130),
                new Point(410, 110),
                new Point(660, 130)
            };

        /// <summary>
        /// Rebus positions, shuffled before use. HighlightRebusIcons sorts icons by the bands x
        /// &lt; 250, 250 &lt; x &lt; 600 and x &gt; 600; the x values 200, 400 and 625 fall into
        /// one band each.
        /// </summary>
        private readonly List<Point> _rebusStateIconLocs = new List<Point>
            {
                new Point(200, 487),
                new Point(400, 485),
                new Point(625, 485)
            };

        /// <summary>
        /// Coloring-phase icon positions. They are shuffled, and the plain and colored icon of the
        /// same word share the same entry.
        /// </summary>
        private readonly List<Point> _colorStateIconLocs = new List<Point>
            {
                new Point(150, 400),
                new Point(287, 150),
                new Point(425, 400)
            };

        /// <summary>
        /// Crayon positions down the right side, shuffled in Draw_State.
        /// </summary>
        private readonly List<Point> _crayonLocs = new List<Point>
            {
                new Point(675, 150),
                new Point(675, 300),
                new Point(675, 450)
            };

        /// <summary>
        /// Sentence tokens with '.', '!' and '?' removed. The last removed marker is appended as a
        /// final token of its own.
        /// </summary>
        private List<string> _sentenceList;
        /// <summary>
        /// Word strings in word-index order. A token that equals entry j gets box j.
        /// </summary>
        private List<string> _targetWordList;
        /// <summary>
        /// One entry per sentence token, "word" or "graphic", in sentence order. OnCuePointReached
        /// reads it to decide what each cue point highlights.
        /// </summary>
        private List<string> _cuePointList;
        /// <summary>
        /// Start point of the current word's crayon, captured in Select_Icon_Draw_State case 0. The
        /// crayon snaps back here after every release and after coloring.
        /// </summary>
        private Point _crayonOrigLocation;
        /// <summary>
        /// Position of the colored icon at the start of a drag. Wrong or missed drops send the icon
        /// back here.
        /// </summary>
        private Point _coloredIconOrigLocation;

        // Audio.
        private IAudio _boxSound;
        private IAudio _icon1Word;
        private IAudio _icon1Article;
        private IAudio _icon2Word;
        private IAudio _icon2Article;
        private IAudio _icon3Word;
        private IAudio _icon3Article;
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private IAudio _instruct6;
        private IAudio _instruct7;
        private IAudio _instruct8;
        private IAudio _instruct9;
        private IAudio _useColorAudio;
        private IAudio _colorIconAudio;
        private IAudio _springSound;
        private IAudio _rebusSentenceAudio;
        private IAudio _letsGoAudio;
        /// <summary>
        /// Word and article audio, indexed by word and loaded in Intro_State case 1.
        /// </summary>
        private List<IAudio> _iconWordAudioList;
        private List<IAudio> _iconArticleAudioList;
        /// <summary>
        /// Crayon-color audio followed by the color instruction for the current word, rebuilt on
        /// each coloring turn.
        /// </summary>
        private AudioSequence _colorSequence;

        // User input box for the jack-in-the-box crank.
        private IRectangleSprite _buttonToClick;

        // Coloring animation offsets.
        private double _y;
        private double _x;

        // Test variables.
        protected List<IGraphic> test_iconHolderList
        {
            // These protected getters give subclasses read access to private fields; none of them
            // has a setter.
            get { return _iconHolderList; }
        }

        protected List<Point> test_crayonLocs
        {
            get {return _crayonLocs;}
        }

        protected IRectangleSprite test_buttonToClick
        {
            get { return _buttonToClick; }
        }

        protected IGraphic test_colorIcon1
        {
            get { return _colorIcon1; }
        }

        protected IGraphic test_colorIcon2
        {
            get { return _colorIcon2; }
        }

        protected IGraphic test_colorIcon3
        {
            get { return _colorIcon3; }
        }

        protected IGraphic test_box1
        {
            get { return _box1; }
        }

        protected IGraphic test_box2
        {
            get { return _box2; }
        }

        protected IGraphic test_box3
        {
            get { return _box3; }
        }

        #endregion

        /// <summary>
        /// The provider wraps the base class's DynamicDataProvider and is used only by Init.
        /// </summary>
        public PalabrasYSorpresas(ActivityDependencies dependencies)
            : base(dependencies)
        {
            _dataProvider = new PalabrasYSorpresasDataProvider(DynamicDataProvider);
        }

        /// <summary>
        /// Loads the dataset before any state runs. InitializeGraphicsAndAudio, called in
        /// Intro_State case 0, reads _data.Words, so this must come first.
        /// </summary>
        protected override void Init()
        {
            _data = _dataProvider.GetDatasetData(DataSet);
        }

        #region States

        [State(IntroState)]
        public void Intro_State()
        {
            // Builds the jack-in-the-box scene and plays the first two instructions. It then waits
            // for the crank hit area to be pressed.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Input stays off through setup and narration until case 4 turns it back on.
                    DisableUserInput(true);

                    // Must run before the two lists below, because they are filled from the fields
                    // this call assigns.
                    InitializeGraphicsAndAudio();
                    _handleList = new List<IGraphic> { _handle1OfJackBox, _handle2OfJackBox, _handle3OfJackBox, _handle4OfJackBox, _handle5OfJackBox, _handle6OfJackBox, _handle7OfJackBox };
                    _lidList = new List<IGraphic> { _lidOfJackBox, _lid2OfJackBox, _lid3OfJackBox, _lid4OfJackBox, _lid5OfJackBox, _lid6OfJackBox, _lid7OfJackBox, _lid8OfJackBox };
                    // Holds three labels, filled one per word by Crank_State case 7.
                    _iconTextHolderList = new IText[3];

                    break;

                case 1:
                    _backgroundJack.Location = new Point(0, 0);
                    _backOfJackBox.Location = new Point(0, 0);
                    _springOfJackBox.Location = new Point(0, 300);
                    _frontOfJackBox.Location = new Point(0, 0);
                    _lidOfJackBox.Location = new Point(0, 0);
                    // Every popped icon starts hidden at (410, 510) inside the box, shrunk to a
                    // third of its size. Crank_State makes the current one visible and moves it
                    // out.
                    foreach (IGraphic t in _iconHolderList)
                    {
                        t.Location = new Point(410, 510);
                        t.RegPoint = new Point(t.Width / 2, t.Height / 2);
                        t.Visible = false;
                        t.Width = t.Width / 3;
                        t.Height = t.Height / 3;
                        t.ZIndex = 4;
                    }
                    // Only handle frame 1 starts visible; Crank_State shows the other frames one
                    // at a time.
                    foreach (IGraphic t in _handleList)
                    {
                        t.Location = new Point(0, 0);
                        t.ZIndex = 5;
                        if (t != _handle1OfJackBox)
                        {
                            t.Visible = false;
                        }
                    }
                    _handle1HiOfJackBox.Location = new Point(0, 0);
                    _handle1HiOfJackBox.ZIndex = 5;
                    _handle1HiOfJackBox.Visible = false;

                    // Only the closed lid starts visible.
                    foreach (IGraphic t in _lidList)
                    {
                        t.Location = new Point(0, 0);
                        if (t != _lidOfJackBox)
                        {
                            t.Visible = false;
                        }
                    }
                    _springMask.Location = new Point(0, 0);

                    // The word and article audio for all three words loads while instruction 1
                    // plays.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1, false));
                    _icon1Word = InitializeAudio(_data.Words[0].WordAudio, AudioType.Dynamic, AudioRequirement.Optional, true);
                    _icon2Word = InitializeAudio(_data.Words[1].WordAudio, AudioType.Dynamic, AudioRequirement.Optional, true);
                    _icon3Word = InitializeAudio(_data.Words[2].WordAudio, AudioType.Dynamic, AudioRequirement.Optional, true);
                    _iconWordAudioList = new List<IAudio> { _icon1Word, _icon2Word, _icon3Word };

                    _icon1Article = InitializeAudio(_data.Words[0].ArticleAudio, AudioType.Dynamic, AudioRequirement.Optional, true);
                    _icon2Article = InitializeAudio(_data.Words[1].ArticleAudio, AudioType.Dynamic, AudioRequirement.Optional, true);
                    _icon3Article = InitializeAudio(_data.Words[2].ArticleAudio, AudioType.Dynamic, AudioRequirement.Optional, true);
                    _iconArticleAudioList = new List<IAudio> { _icon1Article, _icon2Article, _icon3Article };

                    _springSound = InitializeAudio("spring_sound", AudioType.Sfx, AudioRequirement.Optional, true);

                    break;

                case 2:
                    // BlinkAction swaps opacity between handle frame 1 and its highlight on each
                    // blink, so the crank pulses while it waits.
                    _handle1OfJackBox.BlinkAction = BlinkAction;
                    _handle1HiOfJackBox.Visible = true;
                    _handle1OfJackBox.StartBlinking();

                    // Hit area placed over the crank at (575, 450) and centered there.
                    Rect size = new Rect(0, 0, 150, 100);
                    _buttonToClick = InitializeRectangleSprite(size);
                    _buttonToClick.Location = new Point(575, 450);
                    _buttonToClick.CenterRegPoint(false, true);
                    _buttonToClick.ZIndex = 5;
                    _buttonToClick.Enable();

                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2, false));

                    break;

                case 3:
                    // Subscribed only after instruction 2 has finished. The subscription is never
                    // removed, so each later press re-enters Crank_State at interaction 0; this is
                    // how the second and third words are cranked.
                    _buttonToClick.Pressed += StartCranking;
                    break;

                case 4:
                    EnableUserInput();
                    break;

                // Interactions past the last case fall here and repeat until a press changes
                // state.
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(JackInTheBoxCrankState)]
        public void Crank_State()
        {
            // Runs once per word. It plays a random number of handle cycles, springs the lid and
            // icon, and shows the word and then its article. It then either re-arms the crank or,
            // after the third word, moves on to coloring.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Only the cycle count is reset here. _crankNum is already 0 after the
                    // previous crank's wrap.
                    _crankCycleNum = 0;
                    _handle1HiOfJackBox.Visible = false;
                    _handle1OfJackBox.StopBlinking();
                    _handle1OfJackBox.Opacity = 1;

                    DisableUserInput(true);
                    AudioManager.Play(_boxSound, false);
                    // The current word's icon becomes visible inside the box so that it can rise
                    // with the spring.
                    _iconHolderList[_dataSetNum].Visible = true;
                    _randomCrankNum = RandomFactory.Next(CrankMin, CrankMax);

                    break;

                case 1:
                    // Shows only the handle frame at _crankNum and hides the rest.
                    for (int i = 0; i < _handleList.Count; i++)
                    {
                        if (_crankNum == i)
                        {
                            _handleList[i].Visible = true;
                        }
                        else
                        {
                            _handleList[i].Visible = false;
                        }
                    }
                    _crankNum++;

                    StateManager.WaitFor(Delay(125));
                    break;

                case 2:
                    // Wraps after frame index 6. For example, if RandomFactory returns 4, the loop
                    // shows frames 0 to 6 four times, 28 frames 125 apart, before going on to case
                    // 3.
                    if (_crankNum > 6)
                    {
                        _crankCycleNum++;
                        _crankNum = 0;
                    }
                    if (_crankCycleNum < _randomCrankNum)
                    {
                        StateManager.GoToInteraction(CrankHandleInteraction);
                    }
                    break;

                // Resets the handle to frame 1. The spring and icon moves are not waited on, so
                // the lid animation below runs while they move.
                case 3:
                    _handleList[6].Visible = false;
                    _handleList[0].Visible = true;

                    _springOfJackBox.MoveTo(new Point(0, 40), FadeNum);
                    _iconHolderList[_dataSetNum].MoveTo(new Point(410, 250), FadeNum);
                    AudioManager.Play(_springSound, false);

                    break;

                case 4:
                    // Shows only lid frame _lidNum. Lid frames 0 to 7 each get one pass.
                    for (int i = 0; i < _lidList.Count; i++)
                    {
                        if (_lidNum == i)
                        {
                            _lidList[i].Visible = true;
                        }
                        else
                        {
                            _lidList[i].Visible = false;
                        }
                    }
                    _lidNum++;

                    StateManager.WaitFor(Delay(DistanceBetween));
                    break;

                case 5:
                    // The loop stops once _lidNum reaches 8, leaving the last lid frame visible.
                    // That is why case 11 hides _lidList[7].
                    if (_lidNum <= 7)
                    {
                        StateManager.GoToInteraction(JackBoxLidInteraction);
                    }
                    break;

                case 6:
                    _lidNum = 0;
                    // Waits until the icon reaches its resting point in the row before its label
                    // appears.
                    StateManager.WaitFor(_iconHolderList[_dataSetNum].MoveTo(_iconJackHolderPoints[_dataSetNum], FadeNum));
                    break;

                case 7:
                    // The label is centered on its point, placed behind the icon at z-index 3, and
                    // its text is spoken before case 8 swaps it.
                    _iconTextHolderList[_dataSetNum] = InitializeText(_data.Words[_dataSetNum].Word);
                    _iconTextHolderList[_dataSetNum].FontSize = 25;
                    _iconTextHolderList[_dataSetNum].SetColor(0, 0, 0);
                    _iconTextHolderList[_dataSetNum].RegPoint = new Point(_iconTextHolderList[_dataSetNum].Width / 2, _iconTextHolderList[_dataSetNum].Height / 2);
                    _iconTextHolderList[_dataSetNum].Location = _textHolderPoints[_dataSetNum];
                    _iconTextHolderList[_dataSetNum].ZIndex = 3;

                    StateManager.WaitFor(AudioManager.Play(_iconWordAudioList[_dataSetNum], false));
                    break;

                case 8:
                    // Cases 8 to 10 fade the word out, replace it with the article, re-center it
                    // and fade it in, then play the article audio.
                    StateManager.WaitFor(_iconTextHolderList[_dataSetNum].FadeOut(250));
                    break;

                case 9:
                    _iconTextHolderList[_dataSetNum].SetText(_data.Words[_dataSetNum].Article);
                    _iconTextHolderList[_dataSetNum].CenterRegPoint(false, true);
                    StateManager.WaitFor(_iconTextHolderList[_dataSetNum].FadeIn(250));
                    break;

                case 10:
                    StateManager.WaitFor(AudioManager.Play(_iconArticleAudioList[_dataSetNum], false));
                    break;

                case 11:
                    // After word 0 or 1, the box is reset to closed with the spring lowered and
                    // the crank blinking again. Input is enabled, and the state repeats in default
                    // until the next press. After the third word the index is reset and coloring
                    // begins.
                    _dataSetNum++;
                    if (_dataSetNum <= 2)
                    {
                        _springOfJackBox.Location = new Point(0, 300);
                        _lidList[7].Visible = false;
                        _lidOfJackBox.Visible = true;
                        _handle1HiOfJackBox.Visible = true;
                        _handle1OfJackBox.StartBlinking();
                        // Records instruction 2 as the last instruction again, since the crank
                        // prompt applies to every word.
                        AudioManager.SetLastInstruction(_instruct2);
                        EnableUserInput();
                    }
                    else
                    {
                        _dataSetNum = 0;
                        StateManager.GoToState(DrawingStateSetUp);
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(DrawingStateSetUp)]
        public void Draw_State()
        {
            switch (StateManager.Interaction)
            {
                // Initializing graphics and audio.
                case 0:
                    _instruct3 = InitializeAudio("PYS_instruct_3_esp", AudioType.Narration, AudioRequirement.Optional, true);

                    _backgroundDrawing = InitializeGraphic("background_color");

                    // Crayons and colored icons are loaded in word order, so index i pairs crayon
                    // i, colored icon i and plain icon i.
                    _crayonHolder1 = InitializeGraphic(_data.Words[0].Crayon);
                    _crayonHolder2 = InitializeGraphic(_data.Words[1].Crayon);
                    _crayonHolder3 = InitializeGraphic(_data.Words[2].Crayon);

                    _colorIcon1 = InitializeGraphic(_data.Words[0].ColoringIcon);
                    _colorIcon2 = InitializeGraphic(_data.Words[1].ColoringIcon);
                    _colorIcon3 = InitializeGraphic(_data.Words[2].ColoringIcon);

                    _crayonHighlight = InitializeGraphic("crayon_hilight");
                    // Starts transparent. It is shown and blinks from Select_Icon_Draw_State case
                    // 3.
                    _crayonHighlight.Opacity = 0;

                    _coloredIconHolderList = new List<IGraphic> { _colorIcon1, _colorIcon2, _colorIcon3 };
                    _crayonHolderList = new List<IGraphic> { _crayonHolder1, _crayonHolder2, _crayonHolder3 };

                    break;

                // Play Instruction for coloring.
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_instruct3, false));
                    break;

                // Place the coloring background and crayons, fade out the jack-in-the-box.
                case 2:
                    _backgroundDrawing.Location = new Point(0, 0);
                    _backgroundDrawing.ZIndex = 1;

                    // Crayon positions are shuffled so the matching crayon is not in a fixed slot.
                    // All crayons start dimmed to 0.25 until their own turn.
                    _crayonLocs.Shuffle(RandomFactory);
                    for (int i = 0; i < _crayonHolderList.Count; i++)
                    {
                        _crayonHolderList[i].Location = _crayonLocs[i];
                        _crayonHolderList[i].CenterRegPoint(false, true);
                        _crayonHolderList[i].ZIndex = 1;
                        _crayonHolderList[i].Opacity = 0.25;
                    }

                    // Waits for every jack-phase fade to finish before those graphics are disposed
                    // in the next case.
                    StateManager.WaitFor(FadeOutOfJackState());
                    break;

                // Fade in the plain icons to color.
                case 3:
                    // Plain icons move to shuffled coloring positions and are resized to 190 by
                    // 255. They stay faded out until FadeInColoringIcons brings them back.
                    _colorStateIconLocs.Shuffle(RandomFactory);
                    for (int i = 0; i < _iconHolderList.Count; i++)
                    {
                        _iconHolderList[i].Resize(190, 255, true, true);
                        _iconHolderList[i].Location = _colorStateIconLocs[i];
                    }

                    // Safe to dispose here only because case 2 waited for the fade-out. The plain
                    // icons are not in this set because they are reused.
                    DisposeJackStateGraphics();

                    StateManager.WaitFor(FadeInColoringIcons());
                    break;

                // Place the colored icons under the plain icons.
                case 4:
                    for (int i = 0; i < _coloredIconHolderList.Count; i++)
                    {
                        _coloredIconHolderList[i].Resize(190, 255, true, true);
                        // The colored icon is first sized like the plain one. If the integer sizes
                        // still differ, it is forced to the plain icon's exact width and height so
                        // that it lines up under the plain icon being clipped.
                        if ((int)_coloredIconHolderList[i].Width != (int)_iconHolderList[i].Width || (int)_coloredIconHolderList[i].Height != (int)_iconHolderList[i].Height)
                        {
                            _coloredIconHolderList[i].Resize((int)_iconHolderList[i].Width, (int)_iconHolderList[i].Height);
                        }
                        _coloredIconHolderList[i].Location = _colorStateIconLocs[i];
                        _coloredIconHolderList[i].CenterRegPoint(false, true);
                        // The colored icon sits at z-index 3, below the plain icons at 4. It is
                        // disabled so it cannot take input.
                        _coloredIconHolderList[i].ZIndex = 3;
                        _coloredIconHolderList[i].Disable();
                    }
                    break;

                case 5:
                    StateManager.GoToState(SelectIconDrawState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(SelectIconDrawState)]
        public void Select_Icon_Draw_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Captured before the crayon is touched, so every release and the end of
                    // coloring can return it here.
                    _crayonOrigLocation = _crayonHolderList[_dataSetNum].Location;
                    _useColorAudio = InitializeAudio(_data.Words[_dataSetNum].CrayonAudio, AudioType.Dynamic, AudioRequirement.Optional, true);
                    _colorIconAudio = InitializeAudio(_data.Words[_dataSetNum].ColorInstruct, AudioType.Dynamic, AudioRequirement.Optional, true);
                    // Must follow both InitializeAudio calls, because the sequence is built from
                    // the two fields they set.
                    CreateColorAudioSequence();

                    // Set up color state to highlight the selected icon and corresponding crayon, fade out or disable the others.
                    for (int i = 0; i < _crayonHolderList.Count; i++)
                    {
                        // Only the current word's crayon is fully opaque, with the highlight
                        // placed behind it. The others are dimmed and disabled, including the
                        // crayon enabled on the previous turn.
                        if (_dataSetNum == i)
                        {
                            _crayonHolderList[i].Opacity = 1;

                            _crayonHighlight.Location = _crayonHolderList[i].Location;
                            _crayonHighlight.CenterRegPoint(false, true);
                            _crayonHighlight.ZIndex = 1;
                        }
                        else
                        {
                            _crayonHolderList[i].Opacity = 0.25;
                            _crayonHolderList[i].Disable();
                        }
                    }

                    break;

                case 1:
                    // The crayon and color instruction plays as an instruction and is waited on.
                    // Meanwhile all plain icons are enabled so that the crayon can be checked
                    // against them.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_colorSequence, false));
                    foreach (IGraphic icon in _iconHolderList)
                    {
                        icon.Enable();
                    }
                    break;

                // If icon is correctly selected, highlight.
                case 2:
                    // Gives the target icon a yellow glow. The crayon is made draggable, and its
                    // press handlers are attached. Each crayon gets them only on its own turn, so
                    // none is subscribed twice.
                    _iconHolderList[_dataSetNum].HighlightEffect = new GlowEffect { GlowAmount = 0.009f, GlowColor = Colors.Yellow };
                    _crayonHolderList[_dataSetNum].Enable();
                    _crayonHolderList[_dataSetNum].Dragging.IsEnabled = true;
                    _crayonHolderList[_dataSetNum].PressBegan += CrayonSelected;
                    _crayonHolderList[_dataSetNum].PressEnded += IconSelectedWithCrayon;
                    break;

                case 3:
                    // The highlight blinks until CrayonSelected stops it when the crayon is
                    // pressed.
                    _crayonHighlight.Opacity = 1;
                    _crayonHighlight.StartBlinking();
                    EnableUserInput();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(DrawIconState)]
        public void Draw_Icon_State()
        {
            switch (StateManager.Interaction)
            {
                // Start coloring animation.
                case 0:
                    // Sets up the coloring animation. The plain icon is shifted down by its own
                    // height, and the crayon is placed at the icon's location with the icon's
                    // registration point.
                    DisableUserInput(true);
                    _iconHolderList[_dataSetNum].StopFlashing();

                    _y = _iconHolderList[_dataSetNum].Height;
                    _x = 0;
                    _iconHolderList[_dataSetNum].Location = new Point(_iconHolderList[_dataSetNum].Location.X, _y + _iconHolderList[_dataSetNum].Location.Y);
                    _crayonHolderList[_dataSetNum].Location = new Point(_x + _iconHolderList[_dataSetNum].Location.X, _iconHolderList[_dataSetNum].Location.Y);
                    _crayonHolderList[_dataSetNum].RegPoint = _iconHolderList[_dataSetNum].RegPoint;

                    break;

                // Per interaction, update y-second to decrement by nine. Snap to zero if less than zero.
                // Update the clip shape for icon. Then move crayon over to match location.
                case 1:
                    // Each pass lowers _y by 9, clamped at 0, moves the plain icon up 9 and
                    // re-clips it. With a height of 255, _y runs 246, 237, ..., 3, then 0, which
                    // is 29 passes.
                    _y -= 9;
                    if (_y < 0) { _y = 0; }
                    _iconHolderList[_dataSetNum].Location = new Point(_iconHolderList[_dataSetNum].Location.X, _iconHolderList[_dataSetNum].Location.Y - 9);

                    Rect clipRect = new Rect(0, _coloredIconHolderList[_dataSetNum].Height, _iconHolderList[_dataSetNum].Width, -_y);
                    _iconHolderList[_dataSetNum].Clip(clipRect);
                    // Alternates the crayon's horizontal offset between 0 and the icon width. With
                    // a width of 190 it goes 190, 0, 190, ..., and each swing takes 50.
                    _x = _iconHolderList[_dataSetNum].Width - _x;

                    StateManager.WaitFor(new WaitEvent[]
                            {
                                _crayonHolderList[_dataSetNum].MoveTo(new Point(_x + _iconHolderList[_dataSetNum].Location.X, _iconHolderList[_dataSetNum].Location.Y), 50)
                            });
                    break;

                case 2:
                    // Repeats interaction 1 until _y reaches 0.
                    if (_y > 0)
                    {
                        StateManager.GoToInteraction(ColorTheIconInteraction);
                    }
                    break;

                case 3:
                    // Returns the crayon to its start point. After word 0 or 1 the next word's
                    // turn begins. After word 2 the state falls through to case 4 and sets up the
                    // rebus.
                    _crayonHolderList[_dataSetNum].CenterRegPoint(false, true);
                    _crayonHolderList[_dataSetNum].Location = _crayonOrigLocation;
                    if (_dataSetNum <= 1)
                    {
                        _dataSetNum++;
                        StateManager.GoToState(SelectIconDrawState);
                    }
                    break;

                case 4:
                    // Prepares the rebus phase. The index is reset, and the narration, sentence
                    // background and one mask per word are loaded.
                    DisableUserInput(true);
                    _dataSetNum = 0;
                    _instruct4 = InitializeAudio("PYS_instruct_4_esp", AudioType.Narration, AudioRequirement.Optional, true);
                    _instruct5 = InitializeAudio("PYS_instruct_5_esp", AudioType.Narration, AudioRequirement.Optional, true);
                    _backgroundRebus = InitializeGraphic("background_sentence");

                    _iconMask1 = InitializeGraphic(_data.Words[0].Mask);
                    _iconMask2 = InitializeGraphic(_data.Words[1].Mask);
                    _iconMask3 = InitializeGraphic(_data.Words[2].Mask);
                    _iconMaskList = new List<IGraphic> { _iconMask1, _iconMask2, _iconMask3 };
                    break;

                // First instruction to tell user what is happening
                case 5:
                    StateManager.WaitFor(AudioManager.Play(_instruct4, false));
                    break;

                case 6:
                    _backgroundRebus.Location = new Point(0, 0);
                    _backgroundRebus.ZIndex = 0;
                    StateManager.WaitFor(AudioManager.Play(_instruct5, false));
                    break;

                case 7:
                    // Waits while the crayons, colored icons and coloring background fade out.
                    StateManager.WaitFor(FadeOutColoringIcons());
                    break;

                // Clean up last icon,
                // then move new icons to rebus state locations.
                case 8:
                    // The colored icons are moved and resized while faded out; FadeInRebusState
                    // brings them back. Each mask goes to the same shuffled point as its icon,
                    // transparent at z-index 0.
                    _rebusStateIconLocs.Shuffle(RandomFactory);
                    for (int i = 0; i < _coloredIconHolderList.Count; i++)
                    {
                        _coloredIconHolderList[i].Location = _rebusStateIconLocs[i];
                        _coloredIconHolderList[i].Resize(130, 120, true, true);
                    }

                    for (int i = 0; i < _iconMaskList.Count; i++)
                    {
                        _iconMaskList[i].Location = _rebusStateIconLocs[i];
                        _iconMaskList[i].Resize(130, 120, true, true);
                        _iconMaskList[i].CenterRegPoint(false, true);
                        _iconMaskList[i].ZIndex = 0;
                        _iconMaskList[i].Opacity = 0;
                    }

                    StateManager.GoToState(RebusState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(RebusState)]
        public void Rebus_State()
        {
            switch (StateManager.Interaction)
            {
                //  Set up - initialize new graphics and audio.
                case 0:
                    // Three gray boxes are loaded, one per word. The coloring graphics are
                    // disposed, and the target words are gathered for sentence layout.
                    _box1 = InitializeGraphic("box_gray");
                    _box2 = InitializeGraphic("box_gray");
                    _box3 = InitializeGraphic("box_gray");
                    _rebusBoxes = new List<IGraphic> { _box1, _box2, _box3 };

                    _instruct6 = InitializeAudio("PYS_instruct_6_esp", AudioType.Narration, AudioRequirement.Optional, true);

                    DisposeColoringObjects();
                    FindTargetWords();
                    break;

                // Assign highlight boxes to all rebus boxes.
                case 1:
                    // Each box gets a white highlight sprite. Correct_Rebus_State case 5 disposes
                    // it along with the box.
                    foreach (IGraphic b in _rebusBoxes)
                    {
                        b.HighlightSprite = InitializeGraphic("box_white");
                    }
                    // Must run before CreateSentence, which reads _sentenceList.
                    BreakSentenceApart();
                    break;

                // Create each word in the sentence, excluding the target words, and store the target words in a seperate list for pairing with icons.
                case 2:
                    // CreateSentence fills _sentenceWordList and places the boxes, so
                    // FadeInRebusState must come after it to size its array.
                    CreateSentence();
                    StateManager.WaitFor(FadeInRebusState());
                    break;

                // Let user know what is happening, then fade in masks and highlight coloring icons.
                case 3:
                    StateManager.WaitFor(AudioManager.Play(_instruct6, false));
                    // The masks turn opaque while instruction 6 plays, and each colored icon gets
                    // the blue glow used whenever it is highlighted.
                    foreach (IGraphic i in _iconMaskList)
                    {
                        i.Opacity = 1;
                    }

                    foreach (IGraphic i in _coloredIconHolderList)
                    {
                        i.HighlightEffect = new GlowEffect { GlowAmount = 0.013f, GlowColor = Colors.Blue };
                    }
                    break;

                // Highlight one of the colored icon, along with its name and pronoun.
                case IconHighlightAndPlayAudio:
                    // Highlights the icon in the current screen column and waits for its word
                    // audio.
                    HighlightRebusIcons();
                    break;

                case 5:
                    StateManager.WaitFor(Delay(1000));
                    break;

                // unhighlight all icons.
                // Go back to highlight the previous icon until all colored icons are highlighted while playing audio.
                case 6:
                    // Clears the highlight, then advances the column from 0 to 1 to 2, looping
                    // back to case 4. After the right column it loads instruction 7 instead.
                    foreach (IGraphic i in _coloredIconHolderList)
                    {
                        if (i.IsHighlighted)
                        {
                            i.Unhighlight();
                        }
                    }


                    if (_highlightColoredIcon < 2)
                    {
                        _highlightColoredIcon++;
                        StateManager.GoToInteraction(IconHighlightAndPlayAudio);
                    }
                    else
                    {
                        _instruct7 = InitializeAudio("PYS_instruct_7_esp", AudioType.Narration, AudioRequirement.Optional, true);
                    }
                    break;

                case 7:
                    StateManager.WaitFor(AudioManager.Play(_instruct7, false));
                    break;

                // Go to Select Rebus State
                case 8:
                    StateManager.GoToState(SelectRebusState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(SelectRebusState)]
        public void Select_Rebus_State()
        {
            switch (StateManager.Interaction)
            {
                // Sound out icon.
                case 0:
                    // Speaks the current word as an instruction and waits before the drag is set
                    // up.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_iconWordAudioList[_dataSetNum], false));
                    break;

                // Enable draggable icons and setup rebus boxes to match.
                case 1:

                    DisableUserInput(true);
                    // Only icons not yet placed are enabled for dragging; placed icons occupy
                    // indices below _iconNumLeft.
                    for (int i = _iconNumLeft; i < _coloredIconHolderList.Count; i++)
                    {
                        _coloredIconHolderList[i].Enable();
                        _coloredIconHolderList[i].Dragging.IsEnabled = true;
                    }

                    // Only the current word's box is enabled, flashing and white; the other boxes
                    // are disabled.
                    for (int i = 0; i < _rebusBoxes.Count; i++)
                    {
                        if (i == _dataSetNum)
                        {
                            _rebusBoxes[_dataSetNum].Enable();
                            _rebusBoxes[_dataSetNum].StartFlashing();
                            _rebusBoxes[_dataSetNum].SetColor(Colors.White);
                        }
                        else
                        {
                            _rebusBoxes[i].Disable();
                        }
                    }

                    // Handlers are removed before being added again. This state runs once per
                    // word, so each icon keeps a single subscription.
                    for (int i = _iconNumLeft; i < _coloredIconHolderList.Count; i++)
                    {
                        _coloredIconHolderList[i].PressBegan -= IconIsPickedUp;
                        _coloredIconHolderList[i].PressEnded -= CorrectBoxIsChosen;
                        _coloredIconHolderList[i].PressBegan += IconIsPickedUp;
                        _coloredIconHolderList[i].PressEnded += CorrectBoxIsChosen;
                    }
                    break;

                case 2:
                    EnableUserInput();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(CorrectRebusState)]
        public void Correct_Rebus_State()
        {
            switch (StateManager.Interaction)
            {
                // Stop next button, fade out correct icon.
                case 0:
                    // Counts the icon as placed. The box is re-centered and the icon is snapped to
                    // its location; then the box fades out, leaving the icon in the sentence.
                    _iconNumLeft++;
                    DisableUserInput(true);

                    _rebusBoxes[_dataSetNum].CenterRegPoint(true, true);
                    _coloredIconHolderList[_dataSetNum].Location = _rebusBoxes[_dataSetNum].Location;
                    _rebusBoxes[_dataSetNum].StopFlashing();
                    StateManager.WaitFor(_rebusBoxes[_dataSetNum].FadeOut(FadeNum));
                    break;

                // Set icon as invisible, increment the data set number. Go to Select Rebus State until last icon and sentence are revealed.
                case 1:
                    // After word 0 or 1 the next word is selected. After word 2 the index is reset
                    // to 0, because OnCuePointReached uses it to count highlighted icons.
                    _rebusBoxes[_dataSetNum].Visible = false;
                    if (_dataSetNum < 2)
                    {
                        _dataSetNum++;
                        StateManager.GoToState(SelectRebusState);
                    }
                    else
                    {
                        _instruct8 = InitializeAudio("PYS_instruct_8_esp", AudioType.Narration, AudioRequirement.Optional, true);
                        _dataSetNum = 0;
                    }
                    break;

                // Play instruction that the icons make up a sentence.
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_instruct8, false));
                    _rebusSentenceAudio = InitializeAudio(_data.SentenceAudio, AudioType.Dynamic, AudioRequirement.Optional, true);
                    break;

                case 3:
                    // Subscribed before playback starts in case 4, so the first cue point is not
                    // missed.
                    _rebusSentenceAudio.CuePointReached += OnCuePointReached;
                    break;

                // Play the entire sentence audio, going word by word and highlighting the icons or text colored blue.
                case 4:
                    StateManager.WaitFor(AudioManager.Play(_rebusSentenceAudio, false));
                    _instruct9 = InitializeAudio("PYS_instruct_9_esp", AudioType.Narration, AudioRequirement.Optional, true);
                    break;

                case 5:
                    // The last cue leaves its item highlighted, because OnCuePointReached clears
                    // an item only on the next cue. Any remaining icon glow and blue text are
                    // cleared here.
                    foreach (IGraphic i in _coloredIconHolderList)
                    {
                        if (i.IsHighlighted)
                        {
                            i.Unhighlight();
                        }
                    }

                    foreach (IText t in _sentenceWordList)
                    {
                        if (t.GetColor() == Colors.Blue)
                        {
                            t.SetColor(Colors.Black);
                        }
                    }

                    // The boxes and their highlight sprites are disposed here. The icons, masks,
                    // words and background are disposed in OnLetsGoButton.
                    foreach (IGraphic i in _rebusBoxes)
                    {
                        i.Dispose();
                        i.HighlightSprite.Dispose();
                    }

                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct9, false));
                    _letsGoAudio = InitializeAudio("PDP_letsgo_esp", AudioType.Narration, AudioRequirement.Optional, true);
                    break;

                case 6:
                    // Plays the lets-go prompt without waiting, then enables the Next button and
                    // makes it flash.
                    AudioManager.PlayInstruction(_letsGoAudio, false);
                    NavBar.EnableButton(NavBarButton.Next, false);
                    NavBar.StartFlashing(NavBarButton.Next);
                    NavBar.LegacyShow(false);
                    break;

                case 7:
                    EnableUserInput();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region Event Listeners

        public override void OnLetsGoButton()
        {
            // Disposes everything still on screen from the rebus phase before the base class
            // handles the button.
            foreach (IGraphic i in _coloredIconHolderList)
            {
                i.Dispose();
            }

            foreach (IGraphic i in _iconMaskList)
            {
                i.Dispose();
            }

            foreach (IText t in _sentenceWordList)
            {
                t.Dispose();
            }

            _backgroundRebus.Dispose();
            base.OnLetsGoButton();
        }

        /// <summary>
        /// Start cranking handle of jack-in-the-box.
        /// </summary>
        /// <param name="sender">crank handle sprite</param>
        /// <param name="args">not used</param>
        private void StartCranking(object sender, Imagine.Interface.Manager.PressEventArgs args)
        {
            // Every press re-enters the crank state at interaction 0, including the presses for
            // the second and third words.
            StateManager.GoToState(JackInTheBoxCrankState);
        }

        /// <summary>
        /// Listens for when the crayon is picked up.
        /// </summary>
        private void CrayonSelected(object sender, Imagine.Interface.Manager.PressEventArgs args)
        {
            // The blinking marker is hidden once the crayon is grabbed. The crayon's z-index is
            // raised to 4, the same as the plain icons'.
            _crayonHighlight.StopBlinking();
            _crayonHighlight.Opacity = 0;
            _crayonHolderList[_dataSetNum].ZIndex = 4;
        }

        /// <summary>
        /// Checks which icon is selected along with the crayon. If the crayon gets dragged to the icon, the colored icon appears.
        /// </summary>
        private void IconSelectedWithCrayon(object sender, PressEventArgs args)
        {
            // The sender is the dragged crayon, since this handler is attached to crayons.
            IGraphic iconSelected = (IGraphic)sender;
            if (iconSelected == null)
            {
                return;
            }

            // Only a drop overlapping the current word's icon starts coloring. A drop over a
            // different icon alone makes the target flash and replays the color instructions.
            for (int i = 0; i < _iconHolderList.Count; i++)
            {
                if (_dataSetNum == i)
                {
                    if (iconSelected.IsCollidingWith(_iconHolderList[i]))
                    {
                        StateManager.GoToState(DrawIconState);
                    }
                }
                else
                {
                    if (iconSelected.IsCollidingWith(_iconHolderList[i]) && !iconSelected.IsCollidingWith(_iconHolderList[_dataSetNum]))
                    {
                        _iconHolderList[_dataSetNum].StartFlashing();
                        AudioManager.Play(_colorSequence, false);
                    }
                }
            }

            // The crayon returns to its stored start point on every release.
            iconSelected.Location = _crayonOrigLocation;
        }

        /// <summary>
        /// Highlight the text as the pronoun of the rebus icon is spoken and highlight the icon when using the corresponding word.
        /// </summary>
        public void OnCuePointReached(object sender, CuePointReachedEventArgs cuePointReachedEventArgs)
        {
            // Clears the previous cue's item, then highlights the next one. For the cue list word,
            // graphic, word: cue 1 turns word 0 blue; cue 2 turns it black and highlights icon 0;
            // cue 3 un-highlights icon 0 and turns word 1 blue.
            if (_cuePoints > 0)
            {
                if (_cuePointList[_cuePoints - 1] == "word")
                {
                    _sentenceWordList[_wordIndex - 1].SetColor(Colors.Black);
                }
                else
                {
                    _coloredIconHolderList[_dataSetNum - 1].Unhighlight();
                }
            }

            if (_cuePointList[_cuePoints] == "word")
            {
                _sentenceWordList[_wordIndex].SetColor(Colors.Blue);
                _wordIndex++;
            }
            else
            {
                // Graphic cues highlight icons in index order 0, 1, 2, using _dataSetNum as the
                // counter rather than the word index of the box they belong to.
                _coloredIconHolderList[_dataSetNum].Highlight();
                _dataSetNum++;
            }
            _cuePoints++;
        }

        /// <summary>
        /// Stores the original location of the icon that gets dragged.
        /// </summary>
        private void IconIsPickedUp(object sender, PressEventArgs args)
        {
            // The sender is the colored icon being dragged. Its position is kept so that failed
            // drops can return it.
            IGraphic icon = (IGraphic)sender;
            if (icon == null)
            {
                return;
            }

            _coloredIconOrigLocation = icon.Location;
        }

        /// <summary>
        /// Determines which colored icon gets selected once the user lifts up the select point.
        /// Correct icon dropped on the box - the icon is disabled and the activity moves to the next state.
        /// Wrong icon dropped on the box - the icon is reset back to the original location, the correct icon flashes, and its name is spoken.
        /// </summary>
        private void CorrectBoxIsChosen(object sender, PressEventArgs args)
        {
            IGraphic iconSelected = (IGraphic)sender;
            if (iconSelected == null)
            {
                return;
            }

            // Only the pass where i equals _dataSetNum can act. The target icon over its box is
            // accepted. Any other icon over that box leaves only the target draggable, replays its
            // word and makes it flash. Any other drop returns the icon.
            for (int i = 0; i < _coloredIconHolderList.Count; i++)
            {
                if (iconSelected == _coloredIconHolderList[_dataSetNum])       // if the target icon is selected, check its box for collision
                {
                    if (i == _dataSetNum && iconSelected.IsCollidingWith(_rebusBoxes[_dataSetNum]))
                    {
                        iconSelected.Disable();
                        _coloredIconHolderList[_dataSetNum].StopFlashing();
                        StateManager.GoToState(CorrectRebusState);
                        return;
                    }
                }
                else if (i == _dataSetNum && iconSelected.IsCollidingWith(_rebusBoxes[_dataSetNum]))
                {
                    // The other icons stay disabled until Select_Rebus_State runs again after the
                    // next correct drop.
                    DisableNonTargetIcons();
                    AudioManager.Play(_iconWordAudioList[_dataSetNum], false);
                    _coloredIconHolderList[_dataSetNum].StartFlashing();
                    iconSelected.Location = _coloredIconOrigLocation;
                    return;
                }
            }
            iconSelected.Location = _coloredIconOrigLocation;
        }

        #endregion

        #region States' Helper Methods

        /// <summary>
        /// Initializes all graphics and text not initialized in Init().
        /// All graphics are initiailzed so they can dispose and add the next state's graphics. Ex. (Introduction State -> Crank State)
        /// </summary>
        private void InitializeGraphicsAndAudio()
        {

            // Loads narration, sound effects and every jack-phase graphic. Z-indices: background
            // and back of box 2; lid frames 2 to 8 and the spring 4; front of box, spring mask and
            // closed lid 5.
            _instruct1 = InitializeAudio("PYS_instruct_1_esp", AudioType.Narration, AudioRequirement.Optional, true);
            _instruct2 = InitializeAudio("PYS_instruct_2_esp", AudioType.Narration, AudioRequirement.Optional, true);
            _boxSound = InitializeAudio("boxtune", AudioType.Sfx, AudioRequirement.Optional, true);

            _backgroundJack = InitializeGraphic("background_jack");
            _backgroundJack.ZIndex = 2;

            _backOfJackBox = InitializeGraphic("backofbox");
            _backOfJackBox.ZIndex = 2;

            _lid2OfJackBox = InitializeGraphic("lid2");
            _lid3OfJackBox = InitializeGraphic("lid3");
            _lid4OfJackBox = InitializeGraphic("lid4");
            _lid5OfJackBox = InitializeGraphic("lid5");
            _lid6OfJackBox = InitializeGraphic("lid6");
            _lid7OfJackBox = InitializeGraphic("lid7");
            _lid8OfJackBox = InitializeGraphic("lid8");
            _lid2OfJackBox.ZIndex = 4;
            _lid3OfJackBox.ZIndex = 4;
            _lid4OfJackBox.ZIndex = 4;
            _lid5OfJackBox.ZIndex = 4;
            _lid6OfJackBox.ZIndex = 4;
            _lid7OfJackBox.ZIndex = 4;
            _lid8OfJackBox.ZIndex = 4;

            _springOfJackBox = InitializeGraphic("spring");
            _springOfJackBox.ZIndex = 4;

            // Plain icons load in word order, so _iconHolderList[i] matches _data.Words[i].
            _icon1Holder = InitializeGraphic(_data.Words[0].JackBoxIcon);
            _icon2Holder = InitializeGraphic(_data.Words[1].JackBoxIcon);
            _icon3Holder = InitializeGraphic(_data.Words[2].JackBoxIcon);
            _iconHolderList = new List<IGraphic> { _icon1Holder, _icon2Holder, _icon3Holder };

            _frontOfJackBox = InitializeGraphic("frontofbox");
            _frontOfJackBox.ZIndex = 5;

            _springMask = InitializeGraphic("springmask");
            _springMask.ZIndex = 5;

            _lidOfJackBox = InitializeGraphic("lid");
            _lidOfJackBox.ZIndex = 5;

            _handle1OfJackBox = InitializeGraphic("handle1");
            _handle1HiOfJackBox = InitializeGraphic("handle1_hilight");
            _handle2OfJackBox = InitializeGraphic("handle2");
            _handle3OfJackBox = InitializeGraphic("handle3");
            _handle4OfJackBox = InitializeGraphic("handle4");
            _handle5OfJackBox = InitializeGraphic("handle5");
            _handle6OfJackBox = InitializeGraphic("handle6");
            _handle7OfJackBox = InitializeGraphic("handle7");
        }

        /// <summary>
        /// Called by the blinking on handle frame 1. It shows either frame 1 or its highlight,
        /// never both.
        /// </summary>
        private void BlinkAction(bool b)
        {
            if (b)
            {
                _handle1OfJackBox.Opacity = 1;
                _handle1HiOfJackBox.Opacity = 0;
            }
            else
            {
                _handle1OfJackBox.Opacity = 0;
                _handle1HiOfJackBox.Opacity = 1;
            }
        }

        /// <summary>
        /// Returns the Wait Event that will fade out all the objects in the current state.
        /// </summary>
        /// <returns>WaitEvent[]</returns>
        private WaitEvent[] FadeOutOfJackState()
        {
            // Collects the FadeOut events of the jack-phase labels, lids, handles, box parts and
            // icons into one 19-slot array for a single WaitFor.
            WaitEvent[] o = new WaitEvent[19];

            for (int i = 0; i < _iconTextHolderList.Length; i++)
            {
                o[i] = _iconTextHolderList[i].FadeOut(FadeNum);
            }

            for (int i = 0; i < _lidList.Count; i++)
            {
                o[i + 3] = _lidList[i].FadeOut(FadeNum);
            }

            for (int i = 0; i < _handleList.Count; i++)
            {
                o[i + 6] = _handleList[i].FadeOut(FadeNum);
            }

            o[10] = _backgroundJack.FadeOut(FadeNum);
            o[11] = _backOfJackBox.FadeOut(FadeNum);
            o[12] = _springOfJackBox.FadeOut(FadeNum);
            o[13] = _frontOfJackBox.FadeOut(FadeNum);
            o[14] = _springMask.FadeOut(FadeNum);
            o[15] = _handle1HiOfJackBox.FadeOut(FadeNum);

            // The plain icons fade out here too. Draw_State then moves them and fades them in
            // again.
            for (int i = 0; i < _iconHolderList.Count; i++)
            {
                o[i + 16] = _iconHolderList[i].FadeOut(FadeNum);
            }

            return o;
        }

        /// <summary>
        /// Dispose any jack-in-the-box graphics that are not part of the ColorState (next state).
        /// </summary>
        private void DisposeJackStateGraphics()
        {
            // Disposes the jack-phase visuals and the crank hit area, so no more crank presses
            // arrive. The plain icons are kept for coloring.
            foreach (IText t in _iconTextHolderList)
            {
                t.Dispose();
            }

            foreach (IGraphic i in _lidList)
            {
                i.Dispose();
            }

            foreach (IGraphic i in _handleList)
            {
                i.Dispose();
            }

            _backgroundJack.Dispose();
            _backOfJackBox.Dispose();
            _springOfJackBox.Dispose();
            _frontOfJackBox.Dispose();
            _springMask.Dispose();
            _handle1HiOfJackBox.Dispose();
            _buttonToClick.Dispose();
        }

        /// <summary>
        /// Create a sequence of audio to be played in the Color Icon State.
        /// </summary>
        private void CreateColorAudioSequence()
        {
            // Built from the current word's crayon and color instruction, so it must run after
            // both are loaded on each turn.
            IAudio[] audioSequence = { _useColorAudio, _colorIconAudio };
            _colorSequence = new AudioSequence(audioSequence);
        }

        /// <summary>
        /// Returns the Wait Event that will fade in all icons in the Color Icon State.
        /// </summary>
        /// <returns>WaitEvent[]</returns>
        private WaitEvent[] FadeInColoringIcons()
        {
            // Sized for exactly three plain icons.
            WaitEvent[] o = new WaitEvent[3];

            for (int i = 0; i < _iconHolderList.Count; i++)
            {
                o[i] = _iconHolderList[i].FadeIn(FadeNum);
            }

            return o;
        }

        /// <summary>
        /// Returns the Wait Event that will fade out the crayons, the colored icons and the coloring background (when all icons are colored).
        /// </summary>
        /// <returns>WaitEvent[]</returns>
        private WaitEvent[] FadeOutColoringIcons()
        {
            // The slots are crayons 0 to 2, colored icons 3 to 5, and the coloring background 6.
            WaitEvent[] o = new WaitEvent[7];

            for (int i = 0; i < _crayonHolderList.Count; i++)
            {
                o[i] = _crayonHolderList[i].FadeOut(FadeNum);
            }

            for (int i = 0; i < _coloredIconHolderList.Count; i++)
            {
                o[i + 3] = _coloredIconHolderList[i].FadeOut(FadeNum);
            }

            o[6] = _backgroundDrawing.FadeOut(FadeNum);

            return o;
        }

        /// <summary>
        /// Dispose any coloring graphics not used by Rebus State.
        /// This is used once within Rebus State.
        /// </summary>
        private void DisposeColoringObjects()
        {
            // Disposes the crayons, the plain icons, the coloring background and the crayon
            // marker. The colored icons are kept as the rebus pieces.
            foreach (IGraphic i in _crayonHolderList)
            {
                i.Dispose();
            }

            foreach (IGraphic i in _iconHolderList)
            {
                i.Dispose();
            }

            _backgroundDrawing.Dispose();
            _crayonHighlight.Dispose();
        }

        /// <summary>
        /// Disable icons that the user does not need to select
        /// </summary>
        private void DisableNonTargetIcons()
        {
            // Disables every colored icon except the current word's, so only the target can be
            // dragged after a wrong drop.
            foreach (IGraphic i in _coloredIconHolderList)
            {
                if (i != _coloredIconHolderList[_dataSetNum])
                {
                    i.Disable();
                }
            }
        }

        /// <summary>
        /// Find each target word to create boxes.
        /// </summary>
        private void FindTargetWords()
        {
            // Word order is kept, so a token matching entry j is linked to box j.
            _targetWordList = new List<string>();
            foreach (PalabrasYSorpresasWordData word in _data.Words)
            {
                _targetWordList.Add(word.Word);
            }
        }

        /// <summary>
        /// Break the sentence apart on white space and remove the sentence markers from the words.
        /// The last sentence marker found is added to the end of the list.
        /// </summary>
        private void BreakSentenceApart()
        {
            _sentenceList = new List<string>();
            string sentenceMarker = "";

            // Splits on single whitespace characters. Runs of spaces produce empty parts, which
            // are skipped.
            foreach (string word in Regex.Split(_data.Sentence, @"[\s]"))
            {
                if (word.Trim() != "")
                {
                    _sentenceList.Add(word);
                }
            }

            // For each string within the sentence, remove the period, question mark, exclamation point.
            for (int i = 0; i < _sentenceList.Count; i++)
            {
                // Only '.', '!' and '?' are removed, so a token with any other punctuation or
                // different letter case will not match a target word. When several markers are
                // found, the last one removed wins.
                const string sentenceMarkers = ".!?";
                foreach (char s in sentenceMarkers)
                {
                    if (_sentenceList[i].Contains(s.ToString()))
                    {
                        _sentenceList[i] = _sentenceList[i].Replace(s.ToString(), "");
                        sentenceMarker = s.ToString();
                    }
                }
            }
            // For "Veo un perro." this yields Veo, un, perro, and then "." as its own token, which
            // CreateSentence turns into a text item. If no marker is found, an empty string is
            // appended instead.
            _sentenceList.Add(sentenceMarker);
        }

        /// <summary>
        /// Create a box for every target word and a text for every other word in the sentence,
        /// moving to a second line when a word does not fit.
        /// </summary>
        private void CreateSentence()
        {
            _cuePointList = new List<string>();
            _sentenceWordList = new List<IText>();
            for (int i = 0; i < _sentenceList.Count; i++)
            {
                bool notWord = true;
                // Every target equal to the token places its box. A word that appears twice in the
                // sentence repositions the same box, and the second occurrence wins.
                for (int j = 0; j < _targetWordList.Count; j++)
                {
                    if (_sentenceList[i] == _targetWordList[j])
                    {
                        CreateBox(j);
                        notWord = false;
                    }
                }

                if (notWord)
                {
                    IText word = InitializeText(_sentenceList[i]);
                    word.FontSize = 30;
                    word.SetColor(Colors.Black);
                    // Wraps to the second line when the word would pass x 730. A further overflow
                    // stays on that line. For example, from x 60, a 100-wide word is placed at 60
                    // and moves the cursor to 185.
                    if (_startX + word.Width > 730)
                    {
                        _startY = 280;
                        _startX = 60;
                    }
                    word.Location = new Point(_startX, _startY);
                    // Starts transparent until FadeInRebusState. Its "word" cue keeps
                    // _cuePointList in step with the sentence.
                    word.Opacity = 0;
                    _startX += word.Width + 25;
                    _cuePointList.Add("word");
                    _sentenceWordList.Add(word);
                }
            }
        }

        /// <summary>
        /// Position the box for a target word.
        /// </summary>
        private void CreateBox(int i)
        {
            // If the box does not fit on the first line, move it to the second line.
            if (_startX + _rebusBoxes[i].Width > 730)
            {
                // Uses the same 730 wrap rule as the text items, so boxes and words share one
                // flowing line layout.
                _startY = 280;
                _startX = 60;
            }
            _rebusBoxes[i].Location = new Point(_startX, _startY);
            // The registration point is at the box's left middle, so the box is vertically
            // centered on the line's y while its left edge sits at the cursor.
            _rebusBoxes[i].RegPoint = new Point(0, _rebusBoxes[i].Height / 2);

            _startX += _rebusBoxes[i].Width + 25;
            // Stays disabled and transparent until the rebus fade-in and Select_Rebus_State enable
            // it for its turn.
            _rebusBoxes[i].Disable();
            _rebusBoxes[i].Opacity = 0;
            _cuePointList.Add("graphic");
        }

        /// <summary>
        /// Highlight each icon with its name and pronoun.
        /// </summary>
        private void HighlightRebusIcons()
        {
            // Picks icons by the screen column that matches _highlightColoredIcon. With the
            // positions 200, 400 and 625, each column holds exactly one icon, so one word audio is
            // waited on per call.
            for (int i = 0; i < _coloredIconHolderList.Count; i++)
            {
                if (_highlightColoredIcon == 0)
                {
                    if (_coloredIconHolderList[i].Location.X < 250)
                    {
                        _coloredIconHolderList[i].Highlight();
                        StateManager.WaitFor(AudioManager.Play(_iconWordAudioList[i], false));
                    }
                }
                else if (_highlightColoredIcon == 1)
                {
                    if (_coloredIconHolderList[i].Location.X > 250 && _coloredIconHolderList[i].Location.X < 600)
                    {
                        _coloredIconHolderList[i].Highlight();
                        StateManager.WaitFor(AudioManager.Play(_iconWordAudioList[i], false));
                    }
                }
                else
                {
                    if (_coloredIconHolderList[i].Location.X > 600)
                    {
                        _coloredIconHolderList[i].Highlight();
                        StateManager.WaitFor(AudioManager.Play(_iconWordAudioList[i], false));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the Wait Events that fade in the icons, words and boxes of the Rebus State.
        /// </summary>
        private WaitEvent[] FadeInRebusState()
        {
            // Sized from the three lists, so it must be called after CreateSentence has filled
            // _sentenceWordList.
            int numOfEvents = _coloredIconHolderList.Count + _sentenceWordList.Count + _rebusBoxes.Count;
            WaitEvent[] a = new WaitEvent[numOfEvents];

            for (int i = 0; i < _coloredIconHolderList.Count; i++)
            {
                a[i] = _coloredIconHolderList[i].FadeIn(FadeNum);
            }

            for (int i = 0; i < _sentenceWordList.Count; i++)
            {
                // The array holds the icons first, then the sentence words, then the boxes.
                a[i + _coloredIconHolderList.Count] = _sentenceWordList[i].FadeIn(FadeNum);
            }

            for (int i = 0; i < _rebusBoxes.Count; i++)
            {
                a[i + _coloredIconHolderList.Count + _sentenceWordList.Count] = _rebusBoxes[i].FadeIn(FadeNum);
            }

            return a;
        }

        #endregion
    }
}
