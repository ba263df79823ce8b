/*
 * Declares the data for a figurative-language lesson activity: the graphics, texts, videos, audio
 * clips, drag-and-drop slots, answer flags and numbered state constants that the activity's scenes
 * share, plus read-only test accessors and the constructor. All of it is instance state on the
 * partial class, so any other part of the class can reach the same fields. The constructor stores
 * the two injected factories and records the starting state taken from the base class's DataSet.
 * The state constants are grouped by hundreds (simile work, metaphor work, combined practice,
 * end), and within a step the correct and incorrect follow-ups use the next numbers.
 */
using System;
using Imagine.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites;
using System.Collections.Generic;

namespace Imagine.Activities.FigurativelySpeaking
{
    [ProductFeature(Product.Imagine)]
    [ActivityVisibilityAttribute(ReleaseLevel.Beta, ReleaseVisibility.Everyone)]
    public partial class FigurativelySpeaking : Activity
    {
        #region DataMembers
        //background/foreground sprites
        private IGraphic _backgroundGraphic;
        /// <summary>
        /// Every graphic field below is null until something assigns it, since nothing here
        /// initializes them; the constructor leaves them all unset.
        /// </summary>
        private IGraphic _scrollGraphic;
        private IGraphic _lambGraphic;
        private IGraphic _lambWhiteGraphic;
        private IGraphic _mirrorGraphic;
        private IGraphic _background2Graphic;
        private IGraphic _curtainGraphic;
        private IGraphic _castleGraphic;
        private IGraphic _pondIcyGraphic;
        private IGraphic _pondMirrorGraphic;
        private IGraphic _pondWavyGraphic;
        private IGraphic _skyRainGraphic;
        private IGraphic _skySunnyGraphic;
        private IGraphic _skyWindyGraphic;
        private IGraphic _smallThoughtGraphic;
        private IGraphic _classAttentionGraphic;
        private IGraphic _classLaughingGraphic;
        private IGraphic _classWritingGraphic;
        private IGraphic _paulaReadingGraphic;
        private IGraphic _paulaReportGraphic;
        private IGraphic _paulaSillyGraphic;
        private IGraphic _sideScrollGraphic;
        /// <summary>
        /// Three left and three right choice graphics; two of them are also exposed through the
        /// differently named test properties test_pondMirror and test_sunnySky.
        /// </summary>
        private IGraphic _leftChoice1Graphic;
        private IGraphic _leftChoice2Graphic;
        private IGraphic _leftChoice3Graphic;
        private IGraphic _rightChoice1Graphic;
        private IGraphic _rightChoice2Graphic;
        private IGraphic _rightChoice3Graphic;
        /// <summary>
        /// The check button has a plain graphic and a separate highlighted graphic, so they are two
        /// objects rather than one graphic with two looks.
        /// </summary>
        private IGraphic _checkButtonGraphic;
        private IGraphic _checkButtonHiGraphic;
        private IGraphic _currentLeftGraphic;
        private IGraphic _currentRightGraphic;
        private IGraphic _leftTestGraphic;
        private IGraphic _rightTestGraphic;
        private IGraphic _finalPondGraphic;
        private IGraphic _clownGraphic;
        private IGraphic _finalClownGraphic;
        private IGraphic _dividerGraphic;
        private IGraphic _topScrollGraphic;
        private IGraphic _bannerGraphic;
        private IGraphic _bulletAGraphic;
        private IGraphic _bulletBGraphic;
        private IGraphic _bulletCGraphic;
        private IGraphic _bulletDGraphic;

