/*
 * Drives the opening of an activity through a state machine: each public method tagged with a
 * State attribute is called with StateManager.Interaction stepping through numbered cases. State1
 * first sends datasets 2 through 9 to other states, then, for any other dataset, loads the intro
 * assets, plays two videos in turn, and shows a main idea graphic that the learner presses to
 * reach state 2. Most fields hold audio, graphics, text and video, grouped in regions named after
 * the states that use them. The test_ properties give subclasses protected read-only access to
 * several of these sprites and to the computed answer boxes. Fields stay null until the case that
 * initializes them has run.
 */
#region using

using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using System;
using System.Collections.Generic;

#endregion using

namespace Imagine.Activities.IntroToMainIdea
{
    [ActivityVisibility(ReleaseLevel.Development)]
    [ProductFeature(Product.Imagine)]

    

public partial class IntroToMainIdea : Activity
{
    #region State 0

    #region Constants
        /* Constants */
        private const int BATS = 3;
        /// <summary>
        /// These are DataSet values that State1 compares against, alongside BATS (3). All four
        /// values take the same branch there and go to state 16, so they only differ in code that
        /// reads them elsewhere.
        /// </summary>
        private const int GM = 7;
        private const int PPE = 8;
        private const int MAYA = 9;
    #endregion Constants
    #region Audio
    /* Audio */
        private IAudio _cuePointAudio;
        /// <summary>
        /// Audio clips get their values from InitializeAudio calls. In State1 only _imiq1 and
        /// _imiq44 are loaded; each of the others stays null until some other interaction assigns
        /// it.
        /// </summary>
        private IAudio _imiq1;
        private IAudio _imiq11;
        private IAudio _imiq18;
        private IAudio _imiq33;
        private IAudio _imiq44;
        private IAudio _imiq47;
        private IAudio _imiq51;
        private IAudio _imiq52;
        private IAudio _imiq53;
        private IAudio _imiq54;
        private IAudio _imiq55;
        private IAudio _imiq56;
        private IAudio _imiq57;
        private IAudio _imiq58;
        private IAudio _imiq59;
        private IAudio _imiq60;
        private IAudio _imiq61;
        private IAudio _imiq62;
        private IAudio _imiq63;
        private IAudio _imiq64;
        private IAudio _imiq65;
        private IAudio _imiq66;
        private IAudio _imiq67;
        private IAudio _imiq68;
        private IAudio _incorrect;
        private IAudio _imiqAnim8;
        private IAudio _imiqAnim10;
        private IAudio _imiqAnim12;
        private IAudio _imiqAnim14;
        private IAudio _fillingMiBox;
        private IAudio _poofEff;
        private IAudio _wordsFallIntoQuestion;
        private IAudio _bloopbloopbloopbloop;

        /* Graphics */

        private IGraphic _answerBox1;
        /// <summary>
        /// There are three answer boxes, the same count as the three answer texts and as the three
        /// strings in each answer array below.
        /// </summary>
        private IGraphic _answerBox2;
        private IGraphic _answerBox3;

        private IGraphic _animTextBox;
        private IGraphic _mostlyAbout;
        private IGraphic _mostlyAboutText;
        private IGraphic _anotherTitle;
        private IGraphic _anotherTitleText;
        private IGraphic _summary;
        private IGraphic _summaryText;
        private IGraphic _authorsPurpose;
        private IGraphic _authorsPurposeText;

        /* Animations */

        private IAnimation _imiqAnim9;
        private IAnimation _imiqAnim11;
        private IAnimation _imiqAnim13;
        private IAnimation _imiqAnim15;

        /* Text */

        private IText _cuePointText;
        private IText _questionText;
        private IText _answerText1;
        private IText _answerText2;
        private IText _answerText3;
        private IText _anim5Text;
        private IText _anim6Text;

        /* Video */

        private IVideo _introVideo;
        /// <summary>
        /// Two videos play in sequence during State1. _introVideo plays in case 2 and is disposed
        /// in case 3, and _imiqAnim1 is created in case 3, played in case 4 and disposed in case 5.
        /// Neither is usable after its disposal.
        /// </summary>
        private IVideo _imiqAnim1;
        private IVideo _imiqAnim16;
        private IVideo _imiqAnim7;

