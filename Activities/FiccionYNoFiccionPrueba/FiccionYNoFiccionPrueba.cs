/*
 * A drag-and-drop sorting activity: six labels, three flagged as fiction and three not, are
 * shuffled into a column and must be dragged onto the fiction (left) or nonfiction (right) cart.
 * The flow runs Intro, then Play, and each release sends the game to Correct or Wrong depending on
 * which cart title is highlighted at that moment; Correct returns to Play until six correct drops
 * have been counted, then End. PressMoved handlers on the labels highlight the title of the cart
 * region under the pointer, and the PressEnded handler judges the drop by reading those
 * highlights. A wrong drop grays and disables the chosen cart until the next correct drop.
 * _scoring records, per label text, whether the label reached Correct with neither cart grayed,
 * and End hands that dictionary to SetMasteryScoresData.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Activities;
using Imagine.Interface.Sprites;
using Imagine.Interface.Event;
using Imagine.Interface.Enum;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Activities.Extensions;


namespace Imagine.Activities.FiccionYNoFiccionPrueba
{
    [ActivityVisibility(releaseLevel: ReleaseLevel.Testing, 
                releaseVisibility: ReleaseVisibility.Visible)]
    [ActivitySequenceName("FantasiaYRealidadPractica")]
    [ProductFeature(Product.All)]
    public class FiccionYNoFiccionPrueba : Activity
    {
        /// <summary>
        /// State numbers bound to the handler methods below through the State attribute and used as
        /// GoToState targets.
        /// </summary>
        protected const int Intro = 1;
        protected const int Play = 2;
        protected const int Wrong = 3;
        protected const int Correct = 4;
        protected const int End = 5;

        /// <summary>
        /// Z-order layers. The splash sits on Layer5 to cover the scene during the intro; the heads
        /// on Layer1 draw beneath the body on Layer2.
        /// </summary>
        private const int Layer0 = 0;
        private const int Layer1 = 1;
        private const int Layer2 = 2;
        private const int Layer3 = 3;
        private const int Layer4 = 4;
        private const int Layer5 = 5;

        /// <summary>
        /// Pointer limits used while dragging. Below y 293, x under 383 is the fiction cart region
        /// and x over 413 is the nonfiction one. Between 383 and 413 neither title lights, so a
        /// release there sends the label back to its start.
        /// </summary>
        private const int YBoundary = 293;
        private const int XLeftCartBoundary = 383;
        private const int XRightCartBoundary = 413;

        /// <summary>
        /// Incremented once per pass through Correct; reaching 6 there moves to End.
        /// </summary>
        private int _numOfLabelsOnCarts;
        /// <summary>
        /// Shuffled start points; index i becomes the start location of _labels[i].
        /// </summary>
        private List<Point> _originalLabelPoints;

        private IGraphic _background;
        private IGraphic _leftCart;
        private IGraphic _rightCart;

        private IGraphic _splash;

        private IGraphic _libBody;
        private IGraphic _libHeadHappy;
        private IGraphic _libHeadNeutral;
        private IGraphic _libHeadSad;

        private List<Label> _labels;
        private IButtonSprite _fictionTitle;
        private IButtonSprite _nonfictionTitle;

        /// <summary>
        /// Label most recently released, set in the LabelDrop handler and then used by Wrong_State
        /// and Correct_State.
        /// </summary>
        private Label _focusLabel;

        private IAudio _instruct1, _instruct2, _instruct3, _instruct4, _instruct5, _instruct6, _instruct7;
        private IAudio _letsGoAudio;
        private IAudio _correctAudio, _incorrectAudio;
        private IAudio _cartAudioFiction, _cartAudioNonfiction;
        private AudioSequence _wrongAudioSequence;

        private IText _label1Text, _label2Text, _label3Text, _label4Text, _label5Text, _label6Text;

        /// <summary>
        /// Set by the Instruct5/Instruct6 cue handlers when they light a title, so Wrong_State step
        /// 4 knows it must clear those highlights.
        /// </summary>
        private bool _cuePointHighlight;

        /// <summary>
        /// Keyed by label Text and written through the indexer, so a repeated key overwrites the
        /// earlier entry.
        /// </summary>
        private Dictionary<string, bool> _scoring;

        /// <summary>
        /// Read-only accessors that expose the label list and both title buttons to subclasses.
        /// </summary>
        protected List<Label> test_labels { get { return _labels; } }
        protected IButtonSprite test_fictionTitle { get { return _fictionTitle; } }
        protected IButtonSprite test_nonfictionTitle { get { return _nonfictionTitle; } }

        public FiccionYNoFiccionPrueba(ActivityDependencies dependencies) : base(dependencies)
        {
        }
    
        /// <summary>
        /// Let each cart's audio play once per entry into its region during a drag; the flag is
        /// reset when the pointer leaves that region.
        /// </summary>
        private bool _playIntoFictionAudio = true;
        private bool _playIntoNonfictionAudio = true;

        [State(Intro)]
        public void Intro_State()
        {
            // The steps depend on one another. Step 0 builds the title buttons and graphics, step
            // 1 builds the labels and audio, and step 2 attaches handlers that use both.
            switch (StateManager.Interaction)
            {
                case 0:
                    NavBar.LegacyHide();
                    InitVariables();
                    InitGraphics();
                    _scoring = new Dictionary<string, bool>();
                    break;
                case 1:
                    // CreateLabels must run first, because CreateTextForLabels and
                    // DisableDraggingLabels index into _labels.
                    CreateLabels();
                    CreateTextForLabels();
                    InitAudio();
                    DisableDraggingLabels();
                    break;
                case 2:
                    // The PressMoved cart-highlighting handlers are attached here, once for the
                    // whole activity.
                    SetUpHighlightsOnLabels();
                    HighlightFictionTitleClicked();
                    HighlightNonfictionTitleClicked();
                    HighlightCartsWithLabels();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));
                    break;
                case 3:
                    // The fade and the wait both last 1000 ms, so the splash has faded out before
                    // step 4 disposes it.
                    _splash.FadeOut(1000);
                    StateManager.WaitFor(Delay(1000));
                    break;
                case 4:
                    // Moves every label to its shuffled start point before the labels and the
                    // librarian fade in.
                    SetLabelsToOriginalLocations();
                    PositionFundamentalSprites();
                    _splash.Dispose();
                    LabelVisibility(true);
                    LibrarianVisibility(true);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2));
                    break;
                case 5:
                    _leftCart.Unhighlight();
                    _rightCart.Unhighlight();
                    _fictionTitle.Unhighlight();
                    _nonfictionTitle.Unhighlight();
                    // Subscribed before step 6 plays Instruct3, so its "labels" and "labels_end"
                    // cue points can toggle the label highlights.
                    _instruct3.CuePointReached += Instruct3OnCuePointReached;
                    break;
                case 6:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct3));
                    break;
                case 7:
                    // The sad head is removed and the neutral one shown; Correct later swaps in
                    // the happy head, and the next drag swaps it back.
                    _libHeadSad.Dispose();
                    _libHeadNeutral.Visible = true;
                    // Attaches the press-begin audio handlers and the drop-judging handlers; until
                    // this runs, releasing a label has no effect.
                    PlayLabelAudio();
                    LabelDrop();
                    StateManager.GoToState(Play);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Play)]
        public void Play_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Re-enables dragging on every label and turns input on with a 15000 argument.
                    EnableDraggingLabels();
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Wrong)]
        public void Wrong_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Freezes every unhighlighted label, returns the wrongly dropped one to its
                    // start, highlights it and clears cart and title highlights; step 3 re-enables
                    // dragging for this label alone.
                    DisableDraggingLabels();
                    _focusLabel.SetToOriginalLoc();
                    _focusLabel.LabelSprite.Highlight();
                    _leftCart.Unhighlight();
                    _rightCart.Unhighlight();
                    _fictionTitle.Unhighlight();
                    _nonfictionTitle.Unhighlight();
                    DisableUserInput();
                    // Rebuilds the wrong-answer sequence so it ends with the focus label's own
                    // audio.
                    InitWrongAudios(_focusLabel);
                    break;
                case 1:
                    // The cue handlers light the correct title during the hint: Instruct5 lights
                    // nonfiction and Instruct6 lights fiction.
                    _instruct5.CuePointReached += Instruct5OnCuePointReached;
                    _instruct6.CuePointReached += Instruct6OnCuePointReached;
                    break;
                case 2:
                    // Plays the incorrect sound, then Instruct4, then the label's audio, in that
                    // order.
                    StateManager.WaitFor(AudioManager.Play(_wrongAudioSequence));
                    break;
                case 3:
                    EnableUserInput(15000);
                    _focusLabel.EnableDragging();
                    IAudio instruct;
                    instruct = _instruct5;
                    AudioManager.SetLastInstruction(_instruct5);
                    // A fiction label gets Instruct6, whose cue lights the fiction title; any
                    // other label gets Instruct5. The choice is also recorded as the last
                    // instruction.
                    if (_focusLabel.IsFiction)
                    {
                        instruct = _instruct6;
                        AudioManager.SetLastInstruction(_instruct6);
                    }
                    StateManager.WaitFor(AudioManager.Play(instruct));
                    break;
                case 4:
                    // Clears any hint highlight left by a cue handler, so a stale title highlight
                    // is not read by LabelDrop as the chosen cart.
                    if (_cuePointHighlight)
                    {
                        _leftCart.Unhighlight();
                        _rightCart.Unhighlight();
                        _nonfictionTitle.Unhighlight();
                        _fictionTitle.Unhighlight();
                        _cuePointHighlight = false;
                    }

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Correct)]
        public void Correct_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    //scoring
                    if (!_rightCart.IsGrayed && !_leftCart.IsGrayed)
                    {
                        _scoring[_focusLabel.Text] = true;
                    }
                    else
                    {
                        _scoring[_focusLabel.Text] = false;
                    }

                    _libHeadNeutral.Visible = false;
                    _libHeadHappy.Visible = true;
                    _focusLabel.SetToCartLoc();
                    _focusLabel.DisableDragging();
                    // A wrong fiction drop grays the nonfiction labels already on the right cart
                    // (and the reverse), so a correct drop ungrays the labels on the opposite
                    // cart.
                    if (_focusLabel.IsFiction)
                    {
                        ChangeColorToLabelsOnCart(false, false);
                    }
                    else
                    {
                        ChangeColorToLabelsOnCart(true, false);
                    }
                    // Points the last instruction back to Instruct3 after Wrong had set it to
                    // Instruct5 or Instruct6.
                    AudioManager.SetLastInstruction(_instruct3);
                    // Ungrays, unhighlights and re-enables both carts and titles, undoing whatever
                    // a wrong drop disabled.
                    ResetForNextLabel();
                    _numOfLabelsOnCarts++;
                    StateManager.WaitFor(AudioManager.Play(_correctAudio, false));
                    break;
                case 1:
                    // Six matches the six labels built in CreateLabels.
                    if (_numOfLabelsOnCarts == 6)
                    {
                        StateManager.GoToState(End);
                        break;
                    }
                    StateManager.GoToState(Play);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(End)]
        public void End_State()
        {
            switch (StateManager.Interaction)
            {
                //disable
                case 0:
                    DisableUserInput();
                    _nonfictionTitle.Disable();
                    _fictionTitle.Disable();
                    // LetsGo audio is created only here; DisposeAll disposes it without a null
                    // check, so it depends on this step having run.
                    _letsGoAudio = InitializeAudio("LetsGo", AudioType.Feedback, requirement: AudioRequirement.Required);
                    StateManager.WaitFor(AudioManager.Play(_instruct7));
                    _libHeadSad.Dispose();
                    _libHeadHappy.Location = Point.Origin;
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    break;
                case 1:
                    // Scores are submitted once Instruct7 has finished, then the LetsGo prompt
                    // plays and the nav bar is shown.
                    SetMasteryScoresData(_scoring);
                    EnableUserInput(15000);
                    AudioManager.PlayInstruction(_letsGoAudio);
                    NavBar.LegacyShow();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        void Instruct3OnCuePointReached(object sender, CuePointReachedEventArgs cuePointReachedEventArgs)
        {
            // Cue texts from Instruct3: "labels" highlights every label not yet on a cart, and
            // "labels_end" clears them all.
            switch(cuePointReachedEventArgs.Text)
            {
                case "labels":
                    LabelHighlight(true);
                    break;
                case "labels_end":
                    LabelHighlight(false);
                    break;
                default: break;
            }
        }

        private void InitWrongAudios(Label l)
        {
            // The wrong-answer audios are created on the first wrong drop only; later calls reuse
            // them. This is why DisposeAll null-checks Instruct4 to Instruct6.
            if (_instruct4 == null)
            {
                _incorrectAudio = InitializeAudio("Incorrect", AudioType.Response, requirement: AudioRequirement.Required);
                _instruct4 = InitializeAudio("Instruct4", AudioType.Instruction, requirement: AudioRequirement.Required);
                _instruct5 = InitializeAudio("Instruct5", AudioType.Instruction, requirement: AudioRequirement.Required);
                _instruct6 = InitializeAudio("Instruct6", AudioType.Instruction, requirement: AudioRequirement.Required);
            }    
            _wrongAudioSequence = new AudioSequence(_incorrectAudio, _instruct4, l.LabelAudio);
        
        }

        void Instruct6OnCuePointReached(object sender, CuePointReachedEventArgs cuePointReachedEventArgs)
        {
            //highlight left cart
            _cuePointHighlight = true;
            _fictionTitle.Highlight();
        }

        void Instruct5OnCuePointReached(object sender, CuePointReachedEventArgs cuePointReachedEventArgs)
        {
            _cuePointHighlight = true;
            _nonfictionTitle.Highlight();
        }

        /// <summary>
        /// Highlights every label not on a cart, or unhighlights all of them. If the focus label
        /// was highlighted while either cart is grayed, that is during a wrong-answer round, it is
        /// highlighted again afterward. Example: labels_end fires in Wrong, so all labels are
        /// unhighlighted and then the focus label is re-lit.
        /// </summary>
        private void LabelHighlight(bool highlight)
        {
            bool labelHighlighted = false;
            if (_focusLabel != null)
            {
                labelHighlighted = (_focusLabel.LabelSprite).IsHighlighted;
            }
            foreach (Label label in _labels)
            {
                if (highlight && !label.OnCart)
                {
                    label.LabelSprite.Highlight();
                }
                else
                {
                    label.LabelSprite.Unhighlight();
                }
            }
            if (labelHighlighted)
            {
                if (_leftCart.IsGrayed || _rightCart.IsGrayed)
                {
                    _focusLabel.LabelSprite.Highlight();
                }
            }
        }

        private void LibrarianVisibility(bool visibility)
        {
            // Showing fades in over 1000 ms, while hiding uses a zero-length fade so the sprites
            // vanish at once.
            if (visibility)
            {
                _libBody.FadeIn(1000);
                _libHeadSad.FadeIn(1000);
            }
            else
            {
                _libBody.FadeOut(0);
                _libHeadSad.FadeOut(0);
            }
        }

        private void LabelVisibility(bool visibility)
        {
            foreach (Label label in _labels)
            {
                if (visibility)
                {
                    label.LabelSprite.FadeIn(1000);
                }
                else
                {
                    label.LabelSprite.FadeOut(0);
                }
            }
        }

        void InitAudio()
        {
            _correctAudio = InitializeAudio("Correct", AudioType.Response, requirement: AudioRequirement.Required);
            _instruct1 = InitializeAudio("Instruct1", AudioType.Feedback, requirement: AudioRequirement.Required);
            _instruct2 = InitializeAudio("Instruct2", AudioType.Instruction, requirement: AudioRequirement.Required);
            _instruct3 = InitializeAudio("Instruct3", AudioType.Instruction, requirement: AudioRequirement.Required);
            _instruct7 = InitializeAudio("Instruct7", AudioType.Feedback, requirement: AudioRequirement.Required);
            _cartAudioFiction = InitializeAudio("CartFiction", AudioType.Feedback, requirement: AudioRequirement.Required);
            _cartAudioNonfiction = InitializeAudio("CartNonfiction", AudioType.Feedback, requirement: AudioRequirement.Required); 
        }

        /// <summary>
        /// Title buttons use the same highlighted image for both their highlighted and pressed
        /// looks.
        /// </summary>
        void InitVariables()
        {
            _fictionTitle = InitializeButtonSprite("Cart_Left_Title", "Cart_Left_Title_hi", "Cart_Left_Title_hi");

            _nonfictionTitle = InitializeButtonSprite("Cart_Right_Title", "Cart_Right_Title_hi", "Cart_Right_Title_hi");
            _fictionTitle.Enable();
            _nonfictionTitle.Enable();
        }

        /// <summary>
        /// The librarian is hidden as soon as it is created, and fades in during Intro step 4. Each
        /// cart gets a gray sprite that Gray and Ungray can switch to.
        /// </summary>
        void InitGraphics()
        {
            //Init graphics
            _libBody = InitializeGraphic("Librarian_Body");
            _libHeadHappy = InitializeGraphic("Librarian_Head_Happy");
            _libHeadNeutral = InitializeGraphic("Librarian_Head_Neutral");
            _libHeadSad = InitializeGraphic("Librarian_Head_Sad");
            LibrarianVisibility(false);
            _background = InitializeGraphic("Background");
            _splash = InitializeGraphic("Splash");
            _leftCart = InitializeGraphic("Cart_Left");
            _rightCart = InitializeGraphic("Cart_Right");
            _leftCart.GraySprite = InitializeGraphic("Cart_Left_Gray");
            _rightCart.GraySprite = InitializeGraphic("Cart_Right_Gray");
            
            _background.Location = Point.Origin;
            _splash.Location = Point.Origin;

            _background.ZIndex = Layer0;
            _splash.ZIndex = Layer5;
            _libBody.ZIndex = Layer2;
            _libHeadHappy.ZIndex = Layer1;
            _libHeadNeutral.ZIndex = Layer1;
            _libHeadSad.ZIndex = Layer1;
            _leftCart.ZIndex = Layer2;
            _rightCart.ZIndex = Layer2;
            _fictionTitle.ZIndex = Layer3;
            _nonfictionTitle.ZIndex = Layer3;

            _libHeadHappy.Visible = false;
            _libHeadNeutral.Visible = false;
            PositionFundamentalSprites();
        }

        /// <summary>
        /// Called both at setup and again in Intro step 4, after the splash is gone.
        /// </summary>
        void PositionFundamentalSprites()
        {
            _fictionTitle.Location = new Point(125, 375);
            _nonfictionTitle.Location = new Point(520, 375);
            _leftCart.Location = Point.Origin;
            _rightCart.Location = Point.Origin;
            _libBody.Location = Point.Origin;
            _libHeadSad.Location = Point.Origin;
            _libHeadHappy.Location = Point.Origin;
            _libHeadNeutral.Location = Point.Origin;
        }

        /// <summary>
        /// Each label's highlight and pressed images start hidden and are parented to its normal
        /// image, so they move with the label. SetUpHighlightsOnLabels offsets them later.
        /// </summary>
        void CreateLabels()
        {
            IButtonSprite fic1 = InitializeButtonSprite("Btn_Fiction1");
            IButtonSprite fic2 = InitializeButtonSprite("Btn_Fiction2");
            IButtonSprite fic3 = InitializeButtonSprite("Btn_Fiction3");
            IButtonSprite nonfic1 = InitializeButtonSprite("Btn_Nonfiction1");
            IButtonSprite nonfic2 = InitializeButtonSprite("Btn_Nonfiction2");
            IButtonSprite nonfic3 = InitializeButtonSprite("Btn_Nonfiction3");
            fic1.ButtonHighlight = InitializeGraphic("Btn_Fiction1_Hi");
            fic2.ButtonHighlight = InitializeGraphic("Btn_Fiction2_Hi");
            fic3.ButtonHighlight = InitializeGraphic("Btn_Fiction3_Hi");
            nonfic1.ButtonHighlight = InitializeGraphic("Btn_Nonfiction1_Hi");
            nonfic2.ButtonHighlight = InitializeGraphic("Btn_Nonfiction2_Hi");
            nonfic3.ButtonHighlight = InitializeGraphic("Btn_Nonfiction3_Hi");
            fic1.ButtonDepressed = InitializeGraphic("Btn_Fiction1_Hi");
            fic2.ButtonDepressed = InitializeGraphic("Btn_Fiction2_Hi");
            fic3.ButtonDepressed = InitializeGraphic("Btn_Fiction3_Hi");
            nonfic1.ButtonDepressed = InitializeGraphic("Btn_Nonfiction1_Hi");
            nonfic2.ButtonDepressed = InitializeGraphic("Btn_Nonfiction2_Hi");
            nonfic3.ButtonDepressed = InitializeGraphic("Btn_Nonfiction3_Hi");

            fic1.ButtonHighlight.Visible = false;
            fic2.ButtonHighlight.Visible = false;
            fic3.ButtonHighlight.Visible = false;
            nonfic1.ButtonHighlight.Visible = false;
            nonfic2.ButtonHighlight.Visible = false;
            nonfic3.ButtonHighlight.Visible = false;
            fic1.ButtonDepressed.Visible = false;
            fic2.ButtonDepressed.Visible = false;
            fic3.ButtonDepressed.Visible = false;
            nonfic1.ButtonDepressed.Visible = false;
            nonfic2.ButtonDepressed.Visible = false;
            nonfic3.ButtonDepressed.Visible = false;

            fic1.ButtonHighlight.ChangeParentTo(fic1.ButtonNormal, false);
            fic2.ButtonHighlight.ChangeParentTo(fic2.ButtonNormal, false);
            fic3.ButtonHighlight.ChangeParentTo(fic3.ButtonNormal, false);
            nonfic1.ButtonHighlight.ChangeParentTo(nonfic1.ButtonNormal, false);
            nonfic2.ButtonHighlight.ChangeParentTo(nonfic2.ButtonNormal, false);
            nonfic3.ButtonHighlight.ChangeParentTo(nonfic3.ButtonNormal, false);

            fic1.ButtonDepressed.ChangeParentTo(fic1.ButtonNormal, false);
            fic2.ButtonDepressed.ChangeParentTo(fic2.ButtonNormal, false);
            fic3.ButtonDepressed.ChangeParentTo(fic3.ButtonNormal, false);
            nonfic1.ButtonDepressed.ChangeParentTo(nonfic1.ButtonNormal, false);
            nonfic2.ButtonDepressed.ChangeParentTo(nonfic2.ButtonNormal, false);
            nonfic3.ButtonDepressed.ChangeParentTo(nonfic3.ButtonNormal, false);

            RandomizeLabelPositions();
            List<IAudio> labelAudios = GetLabelAudios();
            // The upward shift is applied after shuffling, so it always affects labels 0 and 3.
            // Example: if (232, 150) lands at index 0, the first fiction label starts at (232,
            // 145).
            _originalLabelPoints[0] = new Point(_originalLabelPoints[0].X, _originalLabelPoints[0].Y-5);
            _originalLabelPoints[3] = new Point(_originalLabelPoints[3].X, _originalLabelPoints [3].Y-5);

            // Order matters: indices 0 to 2 are fiction and 3 to 5 nonfiction. The second point is
            // the cart spot (x 22 left, x 422 right). SetUpHighlightsOnLabels, CreateTextForLabels
            // and GetLabelAudios all index by this order.
            _labels = new List<Label>
            {
                new Label(fic1, _originalLabelPoints[0], new Point(22, 411), true, labelAudios[0]),
                new Label(fic2, _originalLabelPoints[1], new Point(22,454), true, labelAudios[1]),
                new Label(fic3, _originalLabelPoints[2], new Point(22,493), true, labelAudios[2]),
                new Label(nonfic1, _originalLabelPoints[3],new Point(422,410), false, labelAudios[3]),
                new Label(nonfic2, _originalLabelPoints[4],new Point(422,455), false, labelAudios[4]),
                new Label(nonfic3, _originalLabelPoints[5],new Point(422,493), false, labelAudios[5])
            };

            LabelVisibility(false);

        }

        /// <summary>
        /// Offsets are relative to each label's normal image, which became the parent in
        /// CreateLabels.
        /// </summary>
        void SetUpHighlightsOnLabels()
        {
            _labels[0].LabelSprite.ButtonHighlight.Location = new Point(-8, -4);
            _labels[0].LabelSprite.ButtonDepressed.Location = new Point(-8, -4);

            _labels[1].LabelSprite.ButtonHighlight.Location = new Point(-8, -8);
            _labels[1].LabelSprite.ButtonDepressed.Location = new Point(-8, -8);

            _labels[2].LabelSprite.ButtonHighlight.Location = new Point(-8, -9);
            _labels[2].LabelSprite.ButtonDepressed.Location = new Point(-8, -9);

            _labels[3].LabelSprite.ButtonHighlight.Location = new Point(-8, -3);
            _labels[3].LabelSprite.ButtonDepressed.Location = new Point(-8, -3);

            _labels[4].LabelSprite.ButtonHighlight.Location = new Point(-8, -9);
            _labels[4].LabelSprite.ButtonDepressed.Location = new Point(-8, -9);

            _labels[5].LabelSprite.ButtonHighlight.Location = new Point(-8, -9);
            _labels[5].LabelSprite.ButtonDepressed.Location = new Point(-8, -9);
        }

        void CreateTextForLabels()
        {
            // Identifiers are passed to each Label. Correct_State keys _scoring by the label's
            // Text.
            _labels[0].SetText("esp_fiction_makebelievestory_comprehension");
            _labels[1].SetText("esp_fiction_makebelievecharacters_comprehension");
            _labels[2].SetText("esp_fiction_usuallyhasillustrations_comprehension");
            _labels[3].SetText("esp_nonfiction_trueinformation_comprehension");
            _labels[4].SetText("esp_nonfiction_realpeopleorthings_comprehension");
            _labels[5].SetText("esp_nonfiction_usuallyhasphotosorgraphs_comprehension");

            // Each visible caption is created with its label sprite as parent, so the Location
            // values below are offsets within that label.
            _label1Text = InitializeText("Cuento imaginario", _labels[0].LabelSprite);
            _label2Text = InitializeText("Personajes imaginarios", _labels[1].LabelSprite);
            _label3Text = InitializeText("Normalmente contiene ilustraciones", _labels[2].LabelSprite);
            _label4Text = InitializeText("Información real", _labels[3].LabelSprite);
            _label5Text = InitializeText("Personas y cosas reales", _labels[4].LabelSprite);
            _label6Text = InitializeText("Normalmente contiene fotos o gráficas", _labels[5].LabelSprite);

            _label1Text.FontFamily = 0;
            _label2Text.FontFamily = 0;
            _label3Text.FontFamily = 0;
            _label4Text.FontFamily = 0;
            _label5Text.FontFamily = 0;
            _label6Text.FontFamily = 0;

            _label1Text.FontSize = 15;
            _label2Text.FontSize = 15;
            _label3Text.FontSize = 15;
            _label4Text.FontSize = 15;
            _label5Text.FontSize = 15;
            _label6Text.FontSize = 15;

            _label1Text.Location = new Point(65, 13);
            _label2Text.Location = new Point(60, 8);
            _label3Text.Location = new Point(60, 7);
            _label4Text.Location = new Point(65, 13);
            _label5Text.Location = new Point(60, 8);
            _label6Text.Location = new Point(60, 7);
     
        }

        /// <summary>
        /// Builds audios Label1 to Label6, so audio i belongs to _labels[i].
        /// </summary>
        private List<IAudio> GetLabelAudios()
        {
            List<IAudio> list = new List<IAudio>();
            for (int i = 0; i < 6; i++)
            {
                IAudio audio = InitializeAudio("Label" + (i + 1), AudioType.Instruction, requirement: AudioRequirement.Required);
                list.Add(audio);
            }

            return list;
        }

        private void EnableDraggingLabels()
        {
            for (int i = 0; i < _labels.Count; i++)
            {
                _labels[i].EnableDragging();
            }
        }

        /// <summary>
        /// Highlighted labels are skipped and keep whatever dragging state they had.
        /// </summary>
        private void DisableDraggingLabels()
        {
            for (int i = 0; i < _labels.Count; i++)
            {
                if(!_labels[i].LabelSprite.IsHighlighted)
                _labels[i].DisableDragging();
            }
        }

        /// <summary>
        /// Pressing the fiction title lights it and plays its audio; releasing unlights it.
        /// </summary>
        private void HighlightFictionTitleClicked()
        {
            _fictionTitle.PressBegan += (sender, args) =>
            {
                _fictionTitle.Highlight();
                AudioManager.Play(_cartAudioFiction);
            };
            _fictionTitle.PressEnded += (sender, args) =>
            {
                _fictionTitle.Unhighlight();    
            };
        }

        private void HighlightNonfictionTitleClicked()
        {      
            _nonfictionTitle.PressBegan += (sender, args) =>
            {
                _nonfictionTitle.Highlight();
                AudioManager.Play(_cartAudioNonfiction);
            };
            _nonfictionTitle.PressEnded += (sender, args) =>
            {
                _nonfictionTitle.Unhighlight();
            };
        }

        /// <summary>
        /// Lights the title of the cart region under the dragged pointer, or unlights it when the
        /// pointer leaves. A grayed cart never lights. Example: (100, 400) lights fiction and plays
        /// its audio once; (400, 400) falls in the gap between 383 and 413, so both titles go dark.
        /// </summary>
        private void HighlightCartsWithLabels()
        {
            for (int index = 0; index < _labels.Count; index++)
            {
                IButtonSprite sprite = _labels[index].LabelSprite;
                sprite.PressMoved += (sender, args) =>
                {
                    if (_libHeadHappy.Visible)
                    {
                        _libHeadHappy.Visible = false;
                        _libHeadNeutral.Visible = true;
                    }
                    if (args.Point.Y > YBoundary && args.Point.X < XLeftCartBoundary && !_leftCart.IsGrayed)
                    {  
                        _fictionTitle.Highlight();
                        if (_playIntoFictionAudio)
                        {
                            AudioManager.Play(_cartAudioFiction);
                            _playIntoFictionAudio = false;
                        }
                    }
                    else
                    {
                        _leftCart.Unhighlight();
                        _fictionTitle.Unhighlight();
                        _playIntoFictionAudio = true;
                    }

                    if (args.Point.Y > YBoundary && args.Point.X > XRightCartBoundary && !_rightCart.IsGrayed)
                    {
                        _nonfictionTitle.Highlight();
                        if (_playIntoNonfictionAudio)
                        {
                            AudioManager.Play(_cartAudioNonfiction);
                            _playIntoNonfictionAudio = false;
                        }
                    }
                    else
                    {
                        _rightCart.Unhighlight();
                        _nonfictionTitle.Unhighlight();
                        _playIntoNonfictionAudio = true;
                    }
                };
              
            }
        }
        /// <summary>
        /// Each handler captures its own sprite. On press, the sprite is raised to z 5 so it drags
        /// above the others (LabelDrop sets it back to 4), and the label's audio plays.
        /// </summary>
        private void PlayLabelAudio()
        {
            foreach (Label label in _labels)
            {
                IButtonSprite sprite = label.LabelSprite;
                label.LabelSprite.PressBegan += (sender, args) =>
                {
                    sprite.ZIndex = 5;
                    Label label1 = FindLabel(sprite);
                    AudioManager.Play(label1.LabelAudio);
                };
            }
        }

        /// <summary>
        /// Changes only labels of the given kind that are already on a cart.
        /// </summary>
        private void ChangeColorToLabelsOnCart(bool isFiction, bool gray)
        {
            foreach (Label label in _labels)
            {
                if (label.IsFiction == isFiction && label.OnCart)
                {
                    if (gray)
                    {
                        label.LabelSprite.Gray();

                    }
                    else
                    {
                        label.LabelSprite.Ungray();
                    }
                }
            }
        }

        /// <summary>
        /// Judges a drop from the title highlights. Its own cart lit and the other dark means
        /// Correct. The other title lit means Wrong, and that cart, its title and the labels on it
        /// are grayed and the title disabled. Neither lit sends the label back, re-highlighted if
        /// Wrong is already active.
        /// </summary>
        private void LabelDrop()
        {
            for (int index = 0; index < _labels.Count; index++)
            {
                Label label = _labels[index];
                IButtonSprite sprite = label.LabelSprite;
                sprite.PressEnded += (sender, args) =>
                {
                    sprite.ZIndex = 4;
                    Label label1 = FindLabel(sprite);

                    _focusLabel = label1;                 

                    if (_focusLabel.IsFiction)
                    {
                        if (_fictionTitle.IsHighlighted && !_nonfictionTitle.IsHighlighted)
                        {
                            StateManager.GoToState(Correct);                       
                        }
                        else if (_nonfictionTitle.IsHighlighted)
                        {
                            StateManager.GoToState(Wrong);
                            ChangeColorToLabelsOnCart(false, true);
                            _rightCart.Gray();
                            _nonfictionTitle.Gray();
                            _nonfictionTitle.Disable();        
                        }      
                        else
                        {
                            label1.SetToOriginalLoc();
                            if (StateManager.State == Wrong)
                            {
                                _focusLabel.LabelSprite.Highlight();
                            }
                        }
                    }
                    else
                    {
                        if (!_fictionTitle.IsHighlighted && _nonfictionTitle.IsHighlighted)
                        {
                            StateManager.GoToState(Correct);
                           
                        }
                        else if (_fictionTitle.IsHighlighted)
                        {
                            StateManager.GoToState(Wrong);
                            ChangeColorToLabelsOnCart(true, true);
                            _leftCart.Gray();
                            _fictionTitle.Gray();
                            _fictionTitle.Disable();                         
                        }
                        
                        else
                        {
                            label1.SetToOriginalLoc();
                            if (StateManager.State == Wrong)
                            {
                                _focusLabel.LabelSprite.Highlight();
                            }
                        }
                    }
                };
            }
        }

        private void SetLabelsToOriginalLocations()
        {
            foreach (Label label in _labels)
            {
                label.SetToOriginalLoc();
            }
        }

        /// <summary>
        /// Undoes a wrong drop before the next label: all labels draggable and unhighlighted, and
        /// both carts and titles ungrayed, unhighlighted and enabled.
        /// </summary>
        private void ResetForNextLabel()
        {
            foreach (Label label in _labels)
            {
                label.EnableDragging();
                label.LabelSprite.Unhighlight();
            }
            _leftCart.Ungray();
            _leftCart.Unhighlight();
            _rightCart.Ungray();
            _rightCart.Unhighlight();
            _fictionTitle.Ungray();
            _fictionTitle.Unhighlight();
            _fictionTitle.Enable();    
            _nonfictionTitle.Ungray();
            _nonfictionTitle.Unhighlight();
            _nonfictionTitle.Enable();    
        }

        /// <summary>
        /// A fixed column at x 232, y from 15 to 240 in steps of 45, shuffled with the activity's
        /// RandomFactory.
        /// </summary>
        private void RandomizeLabelPositions()
        {
            _originalLabelPoints = new List<Point>{new Point(232, 15),  new Point(232, 60), new Point(232, 105),
                                                                    new Point(232, 150), new Point(232, 195), new Point(232, 240)};
            _originalLabelPoints.Shuffle(RandomFactory);
        }

        /// <summary>
        /// Reference search over the labels; returns null when none matches, and the callers
        /// dereference the result.
        /// </summary>
        private Label FindLabel(IButtonSprite label)
        {
            foreach (Label l in _labels)
            {
                if (l.LabelSprite == label)
                {
                   return l;
                }
            }

            return null;
        }


        /// <summary>
        /// Releases sprites, audio and captions; it runs before the base LetsGo handling.
        /// </summary>
        private void DisposeAll()
        
        {
            _background.Dispose();
            _leftCart.Dispose();
            _rightCart.Dispose();
            foreach (Label label in _labels)
            {
                label.LabelSprite.Dispose();
            }
            _fictionTitle.Dispose();
            _nonfictionTitle.Dispose();
            _instruct1.Dispose();
            _instruct2.Dispose();
            _instruct3.Dispose();
            if(_instruct4 != null)_instruct4.Dispose();
            if (_instruct5 != null) _instruct5.Dispose();
            if (_instruct6 != null) _instruct6.Dispose();
            if (_instruct7 != null) _instruct7.Dispose();
            _letsGoAudio.Dispose();
            _label1Text.Dispose();
            _label2Text.Dispose();
            _label3Text.Dispose();
            _label4Text.Dispose();
            _label5Text.Dispose();
            _label6Text.Dispose();
        }
        public override void OnLetsGoButton()
        {
            DisposeAll();
            base.OnLetsGoButton();
        }

        /// <summary>
        /// When Instruct3 stops, the label highlights are cleared, so labels do not stay lit if
        /// playback ends before the labels_end cue. When LetsGo stops, the nav button stops
        /// flashing.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            base.AudioManager_AudioStopped(sender, e);
            switch (e.Audio.AudioName)
            {
                case "Instruct3":
                    LabelHighlight(false);
                    return;
                case "LetsGo":
                    NavBar.StopFlashing(NavBarButton.LetsGo);
                    break;
                default: return;
            }
        }

        /// <summary>
        /// The LetsGo nav button flashes while the LetsGo audio plays; AudioManager_AudioStopped
        /// stops the flashing.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            string audioName = e.Audio.AudioName;
            if (audioName == "LetsGo")
            {
                NavBar.StartFlashing(NavBarButton.LetsGo);
            }
        }

    }
}