        //text Members
        private IText _dragOptionOneText;
        private IText _dragOptionTwoText;
        private IText _dragOptionThreeText;
        private IText _dragOptionFourText;
        private IText _dragOptionFiveText;
        private IText _simileText;
        private IText _likeText;
        private IText _asText;
        private IText _dragDropText;
        /// <summary>
        /// Three blank texts, matching in count the three blank sprites and the three entries of
        /// _slotsFull.
        /// </summary>
        private IText _blank1Text;
        private IText _blank2Text;
        private IText _blank3Text;
        private IText _whichSentenceText;
        private IText _incorrectSimileText;
        private IText _correctSimileText;
        private IText _correctMetaphorText;
        private IText _incorrectMetaphorText;
        private IText _whatDoesThisMeanText;
        private IText _quizQuestionText;
        /// <summary>
        /// Four quiz answer texts, A to D, each with its own test accessor.
        /// </summary>
        private IText _quizAText;
        private IText _quizBText;
        private IText _quizCText;
        private IText _quizDText;
        private IText _quizAnswerText;
        private IText _metaphorText;
        /// <summary>
        /// Texts for the words is, am, are, was and were, one field per form, alongside the
        /// matching _amAudio, _areAudio, _wasAudio and _wereAudio clips.
        /// </summary>
        private IText _isText;
        private IText _amText;
        private IText _areText;
        private IText _wasText;
        private IText _wereText;
        /// <summary>
        /// Second set of five drag option texts, read through test_dragOption1Text to
        /// test_dragOption5Text.
        /// </summary>
        private IText _dragOption1Text;
        private IText _dragOption2Text;
        private IText _dragOption3Text;
        private IText _dragOption4Text;
        private IText _dragOption5Text;
        /// <summary>
        /// Works with _currentWordSprite and _currentWordlocation further down; all three start
        /// unset.
        /// </summary>
        private IText _currentWordText;

        // videos
        private IVideo _video1;
        /// <summary>
        /// Video fields start null like the graphics; _metaphorVideo is declared apart from these
        /// in the colors region.
        /// </summary>
        private IVideo _video2;
        private IVideo _video4;
        private IVideo _video5;
        private IVideo _splashScreen;
        private IVideo _alertVideo;