        /* Properties */

    protected IGraphic test_textMainIdea
    {
        // Each test_ property like this one returns its backing field as it stands at the time of
        // the read. It is null before the interaction that initializes the sprite; for
        // _textMainIdea that is case 1 of State1.
        get
        {
            return _textMainIdea;
        }
    }

    protected IGraphic test_sorry1Box1
    {
        get
        {
            return _sorry1Box1;
        }
    }

    protected IGraphic test_sorry1Box2
    {
        get
        {
            return _sorry1Box2;
        }
    }

    protected IGraphic test_sorry1Box3
    {
        get
        {
            return _sorry1Box3;
        }
        }

    protected IGraphic test_sorry2Box1
    {
        get
        {
            return _sorry2Box1;
        }
    }

    protected IGraphic test_sorry2Box2
    {
        get
        {
            return _sorry2Box2;
        }
    }

    /// <summary>
    /// These properties expose only the yellow variants of the map boxes. The empty and full
    /// variants declared further down have no test_ accessor.
    /// </summary>
    protected IGraphic test_sorryMapBox1Yellow
    {
        get
        {
            return _sorryMapBox1Yellow;
        }
    }

    protected IGraphic test_sorryMapBox2Yellow
    {
        get
        {
            return _sorryMapBox2Yellow;
        }
    }

    protected IGraphic test_sorryMapBox3Yellow
    {
        get
        {
            return _sorryMapBox3Yellow;
        }
    }

    protected IGraphic test_seahorseMapDetail1Empty
    {
        get
        {
            return _seahorseMapDetail1Empty;
        }
    }

    protected IGraphic test_seahorseMapDetail2Full
    {
        get
        {
            return _seahorseMapDetail2Full;
        }
    }

    protected IGraphic test_seahorseMapDetail3Full
    {
        get
        {
            return _seahorseMapDetail3Full;
        }
    }

    protected IGraphic test_hibernationMapDetail1Empty
    {
        get
        {
            return _hibernationMapDetail1Empty;
        }
    }

    protected IGraphic test_hibernationMapDetail2Full
    {
        get
        {
            return _hibernationMapDetail2Full;
        }
    }

    protected IGraphic test_hibernationMapDetail3Full
    {
        get
        {
            return _hibernationMapDetail3Full;
        }
    }

    protected IGraphic test_sharkMapDetail1Empty
    {
        get
        {
            return _sharkMapDetail1Empty;
        }
    }

    protected IGraphic test_sharkMapDetail2Full
    {
        get
        {
            return _sharkMapDetail2Full;
        }
    }

    protected IGraphic test_sharkMapDetail3Full
    {
        get
        {
            return _sharkMapDetail3Full;
        }
    }

    protected IGraphic test_sandMapDetail1Empty
    {
        get
        {
            return _sandMapDetail1Empty;
        }
    }

    protected IGraphic test_sandMapDetail2Full
    {
        get
        {
            return _sandMapDetail2Full;
        }
    }

    protected IGraphic test_sandMapDetail3Full
    {
        get
        {
            return _sandMapDetail3Full;
        }
    }

    protected IGraphic test_mostlyAbout
    {
        get
        {
            return _mostlyAbout;
        }
    }

    protected IGraphic test_anotherTitle
    {
        get
        {
            return _anotherTitle;
        }
    }

    protected IGraphic test_summary
    {
        get
        {
            return _summary;
        }
    }

    protected IGraphic test_authorsPurpose
    {
        get
        {
            return _authorsPurpose;
        }
    }

    protected IGraphic test_answerBox1
    {
        get
        {
            return _answerBox1;
        }
    }

    protected IGraphic test_answerBox2
    {
        get
        {
            return _answerBox2;
        }
    }

    protected IGraphic test_answerBox3
    {
        get
        {
            return _answerBox3;
        }
    }

