/*
 * Runs a comic-building exercise as a chain of numbered states. The learner picks a left and a
 * right character by tapping to cycle through three candidates each, and drags props out of a
 * sliding tray. The learner then drags one of three shuffled phrase bubbles onto the right speech
 * bubble. Each state method switches on StateManager.Interaction, and press handlers and audio
 * start/stop callbacks move between states with GoToState while toggling highlights and flashing.
 * Fields such as _leftCharShowing, _rightCharShowing, _propMoved, _selectedText and
 * _firstIncorrect carry progress between states and handlers. InitializeMedia must run before the
 * others, because every later state uses the sprites, texts and lists it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Parsing;
using Imagine.Interface.Enum;
using Imagine.Interface.Attributes;
using Imagine.Interface.Media;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Simulation;
using Imagine.Interface.Stateful;
using Imagine.Activities.Extensions;

namespace Imagine.Activities.CreateAComic
{
  /// <summary>
  /// Each state is a method tagged with a State id from the constants below. Within a state, each
  /// switch case handles one value of StateManager.Interaction, and values past the last case call
  /// RepeatInteraction.
  /// </summary>
  [ActivityVisibility(ReleaseLevel.Dev, ReleaseVisibility.Hidden)]
  [ProductFeature(Product.Imagine)]
  public class CreateAComic : Activity
  {
    /// <summary>
    /// Sprites created in InitializeMediaState. Several of the "Hi" graphics become the
    /// HighlightSprite of their base sprite. _propTrayPanelArrow is shown while the prop tray is
    /// retracted and _propTrayPanelArrowDown while it is expanded.
    /// </summary>
    private IGraphic _titlePage, _background, _border, _leftBubble, _rightBubble, _rightBubbleBlank, _rightBubbleBlankHi, _leftBubbleHi, _rightBubbleHi, _dialogTray, _dialogTrayPanel,
      _doneButton, _doneButtonHi, _propTray, _propTrayPanel, _propTrayPanelArrow, _propTrayPanelArrowDown;
    /// <summary>
    /// Bubble indexes are fixed: texts for indexes 0 and 1 are the distractors and index 2 holds
    /// the correct phrase. Their screen slots come from the shuffled _SmallBubblePoints, so an
    /// index says nothing about where a bubble is drawn.
    /// </summary>
    protected IGraphic FirstDistractor { get { return _SmallBubbles[0]; } }
    protected IGraphic SecondDistractor { get { return _SmallBubbles[1]; } }
    protected IGraphic CorrectBubbleChoice { get { return _SmallBubbles[2]; } }
    /// <summary>
    /// _characterOutline[0] and [1] are the left and right placeholders shown before a character is
    /// picked. _Left and _Right each hold three candidates, built in IntroductionState.
    /// </summary>
    private IGraphic[] _characterOutline, _Left, _Right;
    protected IGraphic DoneButton { get { return _doneButton; } }
    protected IGraphic Props { get { return _propTrayPanelArrow; } }
    protected IGraphic Prop1 { get { return _Props[0]; } }
    protected IGraphic Prop2 { get { return _Props[1]; } }
    protected IGraphic Prop3 { get { return _Props[2]; } }
    /// <summary>
    /// Returns the candidate now on screen, or the outline placeholder while the index is still -1,
    /// meaning no tap has happened on that side yet.
    /// </summary>
    protected IGraphic LeftCharAccessor { get { return _leftCharShowing != -1 ? _Left[_leftCharShowing] : _characterOutline[0]; } }
    protected IGraphic RightCharAccessor { get { return _rightCharShowing != -1 ? _Right[_rightCharShowing] : _characterOutline[1]; } }
    protected int PossibleLeftCharacterCount { get { return _Left.Count(); } }
    protected int PossibleRightCharacterCount { get { return _Right.Count(); } }
    protected Point AnswerPoint { get { return _rightBubble.GetMidPoint(); } }
    /// <summary>
    /// Sprites are parked here, outside the 600-high area used for character placement, to hide
    /// them without changing Visible.
    /// </summary>
    private readonly Point _offScreen = new Point(2000, 2000);
    /// <summary>
    /// State ids, matched by the State attributes on the methods below and passed to
    /// StateManager.GoToState.
    /// </summary>
    protected const int InitializeMedia = 1;
    protected const int Introduction = 2, ChooseCharacters = 3, ChooseAnotherCharacter = 4, PropsAndCharacters = 5, ChoosePhrase = 6, CorrectAnswer = 7, IncorrectAnswer = 8;

    public CreateAComic(ActivityDependencies dependencies)
      : base(dependencies)
    {
    }

    /// <summary>
    /// Both character indexes start at -1, the "none shown yet" value tested by the accessors, the
    /// character handlers and TimedOut.
    /// </summary>
    protected override void Init()
    {
      base.Init();
      // The whole texts, points and prop list for this run come from the data set selected by
      // DataSet.
      _dataSet = CreateAComicStaticData.GetDataSet(DataSet);
      _leftCharShowing = -1;
      _rightCharShowing = -1;
      _firstTime = true;
    }

    #region AudioFiles

    private IAudio _CT_4_lily, _CT_12_lily, _CT_13_lily, _CT_14_lily, _CT_16_lily, _CT_17_lily, _CT_19_lily, _CT_20_lily,
    _CT_22_lily, _CT_23_lily, _CT_26_lily, _CT_27_lily, _CT_28_lily, _CT_29_lily, _CT_52_lily, _CT_53_lily, _CT_54_lily, _CT_55_lily,
    _LeftBubbleAudio, _IntroBGM, _correctPhrase, _distractorPhrase1, _distractorPhrase2;

    #endregion

    #region Variables

    /// <summary>
    /// _selectedText is the index into _SmallBubbles of the bubble last pressed or released; 2
    /// means the correct phrase.
    /// </summary>
    private int _selectedText, _leftCharShowing, _rightCharShowing;

    private bool[] _propMoved;
    /// <summary>
    /// _charactersChosen and _chooseAnotherCharacter start true and are cleared on first use, so
    /// their transitions fire once. _firstIncorrect stays true until IncorrectAnswer runs, which
    /// selects the audio in CorrectAnswer. _answered gates highlighting of the filled right bubble
    /// when the correct phrase plays.
    /// </summary>
    private bool _firstTime, _charactersChosen = true, _chooseAnotherCharacter = true, _firstIncorrect = true, _answered;
  
    private IText _leftTextBox, _rightTextBox, _distractor1, _distractor2, _correctText;
    private List<IGraphic> _SmallBubbles, _Props;
    private List<IText> _SmallRightTextBoxChoices, _RightTextBoxChoices;
    /// <summary>
    /// Location of the left bubble text, read from the data set.
    /// </summary>
    private Point _leftPoint;

    private CreateAComicData _dataSet;
    #endregion

    #region PointCollections

    /// <summary>
    /// Slot positions for the three small bubbles in the dialog tray. They are shuffled once in
    /// InitializeMedia step 1. ChoosePhraseState later finds which bubble is in each slot by
    /// testing Y against 40-50, 170-180 and 300-310, ranges that hold 46, 176 and 306.
    /// </summary>
    private readonly List<Point> _SmallBubblePoints = new List<Point>()
    {new Point(38, 46), new Point(38, 176), new Point(38, 306)};

    /// <summary>
    /// Tray positions for the props, indexed the same as _Props.
    /// </summary>
    private readonly List<Point> _PropLocs = new List<Point>()
    {new Point(255, 470), new Point(365, 470), new Point(475, 470)};
    #endregion

    #region States

    #region InitializeMedia
    [State(InitializeMedia)]
    public void InitializeMediaState()
    {
      switch (StateManager.Interaction)
      {
        // Step 0 creates all media. Step 1 positions it. Step 2 moves on to Introduction.
        case 0:

          #region InitializeInfo

          // FirstText fills the left bubble. SecondText is the correct phrase, and DistractorText
          // supplies the two wrong phrases.
          string state1string1 = _dataSet.FirstText;
          _leftPoint = _dataSet.LeftTextPoint;
          string state1string2 = _dataSet.SecondText;
          List<string> distractor = _dataSet.DistractorText;
          List<string> propgraphics = _dataSet.PropsList;
          #endregion
          // These lists must exist before the graphics loops below add to them.
          _SmallBubbles = new List<IGraphic>();
          _Props = new List<IGraphic>();

          #region Audio

          // Each clip is stored in a field. AudioManager_AudioStarted and
          // AudioManager_AudioStopped match on the same name strings, so a renamed clip must be
          // renamed there too.
          _CT_12_lily = InitializeAudio("CT_12_lily", AudioType.Effect, AudioRequirement.Mandatory, true);
          _CT_13_lily = InitializeAudio("CT_13_lily", AudioType.Effect, AudioRequirement.Mandatory, true);
          _CT_14_lily = InitializeAudio("CT_14_lily", AudioType.Effect, AudioRequirement.Mandatory, true);
          _CT_16_lily = InitializeAudio("CT_16_lily", AudioType.Effect, AudioRequirement.Mandatory, true);
          _CT_17_lily = InitializeAudio("CT_17_lily", AudioType.Effect, AudioRequirement.Mandatory, true);
          _CT_19_lily = InitializeAudio("CT_19_lily", AudioType.Effect, AudioRequirement.Mandatory, true);
          _CT_20_lily = InitializeAudio("CT_20_lily", AudioType.Effect, AudioRequirement.Mandatory, true);
          _CT_22_lily = InitializeAudio("CT_22_lily", AudioType.Effect, AudioRequirement.Mandatory, true);
          _CT_23_lily = InitializeAudio("CT_23_lily", AudioType.Effect, AudioRequirement.Mandatory, true);
          _CT_26_lily = InitializeAudio("CT_26_lily", AudioType.Effect, AudioRequirement.Mandatory, true);
          _CT_27_lily = InitializeAudio("CT_27_lily", AudioType.Effect, AudioRequirement.Mandatory, true);
          _CT_28_lily = InitializeAudio("CT_28_lily", AudioType.Effect, AudioRequirement.Mandatory, true);
          _CT_29_lily = InitializeAudio("CT_29_lily", AudioType.Effect, AudioRequirement.Mandatory, true);
          _CT_12_lily = InitializeAudio("CT_12_lily", AudioType.Effect, AudioRequirement.Mandatory, true);
          _CT_52_lily = InitializeAudio("CT_52_lily", AudioType.Effect, AudioRequirement.Mandatory, true);
          _CT_53_lily = InitializeAudio("CT_53_lily", AudioType.Effect, AudioRequirement.Mandatory, true);
          _CT_54_lily = InitializeAudio("CT_54_lily", AudioType.Effect, AudioRequirement.Mandatory, true);
          _CT_55_lily = InitializeAudio("CT_55_lily", AudioType.Effect, AudioRequirement.Mandatory, true);
          _CT_4_lily = InitializeAudio("CT_4_lily", AudioType.Effect, AudioRequirement.Mandatory, true);
          _IntroBGM = InitializeAudio("CT_intermission_music", Imagine.Interface.Enum.AudioType.Background, AudioRequirement.Mandatory, true);
          _LeftBubbleAudio = InitializeAudio("Left_Bubble_Audio", Imagine.Interface.Enum.AudioType.TonalClip, Imagine.Interface.Enum.AudioRequirement.Mandatory, true);
          _correctPhrase = InitializeAudio("Correct_Phrase", Imagine.Interface.Enum.AudioType.TonalClip, Imagine.Interface.Enum.AudioRequirement.Mandatory, true);
          _distractorPhrase1 = InitializeAudio("Distracter_Phrase_1", Imagine.Interface.Enum.AudioType.TonalClip, Imagine.Interface.Enum.AudioRequirement.Mandatory, true);
          _distractorPhrase2 = InitializeAudio("Distracter_Phrase_2", Imagine.Interface.Enum.AudioType.TonalClip, Imagine.Interface.Enum.AudioRequirement.Mandatory, true);

          #endregion

          #region Graphics

          _titlePage = InitializeGraphic("title_page", null);

          _background = InitializeGraphic("Background_Scene", null);

          _border = InitializeGraphic("background_frame", null);

          _dialogTray = InitializeGraphic("dialog_tray", null);

          _dialogTrayPanel = InitializeGraphic("dialog_tray_panel", _dialogTray);
          _leftBubble = InitializeGraphic("dialog_bubbleL");

          _leftBubbleHi = InitializeGraphic("dialog_bubble_hiL");

          _rightBubble = InitializeGraphic("question_bubbleR");

          _rightBubbleHi = InitializeGraphic("question_bubblehiR");

          _rightBubbleBlank = InitializeGraphic("dialog_bubbleR");

          _rightBubbleBlankHi = InitializeGraphic("dialog_bubble_hiR");

          _rightTextBox = InitializeText("", _rightBubbleBlankHi);

          _doneButton = InitializeGraphic("comic_done_button", null);

          _doneButtonHi = InitializeGraphic("comic_done_button_hi", _doneButton);

          _propTray = InitializeGraphic("prop_tray");
          // The tray gets its own highlight sprite, and the up arrow is created on that highlight
          // sprite rather than on the tray itself.
          _propTray.HighlightSprite = InitializeGraphic("prop_tray_hi", _propTray);

          _propTrayPanel = InitializeGraphic("prop_tray_panel", _propTray);

          _propTrayPanelArrow = InitializeGraphic("tray_arrow", _propTray.HighlightSprite);

          _propTrayPanelArrowDown = InitializeGraphic("tray_arrow");

          // The two placeholders use the same artwork, and each gets a separate highlight sprite
          // so they can highlight independently.
          _characterOutline = new IGraphic[2];
          _characterOutline[0] = InitializeGraphic("character_outline", null);
          _characterOutline[1] = InitializeGraphic("character_outline", null);
          _characterOutline[0].HighlightSprite = InitializeGraphic("character_outline_hi");
          _characterOutline[1].HighlightSprite = InitializeGraphic("character_outline_hi");
          // One graphic per prop name. Later code indexes _Props[0..2] directly and pairs
          // _Props[i] with the three-element _propMoved up to _Props.Count, so the list is
          // expected to hold exactly three names.
          foreach (string str in propgraphics)
          {
            IGraphic temp = InitializeGraphic(str);
            _Props.Add(temp);
          }
          _propMoved = new bool[3];

          // Builds the three small phrase bubbles on the dialog tray, each with its own highlight
          // sprite, and marks every prop as not yet moved.
          for (int i = 0; i < 3; i++)
          {
            IGraphic i01 = InitializeGraphic("dialog_bubbleR", _dialogTray);
            IGraphic i02 = InitializeGraphic("dialog_bubble_hiR", _dialogTray);
            _SmallBubbles.Add(i01);
            i01.HighlightSprite = i02;
            _propMoved[i] = false;
          }

          #endregion

          #region Text

          // Holds the data set's first text; it is shown in IntroductionState at _leftPoint.
          _leftTextBox = InitializeText(state1string1, 22);

          _RightTextBoxChoices = new List<IText>();
          _SmallRightTextBoxChoices = new List<IText>();

          // Both lists start with one entry holding the correct phrase.
          _RightTextBoxChoices.Add(InitializeText(state1string2, 22));
          _SmallRightTextBoxChoices.Add(InitializeText(state1string2, 22, _dialogTray));
          // The phrase texts are created on each bubble's highlight sprite. DistractorText
          // therefore needs at least two entries, and _correctText always goes with bubble index
          // 2.
          _distractor1 = InitializeText(distractor[0], 22, _SmallBubbles[0].HighlightSprite);
          _distractor2 = InitializeText(distractor[1], 22, _SmallBubbles[1].HighlightSprite);
          _correctText = InitializeText(state1string2, 22, _SmallBubbles[2].HighlightSprite);

          #endregion

          break;
        // Step 1 lays out what step 0 created; the dialog tray starts far below the visible area
        // until ExpandDialogTray slides it in.
        case 1:
          _dialogTray.Location = new Point(420, 1000);
          // Shuffling here decides which slot each bubble index occupies, including where the
          // correct phrase appears.
          _SmallBubblePoints.Shuffle(RandomFactory);
          _distractor1.Visible = true;
          _distractor1.Location = new Point(20, 35);
          // All three texts use bubble 0's z-index plus 5 as the reference for layering above the
          // bubbles.
          _distractor1.ZIndex = _SmallBubbles[0].ZIndex + 5;
          _distractor2.Visible = true;
          _distractor2.Location = new Point(20, 35);
          _distractor2.ZIndex = _SmallBubbles[0].ZIndex + 5;
          _correctText.Visible = true;
          _correctText.Location = new Point(20, 35);
          _correctText.ZIndex = _SmallBubbles[0].ZIndex + 5;
          for (int i = 0; i < 3; i++)
          {
            // Bubbles are 123 high and slots are 130 apart (46, 176, 306), which leaves a 7-pixel
            // gap between stacked bubbles.
            _SmallBubbles[i].Height = 123;
            _SmallBubbles[i].HighlightSprite.Height = 123;
            _SmallBubbles[i].Location = _SmallBubblePoints[i];
          }
          _dialogTrayPanel.Location = new Point(16, 45);
          _titlePage.Location = new Point(0, 0);
          _leftBubble.HighlightSprite = _leftBubbleHi;
          _rightBubble.HighlightSprite = _rightBubbleHi;

          break;
        case 2:
          StateManager.GoToState(Introduction);
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }
    #endregion

    #region Introduction
    [State(Introduction)]
    public void IntroductionState()
    {
      // The candidate lists depend on RandomFactory, so the characters offered can differ between
      // runs.
      Characters characters;
      switch (StateManager.Interaction)
      {
        // The arrays must exist before SetLeft and SetRight fill them by index.
        case 0:
          characters = new Characters(RandomFactory);
          _Left = new IGraphic[3];
          _Right = new IGraphic[3];
          SetLeft(characters);

          SetRight(characters);

          break;
        case 1:
          for (int i = 0; i < 3; i++)
          {
            // Right-side candidates are mirrored horizontally, and all candidates sit 5 below the
            // first prop so dragged props draw over them.
            _Right[i].FlipHorizontally();

            _Left[i].ZIndex = _Props[0].ZIndex - 5;
            _Right[i].ZIndex = _Props[0].ZIndex - 5;
          }
          // Steps wait on the intro music and on each later clip before advancing.
          StateManager.WaitFor(AudioManager.Play(_IntroBGM));
          break;
        case 2:
          // Data sets 33 and 36 place the background at the origin; every other set insets it by
          // 15 pixels, under the border drawn at the origin with z-index 5.
          _background.Location = DataSet == 33 || DataSet == 36 ? new Point(0, 0) : new Point(15, 15);
          _border.Location = Point.Origin;
          _border.ZIndex = 5;

          _leftBubble.Location = new Point(23, 22);
          _leftBubbleHi.Location = new Point(23, 22);
          _leftBubble.ZIndex = 220;
          _leftTextBox.ZIndex = _leftBubble.ZIndex + 5;
          _leftTextBox.Visible = true;
          _leftTextBox.Location = _leftPoint;

          _rightBubble.Location = new Point(423, 22);
          _rightBubble.ZIndex = 220;

          _characterOutline[0].Location = new Point(74, 200);
          _characterOutline[1].Location = new Point(464, 200);
          break;
        case 3:
          StateManager.WaitFor(AudioManager.PlayInstruction(_CT_13_lily));
          break;
        case 4:
          // The extra clip plays only for data set 3, and only when IsFirstTimeEver is true.
          if (DataSet == 3 && IsFirstTimeEver)
          {
            StateManager.WaitFor(AudioManager.Play(_CT_14_lily));
          }
          break;

        case 5:
          // The title page is disposed before leaving, so no later state can show it again.
          _titlePage.Dispose();
          StateManager.GoToState(ChooseCharacters);
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }
    #endregion

    #region ChooseCharacters
    [State(ChooseCharacters)]
    public void ChooseCharactersState()
    {
      switch (StateManager.Interaction)
      {
        // Step 0 sizes props and wires their first press handlers. Step 1 plays the instructions,
        // step 2 wires the characters and tray, and step 3 opens input.
        case 0:
          foreach (IGraphic graphic in _Props)
          {
            // Caps each dimension at 100 before passing it to Resize; a 150x80 prop is passed as
            // 100 and 80. ResizeProp1-3 restore the natural size on press.
            graphic.Resize(graphic.Width < 100 ? graphic.Width : 100, graphic.Height < 100 ? graphic.Height : 100, true, true);
            graphic.Dragging.IsEnabled = true;
          }
          // On the first press of a prop, this handler marks it moved, lifts it above the other
          // props and the down arrow, and retracts or removes the tray. The ResizeProp handlers
          // added in step 2 also run on the same press.
          _Props[0].PressBegan += (s, e) =>
            {
              _propMoved[0] = true;
              SetZIndices(0);
              _Props[0].ZIndex = MaxValue(_Props[0].ZIndex, _propTrayPanelArrowDown.ZIndex + 1);
              HidePropTray();
            };
          _Props[1].PressBegan += (s, e) =>
          {
            _propMoved[1] = true;
            SetZIndices(1);
            _Props[1].ZIndex = MaxValue(_Props[1].ZIndex, _propTrayPanelArrowDown.ZIndex + 1);
            HidePropTray();
          };
          _Props[2].PressBegan += (s, e) =>
          {
            _propMoved[2] = true;
            SetZIndices(2);
            _Props[2].ZIndex = MaxValue(_Props[2].ZIndex, _propTrayPanelArrowDown.ZIndex + 1);
            HidePropTray();
          };
          // The tray starts hidden at its retracted position, y 539, the same point
          // RetractPropTray uses. The CT_20_lily or CT_53_lily start callback makes it visible.
          _propTray.Visible = false;
          _propTray.Location = new Point(20, 539);
          _propTrayPanelArrow.Location = new Point(400, 53);
          _propTrayPanelArrow.Rotate(180, true, Axis.Y);
          _propTrayPanelArrow.ZIndex = 1;
          _propTrayPanel.Location = new Point(19, 42);
          _propTray.ZIndex = 4;
          _doneButton.Location = new Point(735, 476);
          _doneButton.ZIndex = 220;
          _doneButton.Visible = false;
          DisableUserInput(true);
          // The background is kept 10 below the first prop, and the candidates are 5 below it, so
          // props draw over characters and characters over the background.
          _background.ZIndex = _Props[0].ZIndex - 10;
          break;

        case 1:
          _propTray.Enable();
          _propTrayPanelArrowDown.Enable();
          _propTrayPanelArrow.Enable();
          for (int i = 0; i < 3; i++)
            _Props[i].Enable();
          // Data set 3 plays two clips: the CT_19_lily start flashes the outlines and the
          // CT_20_lily start reveals the tray. Other sets use CT_53_lily, whose start callback
          // does both.
          if (DataSet == 3)
          {
            StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_CT_19_lily, _CT_20_lily)));
          }
          else
          {
            StateManager.WaitFor(AudioManager.PlayInstruction(_CT_53_lily));
          }
          break;
        case 2:
          // The placeholder outlines and the candidates call the same handlers, so tapping either
          // one advances that side's candidate.
          _characterOutline[0].Pressed += LeftCharacter;
          _characterOutline[1].Pressed += RightCharacter;
          _characterOutline[0].Enable();
          _characterOutline[1].Enable();
          for (int i = 0; i < 3; i++)
          {
            _Left[i].Pressed += LeftCharacter;
            _Right[i].Pressed += RightCharacter;
            _Left[i].Enable();
            _Right[i].Enable();
          }
          
          // Tapping the tray or the up arrow expands it; the down arrow retracts it.
          _propTray.Pressed += ExpandPropTray;
          _propTrayPanelArrow.Pressed += ExpandPropTray;
          _propTrayPanelArrowDown.Pressed += RetractPropTray;
          _Props[0].PressBegan += ResizeProp1;
          _Props[1].PressBegan += ResizeProp2;
          _Props[2].PressBegan += ResizeProp3;
          break;
        case 3:
          EnableUserInput(15000);
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }
    #endregion

    #region ChooseAnotherCharacter
    /// <summary>
    /// Entered only from the first character tap when IsFirstTimeEver is true. It plays one clip
    /// and does not return to ChooseCharacters, but the character handlers stay wired, so the next
    /// tap on the other side still leads to PropsAndCharacters.
    /// </summary>
    [State(ChooseAnotherCharacter)]
    public void ChooseAnotherCharacterState()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          StateManager.WaitFor(AudioManager.Play(_CT_52_lily));
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }
    #endregion

    #region PropsAndCharacters
    [State(PropsAndCharacters)]
    public void PropsAndCharactersState()
    {
      switch (StateManager.Interaction)
      {
        // Shows and wires the done button once both characters have been picked; the press leads
        // to ChoosePhrase.
        case 0:
          _doneButton.Visible = true;
          _doneButton.Location = new Point(680, 470);
          _doneButton.HighlightSprite = _doneButtonHi;
          _doneButton.Pressed += ChooseAPhrase;
          _doneButton.Enable();
          break;
        case 1:
          StateManager.WaitFor(AudioManager.PlayInstruction(_CT_4_lily));
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }
    /// <summary>
    /// Hides props that were never pressed. The handler is then removed, so a second press of the
    /// done button cannot re-enter ChoosePhrase.
    /// </summary>
    private void ChooseAPhrase(object sender, PressEventArgs e)
    {
      for (int i = 0; i < 3; i++)
      {
        if (!_propMoved[i])
        {
          _Props[i].Visible = false;
        }
      }
      _doneButton.Pressed -= ChooseAPhrase;
      StateManager.GoToState(ChoosePhrase);
    }
    #endregion

    #region  ChoosePhrase
    [State(ChoosePhrase)]
    public void ChoosePhraseState()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          // Freezes the scene by unwiring and disabling the candidates and props. Setting every
          // _propMoved to true makes HidePropTray remove the tray for good, and stops the expand
          // and retract methods from moving props.
          DisableUserInput(true);
          AudioManager.InterruptAllAudio();
          _doneButton.Visible = false;
          for (int i = 0; i < 3; i++)
          {
            _Left[i].Pressed -= LeftCharacter;
            _Right[i].Pressed -= RightCharacter;
            _Left[i].Disable();
            _Right[i].Disable();
            _Props[i].Disable();
            _propMoved[i] = true;
          }
          HidePropTray();
          break;
        case 1:
          // The CT_16_lily start and stop callbacks highlight the right bubble for the length of
          // that clip.
          StateManager.WaitFor(AudioManager.Play(new AudioSequence(_LeftBubbleAudio, _CT_16_lily)));
          break;
        case 2:
          StateManager.WaitFor(AudioManager.PlayInstruction(_CT_17_lily));
          break;
        case 3:
          // Slides the dialog tray in over 1000 and waits the same amount before the phrases are
          // read.
          ExpandDialogTray();
          StateManager.WaitFor(Delay(1000));
          break;
        // Steps 4, 5 and 6 read the phrases in top-to-bottom slot order by finding the bubble
        // whose shuffled slot Y falls in each range. The inner switch then maps that bubble's
        // index to its audio. Example: if the slots for indexes 0, 1 and 2 are Y 176, 306 and 46,
        // step 4 matches index 2 and plays the correct phrase first.
        case 4:
          for (int i = 0; i < 3; i++)
          {
            Point point = _SmallBubblePoints[i];
            if (point.IsYBetween(40, 50))
            {
              switch (i)
              {
                case 0:
                  _SmallBubbles[0].Highlight();
                  StateManager.WaitFor(AudioManager.Play(_distractorPhrase1));
                  break;
                case 1:
                  _SmallBubbles[1].Highlight();
                  StateManager.WaitFor(AudioManager.Play(_distractorPhrase2));
                  break;
                case 2:
                  _SmallBubbles[2].Highlight();
                  StateManager.WaitFor(AudioManager.Play(_correctPhrase));
                  break;
                default:
                  break;
              }
            }
          }
          break;
        case 5:
          // Clears the previous step's highlight before highlighting the bubble in the middle
          // slot.
          for (int i = 0; i < 3; i++)
          {
            _SmallBubbles[i].Unhighlight();
          }
          for (int i = 0; i < 3; i++)
          {
            Point point = _SmallBubblePoints[i];
            if (point.IsYBetween(170, 180))
            {
              switch (i)
              {
                case 0:
                  _SmallBubbles[0].Highlight();
                  StateManager.WaitFor(AudioManager.Play(_distractorPhrase1));
                  break;
                case 1:
                  _SmallBubbles[1].Highlight();
                  StateManager.WaitFor(AudioManager.Play(_distractorPhrase2));
                  break;
                case 2:
                  _SmallBubbles[2].Highlight();
                  StateManager.WaitFor(AudioManager.Play(_correctPhrase));
                  break;
                default:
                  break;
              }
            }
          }
          break;
        case 6:
          // Same lookup for the bottom slot, Y 300 to 310.
          for (int i = 0; i < 3; i++)
          {
            _SmallBubbles[i].Unhighlight();
          }
          for (int i = 0; i < 3; i++)
          {
            Point point = _SmallBubblePoints[i];
            if (point.IsYBetween(300, 310))
            {
              switch (i)
              {
                case 0:
                  _SmallBubbles[0].Highlight();
                  StateManager.WaitFor(AudioManager.Play(_distractorPhrase1));
                  break;
                case 1:
                  _SmallBubbles[1].Highlight();
                  StateManager.WaitFor(AudioManager.Play(_distractorPhrase2));
                  break;
                case 2:
                  _SmallBubbles[2].Highlight();
                  StateManager.WaitFor(AudioManager.Play(_correctPhrase));
                  break;
                default:
                  break;
              }
            }
          }
          break;
        case 7:
          for (int i = 0; i < 3; i++)
          {
            _SmallBubbles[i].Unhighlight();
          }
          break;
        case 9:
          // Makes the bubbles draggable and lifts them to 1000, above the 220-225 used for the
          // speech bubbles. The press handlers in step 10 then lower the bubbles to 245-250.
          for (int i = 0; i < 3; i++)
          {
            _SmallBubbles[i].Dragging.IsEnabled = true;
            _SmallBubbles[i].ZIndex = 1000;
          }
          break;
        case 10:
          // On press, the bubble goes to 250 and the other two to 245 so it drags on top. Its
          // phrase plays, it becomes the only highlighted bubble, and _selectedText records its
          // index.
          _SmallBubbles[0].PressBegan += (sender, args) =>
          {
            _SmallBubbles[0].ZIndex = 250;
            _SmallBubbles[1].ZIndex = 245;
            _SmallBubbles[2].ZIndex = 245;
            AudioManager.Play(_distractorPhrase1);
            _SmallBubbles[0].Highlight();
            _SmallBubbles[1].Unhighlight();
            _SmallBubbles[2].Unhighlight();
            _selectedText = 0;


          };
          _SmallBubbles[1].PressBegan += (sender, args) =>
          {
            _SmallBubbles[0].ZIndex = 245;
            _SmallBubbles[1].ZIndex = 250;
            _SmallBubbles[2].ZIndex = 245;
            AudioManager.Play(_distractorPhrase2);
            _SmallBubbles[1].Highlight();
            _SmallBubbles[0].Unhighlight();
            _SmallBubbles[2].Unhighlight();
            _selectedText = 1;
          };
          _SmallBubbles[2].PressBegan += (sender, args) =>
          {
            _SmallBubbles[0].ZIndex = 245;
            _SmallBubbles[1].ZIndex = 245;
            _SmallBubbles[2].ZIndex = 250;
            AudioManager.Play(_correctPhrase);
            _SmallBubbles[2].Highlight();
            _SmallBubbles[0].Unhighlight();
            _SmallBubbles[1].Unhighlight();
            _selectedText = 2;
          };
          // On release, a bubble that overlaps the right speech bubble is parked off screen and
          // passed to Answer. Otherwise it snaps back to its shuffled slot. _selectedText is set
          // first because Answer branches on it.
          _SmallBubbles[0].PressEnded += (sender, args) =>
            {
              _SmallBubbles[0].Highlight();
              _SmallBubbles[1].Unhighlight();
              _SmallBubbles[2].Unhighlight();
              _selectedText = 0;
              if (_SmallBubbles[0].IsCollidingWith(_rightBubble))
              {
                _SmallBubbles[0].Location = _offScreen;
                Answer(0);
              }
              else
              {
                _SmallBubbles[0].Location = _SmallBubblePoints[0];
              }
            };
          _SmallBubbles[1].PressEnded += (sender, args) =>
            {
              _SmallBubbles[1].Highlight();
              _SmallBubbles[0].Unhighlight();
              _SmallBubbles[2].Unhighlight();
              _selectedText = 1;
              if (_SmallBubbles[1].IsCollidingWith(_rightBubble))
              {
                _SmallBubbles[1].Location = _offScreen;
                Answer(1);
              }
              else
              {
                _SmallBubbles[1].Location = _SmallBubblePoints[1];
              }
            };
          _SmallBubbles[2].PressEnded += (sender, args) =>
            {
              _SmallBubbles[2].Highlight();
              _SmallBubbles[0].Unhighlight();
              _SmallBubbles[1].Unhighlight();
              _selectedText = 2;
              if (_SmallBubbles[2].IsCollidingWith(_rightBubble))
              {
                _SmallBubbles[2].Location = _offScreen;
                Answer(2);
              }
              else
              {
                _SmallBubbles[2].Location = _SmallBubblePoints[2];
              }
            };
          break;
        case 11:
          for (int i = 0; i < 3; i++)
          {
            _SmallBubbles[i].Enable();
          }
          break;
        case 12:
          // The CT_54_lily start flashes the three bubbles and the CT_55_lily start flashes the
          // right bubble; their stop callbacks end the flashing.
          StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_CT_54_lily, _CT_55_lily)));
          break;
        case 13:
          // Highlights the drop target and opens input; the learner's drag now drives the next
          // transition.
          _rightBubble.Highlight();
          EnableUserInput(15000);
          break;
        case 8:
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }
    #endregion

    #region CorrectAnswer
    [State(CorrectAnswer)]
    public void CorrectAnswerState()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          // Setting _answered here means later plays of the correct phrase highlight the filled
          // right bubble. RetractDialogTray makes this step wait for the tray to slide out.
          DisableUserInput(true);
          AudioManager.InterruptAllAudio();
          RetractDialogTray();
          _doneButton.Visible = false;
          _answered = true;
          // Stops the flashing started by CT_23_lily in IncorrectAnswer.
          _SmallBubbles[2].StopFlashing();
          break;
        case 1:
          // While _firstIncorrect is still true no wrong phrase was dropped, so CT_27_lily plays
          // before CT_22_lily.
          StateManager.WaitFor(
              _firstIncorrect ? AudioManager.Play(new AudioSequence(_CT_27_lily, _CT_22_lily)) : AudioManager.Play(_CT_22_lily));
          break;
        case 2:
          // Replays the finished dialogue: the left bubble's audio, then the correct phrase.
          StateManager.WaitFor(AudioManager.Play(new AudioSequence(_LeftBubbleAudio, _correctPhrase)));
          break;
        case 3:
          _rightBubble.Unhighlight();
          break;
        case 4:
                    // Exactly one of these two branches runs, chosen by whether a wrong answer
                    // came first.
                    if (_firstIncorrect)
                    {
                        StateManager.WaitFor(AudioManager.Play(_CT_28_lily));
                    }
                    if (!_firstIncorrect)
                    {
                        StateManager.WaitFor(AudioManager.Play(_CT_29_lily));
                    }
          break;
        case 5:
          // After the replay, tapping either speech bubble plays its audio again.
          _leftBubble.Pressed += (sender, args) =>
          {
            AudioManager.Play(_LeftBubbleAudio);
          };
          _rightBubbleBlank.Pressed += (sender, args) =>
          {
            AudioManager.Play(_correctPhrase);
          };
          // NavBar's Replay button is passed false here; the CT_12_lily start callback flashes
          // that button.
          NavBar.EnableButton(NavBarButton.Replay, false);
          _leftBubble.Enable();
          _rightBubbleBlank.Enable();
          break;
        case 6:
          EnableUserInput(15000);
          StateManager.WaitFor(AudioManager.PlayInstruction(_CT_12_lily));
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }
    #endregion

    #region IncorrectAnswer
    [State(IncorrectAnswer)]
    public void FirstIncorrectState()
    {
      switch (StateManager.Interaction)
      {
        case 0:
          // Clearing _firstIncorrect changes the clips CorrectAnswer plays later.
          DisableUserInput(true);
          AudioManager.InterruptAllAudio();
          _firstIncorrect = false;
          _doneButton.Visible = false;
          break;
        case 1:
          StateManager.WaitFor(AudioManager.Play(_CT_26_lily));
          break;
        case 2:
          // Empties the right bubble and sends the two distractor bubbles back to their slots,
          // disabled and unhighlighted. Dragging is then turned off for all three, and the
          // distractor texts are grayed.
          _rightTextBox.SetText("");
          for (int i = 0; i < 2; i++)
          {
            _SmallBubbles[i].Location = _SmallBubblePoints[i];
            _SmallBubbles[i].Disable();
            _SmallBubbles[i].Unhighlight();

          }
          for (int i = 0; i < 3; i++)
          {
            _SmallBubbles[i].Dragging.IsEnabled = false;
            _SmallBubbles[i].Pressed -= AnswerText;
          }
          _distractor1.Gray();
          _distractor2.Gray();

          StateManager.WaitFor(AudioManager.PlayInstruction(_CT_23_lily));
          // Only bubble 2, which always holds the correct phrase, stays active; it now responds to
          // a plain press instead of a drag. The press fills the right bubble and goes to
          // CorrectAnswer, and the CT_23_lily start flashes this bubble.
          _SmallBubbles[2].Pressed += (sender, args) =>
          {
            _rightTextBox.SetText(_correctText.GetText());
            // Centres the text on x 166: a text 120 wide gives 166 - 60 = 106.
            int x = (int)_rightTextBox.Width / 2;
            x = 166 - x;
            _rightTextBox.Location = new Point(x, 40);
            StateManager.GoToState(CorrectAnswer);
          };
          _SmallBubbles[2].Enable();

          break;
        case 3:
          EnableUserInput(15000);
          break;
        default:
          StateManager.RepeatInteraction();
          break;
      }
    }
    #endregion

    #endregion

    #region Events

    /// <summary>
    /// Replaces the question bubble with the blank bubble at the same location and fills it with
    /// the chosen phrase. It plays that phrase and centres the text as in IncorrectAnswer. It then
    /// disables all three bubbles so no second drop can happen, and goes to CorrectAnswer only when
    /// _selectedText is 2.
    /// </summary>
    private void Answer(int selected)
    {
      _rightBubble.Visible = false;
      _rightBubbleBlank.Location = _rightBubble.Location;
      _rightBubbleBlank.ZIndex = 225;
      _rightBubbleBlank.HighlightSprite = _rightBubbleBlankHi;
      switch (selected)
      {
        case 0:
          _rightTextBox.SetText(_distractor1.GetText());
          AudioManager.Play(_distractorPhrase1);
          break;
        case 1:
          _rightTextBox.SetText(_distractor2.GetText());
          AudioManager.Play(_distractorPhrase2);
          break;
        case 2:
          _rightTextBox.SetText(_correctText.GetText());
          AudioManager.Play(_correctPhrase);
          break;
      }
      int x = (int)_rightTextBox.Width / 2;
      x = 166 - x;
      _rightTextBox.Location = new Point(x, 40);
      for (int i = 0; i < 3; i++)
      {
        _SmallBubbles[i].Disable();
      }
      StateManager.GoToState(_selectedText == 2 ? CorrectAnswer : IncorrectAnswer);
    }

    /// <summary>
    /// Fills the blank right bubble like Answer, but from _selectedText and without disabling
    /// bubbles or changing state.
    /// </summary>
    private void AnswerText(object sender, PressEventArgs e)
    {
      _rightBubble.Visible = false;
      _rightBubbleBlank.Location = _rightBubble.Location;
      _rightBubbleBlank.ZIndex = 225;
      _rightBubbleBlank.HighlightSprite = _rightBubbleBlankHi;
      switch (_selectedText)
      {
        case 0:
          _rightTextBox.SetText(_distractor1.GetText());
          AudioManager.Play(_distractorPhrase1);
          break;
        case 1:
          _rightTextBox.SetText(_distractor2.GetText());
          AudioManager.Play(_distractorPhrase2);
          break;
        case 2:
          _rightTextBox.SetText(_correctText.GetText());
          AudioManager.Play(_correctPhrase);
          break;
      }
      int x = (int)_rightTextBox.Width / 2;
      x = 166 - x;
      _rightTextBox.Location = new Point(x, 40);
    }

    /// <summary>
    /// Each tap advances the left index -1 to 0 to 1 to 2 and back to 0. All candidates are parked
    /// off screen before the new one is shown at x 15.
    /// </summary>
    private void LeftCharacter(object o, PressEventArgs args)
    {
      _characterOutline[0].Location = _offScreen;
      _leftCharShowing = _leftCharShowing == 2 ? 0 : _leftCharShowing + 1;
      for (int i = 0; i < 3; i++)
      {
        _Left[i].Location = _offScreen;
      }
      // Bottom-aligns the candidate at 600 but never above y 160. A height of 300 gives y 300,
      // while a height of 500 gives 100, which is raised to 160.
      int y = 160 > 600 - (int)_Left[_leftCharShowing].Height ? 160 : 600 - (int)_Left[_leftCharShowing].Height;
      _Left[_leftCharShowing].Location = new Point(15, y);
      // The flag is shared with RightCharacter, so only the very first tap on either side can go
      // to ChooseAnotherCharacter.
      if (_chooseAnotherCharacter)
      {
        _chooseAnotherCharacter = false;
        if (IsFirstTimeEver)
        {
          StateManager.GoToState(ChooseAnotherCharacter);
        }
      }
      // Fires once, when both sides show a candidate; later taps only cycle characters.
      if (_leftCharShowing != -1 && _rightCharShowing != -1 && _charactersChosen)
      {
        _charactersChosen = false;
        StateManager.GoToState(PropsAndCharacters);
      }

    }

    /// <summary>
    /// Mirrors LeftCharacter for the right side.
    /// </summary>
    private void RightCharacter(object o, PressEventArgs args)
    {
      _characterOutline[1].Location = _offScreen;
      _rightCharShowing = _rightCharShowing == 2 ? 0 : _rightCharShowing + 1;
      for (int i = 0; i < 3; i++)
      {
        _Right[i].Location = _offScreen;
      }
      int y = 160 > 600 - (int)_Right[_rightCharShowing].Height ? 160 : 600 - (int)_Right[_rightCharShowing].Height;
      // Right-aligns the candidate so its right edge sits at x 785.
      _Right[_rightCharShowing].Location = new Point(785 - _Right[_rightCharShowing].Width, y);
      if (_chooseAnotherCharacter)
      {
        _chooseAnotherCharacter = false;
        if (IsFirstTimeEver)
        {
          StateManager.GoToState(ChooseAnotherCharacter);
        }
      }
      if (_leftCharShowing != -1 && _rightCharShowing != -1 && _charactersChosen)
      {
        _charactersChosen = false;
        StateManager.GoToState(PropsAndCharacters);
      }

    }

    #region Props

    /// <summary>
    /// When all three props have been moved, the tray, panel and both arrows are disabled, parked,
    /// hidden and unwired for good. In every case the tray is retracted.
    /// </summary>
    private void HidePropTray()
    {
      if (_propMoved[0] && _propMoved[1] && _propMoved[2])
      {
        _propTrayPanelArrow.Disable();
        _propTrayPanelArrowDown.Disable();
        _propTrayPanelArrow.Location = new Point(2000, 2000);
        _propTrayPanelArrowDown.Location = new Point(2000, 2000);
        _propTrayPanelArrowDown.Visible = false;
        _propTrayPanelArrow.Visible = false;
        _propTray.Visible = false;
        _propTrayPanel.Visible = false;
        _propTray.Pressed -= ExpandPropTray;
        _propTrayPanelArrow.Pressed -= ExpandPropTray;
        _propTrayPanelArrowDown.Pressed -= RetractPropTray;
      }
      RetractPropTray();
    }


    /// <summary>
    /// Restores the prop's natural size, undoing the 100-pixel cap applied in
    /// ChooseCharactersState, and marks it moved.
    /// </summary>
    private void ResizeProp1(object sender, PressEventArgs e)
    {
      _Props[0].Width = _Props[0].NaturalWidth;
      _Props[0].Height = _Props[0].NaturalHeight;
      _propMoved[0] = true;
    }

    private void ResizeProp2(object sender, PressEventArgs e)
    {
      _Props[1].Width = _Props[1].NaturalWidth;
      _Props[1].Height = _Props[1].NaturalHeight;
      _propMoved[1] = true;
    }

    private void ResizeProp3(object sender, PressEventArgs e)
    {
      _Props[2].Width = _Props[2].NaturalWidth;
      _Props[2].Height = _Props[2].NaturalHeight;
      _propMoved[2] = true;
    }

    /// <summary>
    /// Puts the given prop one above the higher of the other two; with others at 30 and 34 it gets
    /// 35. Once that passes 200, the three are reset to 20 for this prop and 19 for the others.
    /// This keeps the props under the 220 used for the speech bubbles and done button.
    /// </summary>
    private void SetZIndices(int propNumber)
    {
      int max1, max2;
      if (propNumber == 0)
      {
        max1 = _Props[1].ZIndex;
        max2 = _Props[2].ZIndex;
      }
      else if (propNumber == 1)
      {
        max1 = _Props[0].ZIndex;
        max2 = _Props[2].ZIndex;
      }
      else
      {
        max1 = _Props[1].ZIndex;
        max2 = _Props[0].ZIndex;
      }
      _Props[propNumber].ZIndex = max1 > max2 ? max1 + 1 : max2 + 1;
      if (_Props[propNumber].ZIndex > 200)
      {
        _Props[propNumber].ZIndex = 20;
        if (propNumber == 0)
        {
          _Props[1].ZIndex = 19;
          _Props[2].ZIndex = 19;
        }
        else if (propNumber == 1)
        {
          _Props[0].ZIndex = 19;
          _Props[2].ZIndex = 19;
        }
        else
        {
          _Props[1].ZIndex = 19;
          _Props[0].ZIndex = 19;
        }
      }

    }

    /// <summary>
    /// Places each unmoved prop in its tray slot above the panel and shows the down arrow centred
    /// on the tray. It then slides the tray up from y 539 to y 400, 139 pixels.
    /// </summary>
    public void ExpandPropTray(object sender, PressEventArgs e)
    {

      for (int i = 0; i < _Props.Count; i++)
      {
        if (!_propMoved[i])
        {
          _Props[i].Location = _PropLocs[i];
          SetZIndices(i);
          _Props[i].ZIndex = MaxValue(_Props[i].ZIndex, _propTrayPanel.ZIndex + 5);
          _Props[i].Visible = true;
        }
      }
      _propTrayPanelArrow.Visible = false;
      _propTrayPanelArrowDown.ZIndex = _propTray.ZIndex + 5;
      _propTrayPanelArrowDown.Visible = true;
      _propTrayPanelArrowDown.Location = new Point(_propTray.Width / 2 - 2, 406);
      _propTray.SlideTo(new Point(20, 400));
    }

    /// <summary>
    /// Used as the down arrow's press handler; the parameterless overload below does the same for
    /// internal callers.
    /// </summary>
    public void RetractPropTray(object sender, PressEventArgs e)
    {
      for (int i = 0; i < _Props.Count; i++)
      {
        if (!_propMoved[i])
        {
          _Props[i].Location = _offScreen;
        }
      }
      _propTray.SlideTo(new Point(20, 539));
      _propTrayPanelArrow.Visible = true;
      _propTrayPanelArrowDown.Visible = false;
    }

    /// <summary>
    /// Parks unmoved props off screen and slides the tray back to y 539; props already dragged out
    /// stay where the learner left them.
    /// </summary>
    private void RetractPropTray()
    {
      for (int i = 0; i < _Props.Count; i++)
      {
        if (!_propMoved[i])
        {
          _Props[i].Location = _offScreen;
        }
      }      
      _propTray.SlideTo(new Point(20, 539));
      _propTrayPanelArrow.Visible = true;
      _propTrayPanelArrowDown.Visible = false;
    }

    /// <summary>
    /// Lifts the dialog tray above the right bubble and puts the left text one below the tray. It
    /// clears any earlier answer text, then slides the tray in over 1000 with all three bubbles
    /// enabled and visible.
    /// </summary>
    public void ExpandDialogTray()
    {
      _dialogTray.ZIndex = _rightBubble.ZIndex + 5;
      _leftTextBox.ZIndex = _dialogTray.ZIndex - 1;
      if (_rightTextBox != null)
      {
        _rightTextBox.SetText("");
      }
      _dialogTray.SlideTo(new Point(381, 150), 1000);
      foreach (IGraphic s in _SmallBubbles)
      {
        s.Enable();
        s.Visible = true;
      }
    }

    public void RetractDialogTray()
    {
      // Waits on the slide, so the state step calling this does not advance until the tray has
      // left.
      StateManager.WaitFor(_dialogTray.SlideTo(new Point(381, 1050), 100));
    }
    #endregion

    private int MaxValue(int first, int second)
    {
      return first > second ? first : second;
    }




    #region ListReadInMethods

    /// <summary>
    /// Picks the left candidate list by DataSet, with "question_set" as the default for unlisted
    /// sets; the list must have at least three names.
    /// </summary>
    private void SetLeft(Characters characters)
    {
      List<string> lst = characters.GetCharsForDataSet("question_set");
      if (DataSet == 3)
      {
        lst = characters.GetCharsForDataSet("neutral_set");
      }
      else if (DataSet == 21)
      {
        lst = characters.GetCharsForDataSet("with_map_miniset");
      }
      else if (DataSet == 42)
      {
        lst = characters.GetCharsForDataSet("on_cell_miniset");
      }
      else if (DataSet == 45)
      {
        lst = characters.GetCharsForDataSet("pointing_prop_set");
      }
      for (int i = 0; i < 3; i++)
      {
        _Left[i] = InitializeGraphic(lst.ElementAt(i));
      }
    }

    /// <summary>
    /// Same as SetLeft for the right side, with "neutral_set" as the default.
    /// </summary>
    private void SetRight(Characters characters)
    {
      List<string> lst = characters.GetCharsForDataSet("neutral_set");
      if (DataSet == 18)
      {
        lst = characters.GetCharsForDataSet("blueyellow_marker_miniset");
      }
      else if (DataSet == 24)
      {
        lst = characters.GetCharsForDataSet("with_dad_photo_miniset");
      }
      else if (DataSet == 27)
      {
        lst = characters.GetCharsForDataSet("pointing_prop_set");
      }
      else if (DataSet == 30)
      {
        lst = characters.GetCharsForDataSet("with_small_miniset");
      }
      else if (DataSet == 42)
      {
        lst = characters.GetCharsForDataSet("on_cell_winter_miniset");
      }
      else if (DataSet == 48)
      {
        lst = characters.GetCharsForDataSet("sad_miniset");
      }
      for (int i = 0; i < 3; i++)
      {
        _Right[i] = InitializeGraphic(lst.ElementAt(i));
      }
    }
    #endregion

    /// <summary>
    /// Syncs visuals with audio by clip name; these strings must match those given to
    /// InitializeAudio. "Correct_Phrase" highlights the blank bubble only after _answered is set,
    /// since the phrase also plays while the learner previews bubbles.
    /// </summary>
    public override void AudioManager_AudioStarted(object sender, Imagine.Interface.Sprites.AudioEventArgs e)
    {

      switch (e.AudioRecord.Name)
      {
        case "CT_4_lily":
          _doneButton.StartFlashing();
          break;
        case "CT_16_lily":
          _rightBubble.Highlight();
          break;
        case "CT_18_lily":
          for (int i = 0; i < 3; i++)
          {
            _SmallBubbles[i].StartFlashing();
          }
          break;
        case "CT_19_lily":
          for (int i = 0; i < 2; i++)
          {
            _characterOutline[i].StartFlashing();
          }
          break;
        case "Left_Bubble_Audio":
          _leftBubble.Highlight();
          break;
        case "Correct_Phrase":
          if (_answered)
          {
            _rightBubbleBlank.Highlight();
          }
          break;
        case "CT_20_lily":
          _propTray.Visible = true;
          _propTrayPanelArrow.Visible = true;
          _propTray.StartFlashing();
          _propTrayPanelArrow.StartFlashing();
          break;
        case "CT_23_lily":
          _SmallBubbles[2].StartFlashing();
          break;
        case "CT_53_lily":
          for (int i = 0; i < 2; i++)
          {
            _characterOutline[i].StartFlashing();
          }
          if (_firstTime)
          {
            _propTray.Visible = true;
            _firstTime = false;
          }
          _propTrayPanelArrow.Visible = true;
          break;
        case "CT_55_lily":
          _rightBubble.StartFlashing();
          break;
        case "CT_54_lily":
          for (int i = 0; i < 3; i++)
          {
            _SmallBubbles[i].StartFlashing();
          }
          break;
        case "CT_12_lily":
          NavBar.StartFlashing(NavBarButton.Replay);
          break;
      }
    }

    /// <summary>
    /// Undoes what AudioManager_AudioStarted did for the same clip name.
    /// </summary>
    public override void AudioManager_AudioStopped(object sender, Imagine.Interface.Sprites.AudioEventArgs e)
    {
      switch (e.AudioRecord.Name)
      {
        case "CT_4_lily":
          _doneButton.StopFlashing();
          break;
        case "CT_16_lily":
          _rightBubble.Unhighlight();
          break;
        case "CT_54_lily":
          for (int i = 0; i < 3; i++)
          {
            _SmallBubbles[i].StopFlashing();
          }
          break;
        case "CT_55_lily":
          _rightBubble.StopFlashing();
          break;
        case "CT_18_lily":
          for (int i = 0; i < 3; i++)
          {
            _SmallBubbles[i].StopFlashing();
          }
          break;
        case "Left_Bubble_Audio":
          _leftBubble.Unhighlight();
          break;
        case "Correct_Phrase":
          if (_answered)
          {
            _rightBubbleBlank.Unhighlight();
          }
          break;
        case "CT_19_lily":
          for (int i = 0; i < 2; i++)
          {
            _characterOutline[i].StopFlashing();
          }
          break;
        case "CT_20_lily":
          _propTray.StopFlashing();
          _propTrayPanelArrow.StopFlashing();
          break;
        case "CT_53_lily":
          for (int i = 0; i < 2; i++)
          {
            _characterOutline[i].StopFlashing();
          }
          break;
        case "CT_12_lily":
          NavBar.StopFlashing(NavBarButton.Replay);
          break;
      }
    }


    /// <summary>
    /// On the first or second timeout in either character state, this replays the instruction,
    /// hides props never pressed and disables all props. It marks every prop moved so HidePropTray
    /// removes the tray.
    /// </summary>
    public override void TimedOut(int timedOutTimes)
    {
      // On the second timeout with a side still unpicked, it does the prop clean-up and returns
      // early, so the character candidates stay enabled.
      if (timedOutTimes == 2)
      {
        if (StateManager.State == ChooseCharacters || StateManager.State == ChooseAnotherCharacter)
        {
          if (_leftCharShowing == -1 || _rightCharShowing == -1)
          {
            AudioManager.PlayInstruction(_CT_53_lily);
            for (int i = 0; i < 3; i++)
            {
              if (!_propMoved[i])
              {
                _Props[i].Visible = false;
              }
              _Props[i].Disable();
            }
            for (int i = 0; i < 3; i++)
            {
              _propMoved[i] = true;
            }
            HidePropTray();
            return;
          }

        }

      }
      // Otherwise, on the first timeout or a second one with both sides picked, the same clean-up
      // runs and the character candidates are also disabled.
      if (timedOutTimes == 1 || timedOutTimes == 2)
      {
        if (StateManager.State == ChooseCharacters || StateManager.State == ChooseAnotherCharacter)
        {
          AudioManager.PlayInstruction(_CT_53_lily);
          for (int i = 0; i < 3; i++)
          {
            if (!_propMoved[i])
            {
              _Props[i].Visible = false;
            }
            _Props[i].Disable();
            _Left[i].Disable();
            _Right[i].Disable();
          }
          for (int i = 0; i < 3; i++)
          {
            _propMoved[i] = true;
            _Left[i].Disable();
            _Right[i].Disable();
          }
          HidePropTray();
        }
      }
    }
    #endregion
  }
}