        //audio Members   
        private IAudio _letsGoAudio;
        /// <summary>
        /// Each audio field holds one clip; none is loaded by the constructor, so each stays null
        /// until assigned.
        /// </summary>
        private IAudio _simileOneKindOrFlAudio;
        private IAudio _letsSeeExampleAudio;
        private IAudio _maryHadALambAudio;
        private IAudio _fleeceWhiteAudio;
        private IAudio _fleeceWhiteAsSnowAudio;
        private IAudio _selectHereAudio;
        private IAudio _letsReadThisSimileAudio;
        private IAudio _pondLikeMirrorAudio;
        private IAudio _tellsThatComparisonIsSimileAudio;
        private IAudio _youRememberedAudio;
        private IAudio _whatDoesSimileMeanAudio;
        private IAudio _oopsAudio;
        private IAudio _rememberAudio;
        private IAudio _letsFirstThinkMirrorsAudio;
        private IAudio _dragThreePhrasesMirrorsAudio;
        private IAudio _totheSentenceAudio;
        private IAudio _mirrorAudio;
        private IAudio _areFlatAudio;
        private IAudio _keepYouCoolAudio;
        private IAudio _showYourReflectionAudio;
        private IAudio _areFluffyAudio;
        private IAudio _areSmoothAudio;
        private IAudio _createAPictureAudio;
        private IAudio _chooseTheAudio;
        private IAudio _waterAudio;
        private IAudio _andAudio;
        private IAudio _skyAudio;
        private IAudio _makeImageAuthorWantsAudio;
        private IAudio _goodJobAudio;
        private IAudio _createdImageOfPondAudio;
        private IAudio _createdImageOfClownAudio;
        private IAudio _howIUsedSimileAudio;
        private IAudio _firstIThoughtMirrorAudio;
        private IAudio _madePictureOfPondAudio;
        private IAudio _howIUsedMetaphorAudio;
        private IAudio _firstIThoughtClownAudio;
        private IAudio _madePictureofClownAudio;
        private IAudio _alertWarningAudio;
        private IAudio _justBecauseLikeOrAsAudio;
        private IAudio _similesAreComparisonsAudio;
        private IAudio _leftFirstAudio;
        private IAudio _rightFirstAudio;
        private IAudio _whichSentenceHasSimileAudio;
        private IAudio _yesAudio;
        private IAudio _isASimileComparingMyselfAudio;
        private IAudio _toABirdAudio;
        private IAudio _thisSimileUsesLikeAudio;
        private IAudio _actuallyAudio;
        private IAudio _keepTryingAudio;
        private IAudio _leftSecondAudio;
        private IAudio _rightSecondAudio;
        private IAudio _chooseSentenceThatIsSimileAudio;
        private IAudio _toAMouseAudio;
        private IAudio _simileUsesWordAsAudio;
        private IAudio _lookForSimilesPassageAudio;
        private IAudio _onlySimileComparesTwoAudio;
        private IAudio _myDogWasLyingAudio;
        private IAudio _sheLookedGentleLambAudio;
        private IAudio _thenSomeoneKnockedAudio;
        private IAudio _startedBarkingAudio;
        private IAudio _selectSimilePassageAudio;
        private IAudio _similesAreComparisonsLikeAndAsAudio;
        private IAudio _tryAgainAudio;
        private IAudio _makeMentalImageAudio;
        private IAudio _rightAudio;
        private IAudio _meansAudio;
        private IAudio _quizAAudio;
        private IAudio _quizBAudio;
        private IAudio _weAreComparingDogLambAudio;
        private IAudio _thinkAboutHowLambAudio;
        private IAudio _makeMentalImageTryAgainAudio;
        private IAudio _chooseThisOneAudio;
        private IAudio _readThisMetaphorAudio;
        private IAudio _paulaIsAClownAudio;
        private IAudio _whatWordPaulaComparedToAudio;
        private IAudio _youNoticedAudio;
        private IAudio _paulaComparedToClownAudio;
        private IAudio _whatDoesThisMetaphorMeanAudio;
        private IAudio _keepWorkingAudio;
        private IAudio _letsFirstThinkClownsAudio;
        private IAudio _dragThreePhrasesClownsAudio;
        private IAudio _clownsAudio;
        private IAudio _makePeopleLaughAudio;
        private IAudio _doTricksAudio;
        private IAudio _areSillyAudio;
        private IAudio _createAPictureMetaphorAudio;
        private IAudio _studentsAudio;
        private IAudio _paulaAudio;
        private IAudio _metaphorsAreComparisonsAudio;
        private IAudio _toATornadoAudio;
        private IAudio _isMetaphorComparingDogAudio;
        private IAudio _isMetaphorComparingBrian;
        private IAudio _tolightingAudio;
        private IAudio _letsLookForMetaphorAudio;
        private IAudio _youMightNoticeAudio;
        private IAudio _thisMorningTeacherSaidAudio;
        private IAudio _ourClassroomIsFreezerAudio;
        private IAudio _theHeaterWasBrokenAudio;
        private IAudio _theWholeDayWasMiserableAudio;
        private IAudio _thatsAMetaphorAudio;
        private IAudio _metaphorsAreComparisonsThatSayAudio;
        private IAudio _ourClassroomWasAFreezerAudio;
        private IAudio _weAreComparingTheClassroomAudio;
        private IAudio _whatDoYouKnowAboutAFreezerAudio;
        private IAudio _anAuthorUsesMetaphorsToCompareAudio;
        private IAudio _makeMentalImageToHelpUnderstandAudio;
        private IAudio _youNowKnowtwoKindsOfFlAudio;
        private IAudio _similesAudio;
        private IAudio _thatUseTheWordsLikeAudio;
        private IAudio _theWordsLikeOrAsUsedInSimilesAudio;
        private IAudio _thatSayOneThingIsAudio;
        private IAudio _authorsUseSimilesToCompareAudio;
        private IAudio _selectTheWordSimileAudio;
        private IAudio _inSimilesThingsAreComparedUsingLikeAudio;
        private IAudio _orAsAudio;
        private IAudio _learnedAboutSimilesAudio;
        private IAudio _andMetaphorsAudio;
        private IAudio _similesMetaphorsComparisonsAudio;
        private IAudio _similiesUseLikeAudio;
        private IAudio _andMetaphors2Audio;
        private IAudio _sayThatOneThingAudio;
        private IAudio _somethingElseAudio;
        private IAudio _makeASimileAudio;
        private IAudio _byDraggingAudio;
        private IAudio _isARocketAudio;
        private IAudio _droveFastAudio;
        private IAudio _wentReallyFastAudio;
        private IAudio _isWhiteAudio;
        private IAudio _makesALoudNoiseAudio;
        private IAudio _yesSimileAudio;
        private IAudio _choosePhraseMakesSimileAudio;
        private IAudio _dontWorryYoullGetItAudio;
        private IAudio _thatsASimileAudio;
        private IAudio _nowMakeTheMetaphorAudio;
        private IAudio _inMetaphorsAudio;
        private IAudio _letsLookExample;
        private IAudio _choosePhraseMakesMetaphorAudio;
        private IAudio _selectMetaphorPassageAudio;
        private IAudio _metaphorsAudio;
        private IAudio _metaphorAudio;
        private IAudio _sayingIsDoesntMeanMetaphorAudio;
        private IAudio _whichSentenceIsMetaphorAudio;
        private IAudio _otherFormsOfThisAudio;
        private IAudio _verbAreAudio;
        private IAudio _amAudio;
        private IAudio _areAudio;
        private IAudio _wasAudio;
        private IAudio _wereAudio;
        private IAudio _anyOfTheseAudio;
        private IAudio _canBeUsedToMakeAudio;
        private IAudio _likeSimilesAudio;
        private IAudio _metaphorsDontUseAudio;
        private IAudio _selectTheWordMetaphorAudio;
        /// <summary>
        /// Sound-effect clips for clicks and for correct and incorrect answers, kept apart from the
        /// narration clips above.
        /// </summary>
        private IAudio _clickSfxAudio;
        private IAudio _correctSfxAudio;
        private IAudio _incorrectSfx2Audio;
        /// <summary>
        /// Null until an array is assigned; indexing it through _dragSentenceArrayIndex before then
        /// throws a NullReferenceException.
        /// </summary>
        private IAudio[] _dragSentenceAudioArray;
        /// <summary>
        /// An int field, so it starts at zero and points at the first array element once the array
        /// exists.
        /// </summary>
        private int _dragSentenceArrayIndex;
        /// <summary>
        /// Also starts at zero; being a plain field, its count lasts for the life of the activity
        /// unless reset.
        /// </summary>
        private int _dragAndDropCounter;