    /// <summary>
    /// No value is cached here. GetCorrectAnswerBox runs again on every read, so the result follows
    /// whatever state that method consults at the moment.
    /// </summary>
    protected IGraphic test_correctAnswer
    {
        get
        {
            return GetCorrectAnswerBox();
        }
    }

    /// <summary>
    /// This and test_incorrectAnswer2 pass 1 and 2 to the same method. Together with the correct
    /// answer, that accounts for all three answer boxes.
    /// </summary>
    protected IGraphic test_incorrectAnswer1
    {
        get
        {
            return GetIncorrectAnswerBox(1);
        }
    }

    protected IGraphic test_incorrectAnswer2
    {
        get
        {
            return GetIncorrectAnswerBox(2);
        }
    }

    /// <summary>
    /// This is the only test_ property typed as IButtonSprite rather than IGraphic. It returns
    /// _checkButton, which is declared in the State 1 region.
    /// </summary>
    protected IButtonSprite test_checkButton
    {
        get
        {
            return _checkButton;
        }
    }

    #endregion

    /// <summary>
    /// The dictionary is created empty with each instance. Being readonly only stops the reference
    /// from being replaced, so entries can still be added or changed while the activity runs.
    /// </summary>
    private readonly Dictionary<string, int> _wordInstances = new Dictionary<string, int>();
    #endregion State 0

    #region State 1
    /* GM Vars */

    private int _correctAnswer;
    /// <summary>
    /// These arrays have no initializer, so they are null until code assigns them. They are
    /// declared next to _correctAnswer, which is an int, so it starts at 0 by default.
    /// </summary>
    private string[] _answerText;
    private IAudio[] _answerAudio;

    /* GM Audio */
    private IAudio _imiq2;
    private IAudio _imiq3;
    private IAudio _imiq4;
    private IAudio _imiq5;
    private IAudio _imiq6;
    private IAudio _imiq6b;
    private IAudio _imiq8;
    private IAudio _imiq9;
    private IAudio _imiq10;
    private IAudio _imiq12;
    private IAudio _imiq13;
    private IAudio _imiq14;
    private IAudio _imiq15;
    private IAudio _imiq16;
    private IAudio _imiq16b;
    private IAudio _imiq17;
    private IAudio _imiq19;
    private IAudio _imiq19b;
    private IAudio _imiq20;
    private IAudio _imiq21;
    private IAudio _imiq22;
    private IAudio _imiq23;
    private IAudio _imiq24;
    private IAudio _imiq25;
    private IAudio _imiq26;
    private IAudio _imiq27;
    private IAudio _imiq28;
    private IAudio _imiq29;
    private IAudio _imiq90;
    private IAudio _imiq91;
    private IAudio _imiq30;
    private IAudio _imiq31;
    private IAudio _imiq32;
    private IAudio _imiq34;
    private IAudio _imiq35;
    private IAudio _imiq36;
    private IAudio _imiq37;
    private IAudio _imiq38;
    private IAudio _imiq39;
    private IAudio _imiq40;
    private IAudio _imiq41;
    private IAudio _imiq42;
    private IAudio _imiq43;
    private IAudio _imiqSorryTitle;
    private IAudio _imiqSorryLine1;
    private IAudio _imiqSorryLine2;
    private IAudio _imiqSorryLine3;
    private IAudio _imiqSorryLine4;
    private IAudio _imiqSorryLine5;
    private IAudio _circleTopicEff;
    private IAudio _state9Audio;

    /* GM Sprites */
    private IButtonSprite _checkButton;
    private IGraphic _background;
    private IGraphic _textMainIdea;
    private IGraphic _sorryTextBox;
    private IGraphic _sorryIcon;
    private IGraphic _topicBubble1;
    private IGraphic _circleTopic;
    private IGraphic _circleLarge;
    private IGraphic _circleSkinny;
    private IGraphic _sorry1Box1;
    private IGraphic _sorry1Box2;
    private IGraphic _sorry1Box3;
    private IGraphic _topicBubble2;
    private IGraphic _sorry2Box1;
    private IGraphic _sorry2Box2;
    private IGraphic _sorryMapMain;
    private IGraphic _sorryMapBox1Empty;
    private IGraphic _sorryMapBox2Empty;
    private IGraphic _sorryMapBox3Empty;
    private IGraphic _sorryMapBox1Yellow;
    private IGraphic _sorryMapBox2Yellow;
    private IGraphic _sorryMapBox3Yellow;
    private IGraphic _sorryMapBox1Full;
    private IGraphic _sorryMapBox2Full;
    private IGraphic _sorryMapBox3Full;

    private IText _storyTitle;
    private IText _storyLine1;
    private IText _storyBullet2;
    private IText _storyLine2;
    private IText _storyBullet3;
    private IText _storyLine3;
    private IText _storyBullet4;
    private IText _storyLine4;
    private IText _storyLine5;

    /// <summary>
    /// Three fixed sentences, one per answer box. Which one is correct is not encoded in the array
    /// itself.
    /// </summary>
    private string[] GM_ANSWERS = new string[]{"A brown bat can eat 150 mosquitoes in 15 minutes.", "Many people think that all bats are dangerous.", "Bananas, mangoes, and figs are important plants."};

    /* Boolean Check */
    private int _answerSelected;
    private bool _isCorrectOnFirstAnswer;
    #endregion

    #region State 12
    /* Audio vars */
    private IAudio _imiq45;
    private IAudio _imiq46;
    private IAudio _imiq48;
    private IAudio _imiq49;
    private IAudio _imiq50;

    /* Graphic vars */
    private IGraphic _seahorseMapMainEmpty;
    private IGraphic _seahorseMapMainText;
    private IGraphic _seahorseMapDetail1Empty;
    private IGraphic _seahorseMapDetail1Text;
    private IGraphic _seahorseMapDetail2Full;
    private IGraphic _seahorseMapDetail3Full;
    private IGraphic _seahorseIcon;

    /// <summary>
    /// Three answer sentences, in the same three-entry shape as GM_ANSWERS.
    /// </summary>
    private string[] PPE_ANSWERS = new string[]{"Bats are helpful, so people put bat houses out to attract them.", "Bats attract beetles and moths to people’s gardens.", "The bat houses keep the bats from flying around people’s yards." };
    #endregion State 12

    #region State 13
    /* Audio vars */
    private IAudio _imiq69;
    private IAudio _imiq70;
    private IAudio _imiq71;
    private IAudio _imiq72;
    private IAudio _imiq73;
    private IAudio _imiq74;
    private IAudio _imiq75;
    private IAudio _imiq76;
    private IAudio _imiq77;
    private IAudio _imiq78;
    private IAudio _imiq79;
    private IAudio _imiq81;
    private IAudio _imiq82;
    private IAudio _imiq83;
    private IAudio _imiq84;
    private IAudio _imiq85;
    private IAudio _imiq86;
    private IAudio _imiq89;
    private IAudio _imiq92;
    private IAudio _imiq149;
    private IAudio _imiq150;
    private IAudio _imiq151;
    private IAudio _imiq152;
    private IAudio _imiq153;
    private IAudio _imiq154;
    private IAudio _imiq155;
    private IAudio _imiq156;
    private IAudio _imiq157;
    private IAudio _imiq158;
    private IAudio _imiq159;
    private IAudio _imiq160;
    private IAudio _imiq161;
    private IAudio _imiq163;
    private IAudio _imiq164;
    private IAudio _imiq165;
    private IAudio _imiq166;
    private IAudio _imiq167;
    private IAudio _imiq168;
    private IAudio _imiq169;
    private IAudio _imiq170;
    private IAudio _imiq171;
    private IAudio _imiq172;
    private IAudio _imiq173;
    private IAudio _imiq174;
    private IAudio _batsP1L1;
    private IAudio _batsP1L2;
    private IAudio _batsP2L1;
    private IAudio _batsP2L2;
    private IAudio _batsP3L1;