        //Strings
        private string _simileOrMetaphor;

        //Factory Highlighter Members. 
        private readonly IAudioSyncHighlighterFactory _audioSyncHighlighterFactory;
        /// <summary>
        /// Not readonly, unlike its factory, so it can be replaced after construction.
        /// </summary>
        private IAudioSyncHighlighter _highlighter;
        /// <summary>
        /// Readonly and assigned once from the constructor argument.
        /// </summary>
        private readonly ISelectableTextFactory _paragraphTextFactory;
        /// <summary>
        /// Selectable texts start null; the factory stored above is not called in the constructor.
        /// </summary>
        private ISelectableText _maryHadALambText;
        private ISelectableText _selectWhatWordText;
        private ISelectableText _secondHalfText;
        private ISelectableText _simileSelectText;

        //Locations
        private ISprite _currentWordSprite;
        /// <summary>
        /// Sprites for the drag area and the three blank positions; the blank sprites are exposed
        /// to tests as test_blankSpaceOne to test_blankSpaceThree.
        /// </summary>
        private ISprite _recDragAreaSprite;
        private ISprite _recBlankText1Sprite;
        private ISprite _recBlankText2Sprite;
        private ISprite _recBlankText3Sprite;
        /// <summary>
        /// Point fields get default values until assigned.
        /// </summary>
        private Point _currentWordlocation;
        private Point _largeScrollPoint;

        //Booleans
        private bool _leftCorrect;
        private bool _rightCorrect;
        private bool _secondTry;
        private bool _finalTry;