    /// <summary>
    /// Unlike the other answer arrays, each entry here packs two numbered statements into a single
    /// string, so one box shows both statements together.
    /// </summary>
    private string[] MAYA_ANSWERS = new string[]{ "1) Bats eat bugs. 2) Bats spread seeds.", "1) Bats are creepy. 2) Bats eat fruit.", "1) Bats live in backyards. 2) Bats are harmful." };
    private IntroToMainIdeaBook _bats;
    private IButtonSprite _closeButton;
    private IGraphic _questionBox;
    private IGraphic _batsMapMainEmpty;
    private IGraphic _batsMapDetails1Full;
    private IGraphic _batsMapDetails2Full;
    private IGraphic _batsMapMainText;
    private IGraphic _page1;
    private IGraphic _page2;
    private IGraphic _page3;
    private IGraphic _batsMapDetails3Full;
    private IGraphic _batsMapDetails4Full;
    private IGraphic _batsMapDetails5Full;
    private IGraphic _batsMapDetailsEmpty;
    private IGraphic answeredBox;
    private IText answeredText;

    #endregion State 13

    #region State 16
    /* Audio vars */
    private IAudio _imiq162;
    private IAudio _imiq95;
    private IAudio _imiq96;
    private IAudio _imiq97;
    private IAudio _imiq98;

    /* Graphic vars */
    private IGraphic _hibernationMapMainEmpty;
    private IGraphic _hibernationMapMainText;
    private IGraphic _hibernationMapDetail1Empty;
    private IGraphic _hibernationMapDetail1Text;
    private IGraphic _hibernationMapDetail2Full;
    private IGraphic _hibernationMapDetail3Full;
    private IGraphic _hibernationIcon;
    #endregion State 16

    #region State 4
    /* Video vars */
    private IVideo _imiqAnim2;

    /* Audio vars */
    private IAudio _imiq93;
    private IAudio _imiq117;
    private IAudio _imiq119;
    private IAudio _imiq120;
    private IAudio _imiq121;

    /* Graphic vars */
    private IGraphic _sharkMapMainEmpty;
    private IGraphic _sharkMapMainText;
    private IGraphic _sharkMapDetail1Empty;
    private IGraphic _sharkMapDetail1Text;
    private IGraphic _sharkMapDetail2Full;
    private IGraphic _sharkMapDetail3Full;
    private IGraphic _sharkIcon;

    /* Audio vars */
    private IAudio _imiq94;
    private IAudio _imiq140;
    private IAudio _imiq142;
    private IAudio _imiq143;
    private IAudio _imiq144;

    #endregion State 4

    #region State 5
    /* Graphic vars */
    private IGraphic _sandMapMainEmpty;
    private IGraphic _sandMapMainText;
    private IGraphic _sandMapDetail1Empty;
    private IGraphic _sandMapDetail1Text;
    private IGraphic _sandMapDetail2Full;
    private IGraphic _sandMapDetail3Full;
    private IGraphic _sandIcon;

    /* Video vars */
    private IVideo _imiqAnim3;
    #endregion State 5

    /// <summary>
    /// The constructor only forwards the dependencies to Activity. No asset is loaded here;
    /// everything is created lazily inside the state interactions.
    /// </summary>
    public IntroToMainIdea(ActivityDependencies dependencies)
        : base(dependencies)
    {
    }

    /// <summary>
    /// The attribute binds this method to state number 1. State1 is called once per interaction and
    /// handles only the case matching the current StateManager.Interaction.
    /// </summary>
    [State(1)]
    public void State1()
    {
        // Case 0 acts as a dispatcher, and cases 1 to 5 form the intro sequence. For example,
        // DataSet 1 matches none of the branches, so no redirect happens and cases 1 through 5 run
        // in order.
        switch (StateManager.Interaction)
        {
            case 0:
                
                // Dataset 2 jumps to state 10 before any asset is loaded, so none of the State1
                // intro fields are set on that path.
                if (DataSet == 2)
                {
                    StateManager.GoToState(10);
                    break;
                }
                else if (DataSet == BATS || DataSet == MAYA || DataSet==GM || DataSet==PPE)
                {
                    // This branch covers DataSet 3, 7, 8 or 9 and sends all of them to state 16.
                    StateManager.GoToState(16);
                    break;
                }
                else if(DataSet == 4)
                {
                    // Datasets 4, 5 and 6 each go to their own three-digit state: 401, 501 and 601
                    // respectively.
                    StateManager.GoToState(401);
                    break;
                }
                else if(DataSet == 5)
                {
                    StateManager.GoToState(501);
                    break;
                }
                else if (DataSet == 6)
                {
                    StateManager.GoToState(601);
                    break;
                }

                // Any dataset not listed above leaves case 0 without changing state.
                break;

            case 1:
                // This case only creates assets; nothing is positioned or played yet. That order
                // matters: cases 2 through 5 use these fields, and a null field would fail there.
                _background = InitializeGraphic("Main_background");
                _introVideo = InitializeVideo("IMIQ_intro");
                _textMainIdea = InitializeGraphic("text_mainidea");
                // The highlight sprite is created with _textMainIdea as its second argument and
                // attached as that graphic's HighlightSprite. This is the sprite that Highlight
                // and Unhighlight in case 5 act on.
                _textMainIdea.HighlightSprite = InitializeGraphic("text_mainidea_hi", _textMainIdea);
                _imiq1 = InitializeAudio("IMIQ_1");

                // _imiq44 is loaded here, but nothing in State1 plays it.
                _imiq44 = InitializeAudio("IMIQ_44");

                break;

            case 2:
                // The registration point is centered first, so the Location of (400, 300) places
                // the video's center there rather than its top-left corner.
                _introVideo.CenterRegPoint();
                _introVideo.Location = new Point(400, 300);
                // WaitFor takes what Play returns, so the state machine does not move to case 3
                // until intro playback is done.
                StateManager.WaitFor(_introVideo.Play());
                break;

            case 3:
                // The intro video is disposed only after it has finished playing, and the next
                // video is loaded in the same step so it is ready for case 4.
                _introVideo.Dispose();
                _imiqAnim1 = InitializeVideo("IMIQ_anim1");

                _background.Location = new Point(0, 0);

                break;

            case 4:
                // Unlike the intro video, this one is placed at the origin without centering, so
                // its top-left corner sits at (0, 0), the same as the background.
                _imiqAnim1.Location = new Point(0, 0);
                StateManager.WaitFor(_imiqAnim1.Play());
                break;

            case 5:
                // Disposing the video here keeps it from covering the main idea graphic that is
                // positioned next.
                _imiqAnim1.Dispose();
                _textMainIdea.Location = new Point(107, 209);

                // Press feedback comes from two handlers. PressBegan highlights the graphic and
                // PressEnded clears it, so releasing or leaving the press always removes the
                // highlight.
                _textMainIdea.PressBegan += (s, e) =>
                {
                    _textMainIdea.Highlight();
                };

                _textMainIdea.PressEnded += (s, e) =>
                {
                    _textMainIdea.Unhighlight();
                };

                // A press is the only way out of State1 on this path. It jumps straight to state
                // 2, however far the default case has advanced.
                _textMainIdea.Pressed += (s, e) =>
                {
                    StateManager.GoToState(2);
                };

                // The narration reuses the same highlight as the press handlers, so the graphic is
                // lit while _imiq1 plays and unlit when it stops.
                _imiq1.Started += (s, e) => _textMainIdea.Highlight();
                _imiq1.Stopped += (s, e) => _textMainIdea.Unhighlight();

                // The audio handlers are attached before PlayInstruction, so the Started event
                // cannot fire before its handler is in place.
                AudioManager.PlayInstruction(_imiq1);

                // The graphic is enabled only after all three press handlers are subscribed, so
                // any press it accepts already has its behavior wired.
                _textMainIdea.Enable();

                // Input is enabled last, after the instruction has been queued and the graphic
                // enabled.
                EnableUserInput(15000, false);

                break;

            // Any interaction past 5 repeats, which keeps State1 waiting until the Pressed handler
            // moves the activity to state 2.
            default:
                StateManager.RepeatInteraction();
                break;
        }
    }
}
}