        //Lists
        private List<bool> _slotsFull = new List<bool> { false, false, false };
        /// <summary>
        /// Starts as an empty list, not null, so adding to it or counting it is valid before
        /// anything is stored.
        /// </summary>
        private List<String> _inCorrectSentencesList = new List<string>();


        //ints
        protected const int SplashSceenState = 1;
        /// <summary>
        /// Simile states run from 100 to 190; each step's base value ends in zero and its
        /// follow-ups take the next numbers.
        /// </summary>
        protected const int IntroSimileState = 100;
        protected const int MentalImageState = 110;
        protected const int MentalImageState2 = 111;
        protected const int SimileExampleState = 120;
        protected const int SelectedSimileExampleState = 121;
        protected const int SimileLikeAsState = 130;
        protected const int SimileTextSelectedState = 131;
        /// <summary>
        /// Worked example of the numbering: the base step is 140, the correct follow-up 141 and the
        /// incorrect one 142.
        /// </summary>
        protected const int SimileWhatWordState = 140;
        protected const int SimileWhatWordCorrectState = 141;
        protected const int SimileWhatWordIncorrectState = 142;
        protected const int LikeMirrorState = 150;
        protected const int LikeMirrorPlayAudioState = 151;
        protected const int IntroCreateSimilePictureState = 160;
        protected const int CreateSimilePictureState = 161;
        protected const int DoneCreateSimilePictureState = 162;
        protected const int RecapMirrorAndPondState = 163;
        protected const int AlertWarningState = 164;
        /// <summary>
        /// Two rounds share one decade: round one uses 170 to 172 and round two 173 to 175, each as
        /// base, correct, incorrect.
        /// </summary>
        protected const int WhichSentenceIsSimile1State = 170;
        protected const int WhichSentenceIsSimile1CorrectState = 171;
        protected const int WhichSentenceIsSimile1IncorrectState = 172;
        protected const int WhichSentenceIsSimile2State = 173;
        protected const int WhichSentenceIsSimile2CorrectState = 174;
        protected const int WhichSentenceIsSimile2IncorrectState = 175;
        /// <summary>
        /// The second-half step and the quiz share the 180s: 180 to 183 for the second half (one
        /// correct and two incorrect values), then 184 to 187 for the quiz with the same layout.
        /// </summary>
        protected const int SimileSecondHalfState = 180;
        protected const int SimileSecondHalfCorrectState = 181;
        protected const int SimileSecondHalfIncorrect1State = 182;
        protected const int SimileSecondHalfIncorrect2State = 183;
        protected const int SimileQuizState = 184;
        protected const int SimileQuizCorrectState = 185;
        protected const int SimileQuizIncorrect1State = 186;
        protected const int SimileQuizIncorrect2State = 187;
        protected const int SimileWrapUpState = 190;
        /// <summary>
        /// Metaphor states follow the simile pattern but not at a fixed offset; for example the
        /// which-sentence rounds are 170 to 175 for simile and 250 to 255 for metaphor.
        /// </summary>
        protected const int IntroMetaphorState = 200;
        protected const int MetaphorIsState = 210;
        protected const int MetaphorUseIsState = 211;
        protected const int MetaphorWhatWordState = 220;
        protected const int MetaphorWhatWordCorrectState = 221;
        protected const int MetaphorWhatWordIncorrectState = 222;
        protected const int LikeClownState = 230;
        protected const int LikeClownPlayAudioState = 231;
        protected const int IntroCreateMetaphorPictureState = 240;
        protected const int CreateMetaphorPictureState = 241;
        protected const int DoneCreateMetaphorPictureState = 242;
        /// <summary>
        /// 243 and 244 repeat the simile recap and alert pair at 163 and 164.
        /// </summary>
        protected const int RecapClownAndPaulaState = 243;
        protected const int AlertWarningMetaphorState = 244;
        protected const int WhichSentenceIsMetaphor1State = 250;
        protected const int WhichSentenceIsMetaphor1CorrectState = 251;
        protected const int WhichSentenceIsMetaphor1IncorrectState = 252;
        protected const int WhichSentenceIsMetaphor2State = 253;
        protected const int WhichSentenceIsMetaphor2CorrectState = 254;
        protected const int WhichSentenceIsMetaphor2IncorrectState = 255;
        protected const int MetaphorSecondHalfState = 260;
        protected const int MetaphorSecondHalfCorrectState = 261;
        protected const int MetaphorSecondHalfIncorrect1State = 262;
        protected const int MetaphorSecondHalfIncorrect2State = 263;
        protected const int MetaphorQuizState = 264;
        protected const int MetaphorQuizCorrectState = 265;
        protected const int MetaphorQuizIncorrect1State = 266;
        protected const int MetaphorQuizIncorrect2State = 267;
        protected const int MetaphorWrapUpState = 270;
        /// <summary>
        /// 280 and 290 sit after the metaphor wrap-up at 270 and before the combined block.
        /// </summary>
        protected const int TwoKindsOfFigurativeLanguageState = 280;
        protected const int MetaphorsOtherFormsState = 290;
        /// <summary>
        /// Combined simile and metaphor states start at 300; the drag-and-drop steps use base,
        /// correct, incorrect at 320 to 322 and 330 to 332.
        /// </summary>
        protected const int IntroMetaphorAndSimileState = 300;
        protected const int SimileAndMetaphoreState = 310;
        protected const int SimileDragAndDropState = 320;
        protected const int SimileDragAndDropCorrectState = 321;
        protected const int SimileDragAndDropIncorrectState = 322;
        protected const int MetaphorDragAndDropState = 330;
        protected const int MetaphorDragAndDropCorrectState = 331;
        protected const int MetaphorDragAndDropIncorrectState = 332;
        protected const int ReadPhraseState = 340;
        /// <summary>
        /// Set far above every other state value, so it is greater than all of them.
        /// </summary>
        protected const int EndState = 1000;

        /// <summary>
        /// Private by default since no access modifier is given; usable anywhere in this partial
        /// class. With width 800 and height 600 the ratio is 4:3.
        /// </summary>
        const int ActivityHeight = 600;
        const int ActivityWidth = 800;



        /// <summary>
        /// Readonly int copied from DataSet in the constructor, so it keeps the value DataSet had
        /// at that moment even if DataSet later changes.
        /// </summary>
        private readonly int _startPoint;


        // colors 
        private Color _defaultHighlightColor;
        /// <summary>
        /// Declared among the colors but typed as a video; like the other videos it starts null.
        /// </summary>
        private IVideo _metaphorVideo;
        #endregion
        #region Test Members
        /// <summary>
        /// The properties in this region only have getters, so tests can read the private
        /// references but cannot reassign the fields, although they can still act on the objects
        /// returned.
        /// </summary>
        protected int test_startPoint
        {
            get { return _startPoint; }
        }
        protected ISelectableText test_maryHadALambText
        {
            get { return _maryHadALambText; }
        }
        protected ISelectableText test_simileSelectText
        {
            get { return _simileSelectText; }
        }
        protected ISelectableText test_selectWhatWordText
        {
            get { return _selectWhatWordText; }
        }
        protected IText test_dragOptionOneText
        {
            get { return _dragOptionOneText; }
        }
        protected IText test_dragOptionTwoText
        {
            get { return _dragOptionTwoText; }
        }
        protected IText test_dragOptionThreeText
        {
            get { return _dragOptionThreeText; }
        }
        protected IText test_dragOptionFourText
        {
            get { return _dragOptionFourText; }
        }
        protected IText test_dragOptionFiveText
        {
            get { return _dragOptionFiveText; }
        }
        protected ISprite test_blankSpaceOne
        {
            get { return _recBlankText1Sprite; }
        }
        protected ISprite test_blankSpaceTwo
        {
            get { return _recBlankText2Sprite; }
        }
        protected ISprite test_blankSpaceThree
        {
            get { return _recBlankText3Sprite; }
        }
        /// <summary>
        /// Returns _leftChoice3Graphic, the same object as test_leftChoice3Graphic, under another
        /// name.
        /// </summary>
        protected IGraphic test_pondMirror
        {
            get { return _leftChoice3Graphic; }
        }
        /// <summary>
        /// Returns _rightChoice1Graphic, the same object as test_rightChoice1Graphic.
        /// </summary>
        protected IGraphic test_sunnySky
        {
            get { return _rightChoice1Graphic; }
        }
        /// <summary>
        /// Exposes only the plain check button; the highlighted graphic has no accessor.
        /// </summary>
        protected IGraphic test_checkButton
        {
            get { return _checkButtonGraphic; }
        }
        protected IText test_correctSimile
        {
            get { return _correctSimileText; }
        }
        protected IText test_incorrectSimile
        {
            get { return _incorrectSimileText; }
        }
        /// <summary>
        /// Null until assigned, like the other selectable texts, since the constructor creates
        /// none.
        /// </summary>
        protected ISelectableText test_secondHalfText
        {
            get { return _secondHalfText; }
        }
        protected IText test_quizAText
        {
            get { return _quizAText; }
        }
        protected IText test_quizBText
        {
            get { return _quizBText; }
        }
        protected IText test_quizCText
        {
            get { return _quizCText; }
        }
        protected IText test_quizDText
        {
            get { return _quizDText; }
        }
        protected IGraphic test_leftChoice1Graphic
        {
            get { return _leftChoice1Graphic; }
        }
        protected IGraphic test_leftChoice2Graphic
        {
            get { return _leftChoice2Graphic; }
        }
        protected IGraphic test_leftChoice3Graphic
        {
            get { return _leftChoice3Graphic; }
        }
        protected IGraphic test_rightChoice1Graphic
        {
            get { return _rightChoice1Graphic; }
        }
        protected IGraphic test_rightChoice2Graphic
        {
            get { return _rightChoice2Graphic; }
        }
        protected IGraphic test_rightChoice3Graphic
        {
            get { return _rightChoice3Graphic; }
        }
        protected IText test_dragOption1Text
        {
            get { return _dragOption1Text; }
        }
        protected IText test_dragOption2Text
        {
            get { return _dragOption2Text; }
        }
        protected IText test_dragOption3Text
        {
            get { return _dragOption3Text; }
        }
        protected IText test_dragOption4Text
        {
            get { return _dragOption4Text; }
        }
        protected IText test_dragOption5Text
        {
            get { return _dragOption5Text; }
        }
        /// <summary>
        /// Returns the drag area sprite, which has no value until assigned.
        /// </summary>
        protected ISprite test_recDragAreaSprite
        {
            get { return _recDragAreaSprite; }
        }
        protected IText test_metaphorText
        {
            get { return _metaphorText; }
        }
        protected IText test_correctMetaphorText
        {
            get { return _correctMetaphorText; }
        }
        protected IText test_incorrectMetaphorText
        {
            get { return _incorrectMetaphorText; }
        }
        /// <summary>
        /// Returns the background graphic field as it stands, null before assignment.
        /// </summary>
        protected IGraphic test_backgroundGraphic
        {
            get { return _backgroundGraphic; }
        }
        protected IGraphic test_scrollGraphic
        {
            get { return _scrollGraphic; }
        }
        #endregion
      
        /// <summary>
        /// Passes dependencies to the Activity base constructor, which runs before this body, so
        /// base members such as DataSet can be read below.
        /// </summary>
        public FigurativelySpeaking(ActivityDependencies dependencies, ISelectableTextFactory paragraphTextFactory, IAudioSyncHighlighterFactory audioSyncHighlighterFactory)
            : base(dependencies)
        {
           // Both factories must be stored here because their fields are readonly and cannot be
           // set later.
           _paragraphTextFactory = paragraphTextFactory; 
           _audioSyncHighlighterFactory = audioSyncHighlighterFactory;

           // Copies DataSet into the readonly start value; test_startPoint returns this copy.
           _startPoint = DataSet;
           
        }

    }
}
