/*
 * Runs a reading activity as a chain of numbered states. It plays an intro, reads story pages
 * aloud while highlighting each word, and has the student drag word buttons into the blanks of
 * sentences taken from those pages. It then directs attention to the finished sentences, animates
 * words from the dataset, and ends on a sign and a flashing nav bar button, with an optional
 * pronouns video. Each state method switches on StateManager.Interaction to split its work into
 * steps: load media, place it, then play it behind StateManager.WaitFor. Audio cue points, button
 * presses and AudioManager start and stop events drive the highlighting, answer checking and
 * flashing between steps. Shared counters such as _storyPageIndex, _currentWordIndex and
 * _currentWordAnimationIndex carry progress from one state pass to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using Imagine.Activities.TimeSeekers;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Extensions;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Framework;

#pragma warning disable 0067
#pragma warning disable 0108

namespace Imagine.Activities.TimeSeekers
{
    /// <summary>
    /// Each [State] method is bound to one of the numbers below. Transitions happen only through
    /// StateManager.GoToState calls in the states, button handlers and OnMoveOnButton.
    /// </summary>
    [ProductFeature(Product.AdventureLearning)]
    [ActivityVisibility(ReleaseLevel.Alpha)]
    public class TimeSeekers : Activity
    {

        /// <summary>
        /// State numbers used both in the [State] attributes and in GoToState calls, so a change
        /// here must keep the two in step.
        /// </summary>
        protected const int IntroStateNum = 1;
        protected const int ReadAStoryStateNum = 2;
        protected const int FillInTheBlankStateNum = 3;
        protected const int ReadLineStateNum = 4;
        protected const int ChooseAWordStateNum = 5;
        protected const int IncorrectWordStateNum = 6;
        protected const int CorrectWordStateNum = 7;
        protected const int DirectingToNoticeStateNum = 8;
        protected const int AnimateFirstTextState = 9;
        protected const int SecondNoticeStateNum = 10;
        protected const int AnimateSecondTextsState = 11;
        protected const int DirectingToNoticeEndStateNum = 12;
        protected const int PronounsVideoStateNum = 13;

        /// <summary>
        /// Set once in Init; every state reads its story pages, layout tables, sign strings and
        /// animated-word lists from _datasetData.
        /// </summary>
        private TimeSeekersDataProvider _dataProvider;
        private TimeSeekersDatasetData _datasetData;
        private IVideo _introVideo;
        private IGraphic _watchScreen;
        private IAnimation _leoSign1;
        private IText _leoSign1Text;
        private IAudio _leoSignSfx;
        private IAudio _todayExploreSomethingInEnglish;
        private AudioSequence _topic;

        /// <summary>
        /// 1-based index of the current story page group: IntroState sets it to 1, and ReadAStory
        /// subtracts 1 to index StoryPageGroups and treats 1 as the first pass.
        /// </summary>
        private int _storyPageIndex;
        /// <summary>
        /// Position in the current page's joined text of the next word to highlight; advanced by
        /// each story cue point and reset to 0 only when the next button is pressed.
        /// </summary>
        private int _storyWordHighlightIndex;
        private IText _storyPageText;
        private IGraphic _storyPageIllustration;
        private IGraphic _storyShadow;
        private IGraphic _storyNextPageButtonShadow;
        private IButtonSprite _storyNextPageButton;
        private AudioSequence _storyPageAudio;
        private IAudio _firstLetsLookAtThisStory;
        private IAudio _clickHereToGoOn;

        /// <summary>
        /// Story page group shown now; its pages are joined into one text and one audio sequence.
        /// </summary>
        private TimeSeekersStoryPageGroup _storyPageData;

        /// <summary>
        /// Count of cue points reached in the current blank sentence's audio, used as the word
        /// index to highlight; reset to 0 whenever that audio stops so a replay starts from the
        /// first word.
        /// </summary>
        private int _lineWordsHighlighted;

        /// <summary>
        /// Index shared by _pagesWithBlanks and _blankSentences, which line up because the
        /// sentences are built from the pages in the same order.
        /// </summary>
        private int _currentWordIndex;
        private IParticleSystem _screenTrans;
        private IGraphic _watchBlanks;
        private IAudio _screenTransSfx;
        private IAudio _youllFillInTheBlanks;
        private IAudio _putRightAnswerInBlank;
        private IAudio _sentenceAudio;
        private IAudio _correctSfx;
        private IAudio _incorrectSfx;
        private IAudio _clickHere;

        /// <summary>
        /// Targets for the second set of animated words: two columns at x 100 and 470, three rows.
        /// Entry n goes to position n, so TextsToAnimate2 can hold at most six words before the
        /// array index runs out.
        /// </summary>
        private readonly Point[] _noticeWordPositions = {
            new Point(100, 320),
            new Point(470, 320),
            new Point(100, 390),
            new Point(470, 390),
            new Point(100, 460),
            new Point(470, 460)
        };

        /// <summary>
        /// Point where each animated word is placed before it is scaled.
        /// </summary>
        private readonly Point _noticeWordCenterPoint = new Point(330, 400);

        /// <summary>
        /// Every page from every group whose TextWithBlank is not "n/a", flattened in dataset
        /// order; one blank sentence and one ReadLine pass per entry.
        /// </summary>
        private List<TimeSeekersStoryPage> _pagesWithBlanks;

        private List<BlankSentence> _blankSentences;
        /// <summary>
        /// Exposes the blank sentences to derived classes; the list is null until FillInTheBlank's
        /// first step builds it.
        /// </summary>
        protected List<BlankSentence> test_blankSentences
        {
            get { return _blankSentences; }
        }
        /// <summary>
        /// One button per distinct correct word, shuffled, so its order does not match
        /// _blankSentences.
        /// </summary>
        private List<BlankButton> _blankButtons;
        protected List<BlankButton> test_blankButtons
        {
            get { return _blankButtons; }
        }

        /// <summary>
        /// RGB colour applied to the story text for cue-point word highlighting.
        /// </summary>
        private readonly QuaviTix.Color _highlightColor = new QuaviTix.Color(219, 74, 46);

        /// <summary>
        /// Position in TextsToAnimate2 of the word being animated; reset to 0 in SecondNoticeState
        /// and also used to pick the word's target from _noticeWordPositions.
        /// </summary>
        private int _currentWordAnimationIndex;
        private IAudio _reward;
        private IAudio _ohLookAtThis;
        private IAudio _notice1;
        private IAudio _notice2;
        private IAudio _notice2B;
        private IAudio _notice3;
        private IText _textToAnimate1;
        private IAudio _textToAnimate1Audio;
        private IText _textToAnimate2;
        private IAudio _textToAnimate2Audio;
        private IAnimation _leoSign2;
        private IText _leoSign2Text;
        /// <summary>
        /// Holds every word animated in AnimateSecondTexts so they stay on screen together and
        /// CleanupForLeo can dispose all of them; created on the first pass only.
        /// </summary>
        private List<IText> _secondAnimatedTexts;
        protected IButtonSprite test_storyNextPageButton
        {
            get { return _storyNextPageButton; }
        }

        private IVideo _pronounVideo;

        /// <summary>
        /// All wiring is left to the Activity base class; the activity's own data is loaded in
        /// Init.
        /// </summary>
        public TimeSeekers(ActivityDependencies dependencies)
            : base(dependencies)
        {
        }

        /// <summary>
        /// Builds the data provider over DynamicDataProvider and loads the dataset for DataSet; the
        /// states index into _datasetData without null checks, so they depend on this having run.
        /// </summary>
        protected override void Init()
        {
            _dataProvider = new TimeSeekersDataProvider(DynamicDataProvider);
            _datasetData = _dataProvider.GetDatasetData(DataSet);
        }

        /// <summary>
        /// Intro: plays the intro video, the English greeting, then the sign animation with its
        /// text and the topic audio, and hands over to the story with _storyPageIndex set to 1.
        /// </summary>
        [State(IntroStateNum)]
        public void IntroState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // First-time students get the long intro video, everyone else the short one.
                    _introVideo = InitializeVideo(IsFirstTimeEver ? "TS_intro_long" : "TS_intro_short");
                    _watchScreen = InitializeGraphic("TS_watch_story");
                    _leoSign1 = InitializeAnimation("TS_leosign1");
                    _leoSign1Text = InitializeText(_datasetData.LeoSignString1);
                    _leoSignSfx = InitializeAudio("TS_leo_sign_sfx", AudioType.Sfx, AudioRequirement.Mandatory, true);
                    // The topic is always played as the Effective clip; when the student's L1 and
                    // L2 differ, the Recommended clip is appended so both play in sequence.
                    var sequence = new List<IAudio>
                                   {
                                       InitializeAudio("TS_topic", AudioType.Effective, AudioRequirement.Mandatory, true)
                                   };
                    if (Student.L1 != Student.L2)
                    {
                        sequence.Add(InitializeAudio("TS_topic", AudioType.Recommended, AudioRequirement.Mandatory, true));
                    }
                    _topic = new AudioSequence(sequence.ToArray());
                    _todayExploreSomethingInEnglish = InitializeAudio("TS1_1", AudioType.English, AudioRequirement.Mandatory, true);
                    break;
                case 1:
                    _introVideo.Location = Point.Origin;
                    _introVideo.ZIndex = 1;
                    _leoSign1.Location = Point.Origin;
                    _watchScreen.Location = Point.Origin;
                    // Starting near transparent lets the FadeIn in step 5 bring the text in after
                    // the sign has played.
                    _leoSign1Text.Opacity = 0.01f;
                    _leoSign1Text.TextAlignment = TextAlignment.Center;
                    _leoSign1Text.FontSize = 30;
                    _leoSign1Text.Width = 164;
                    // Registration point is centred before placing and rotating so the -23 degree
                    // turn about Z pivots on the text's middle at (227, 126).
                    _leoSign1Text.CenterRegPoint();
                    _leoSign1Text.Location = new Point(227, 126);
                    _leoSign1Text.Rotate(-23, true, Axis.Z);
                    break;
                case 2:
                    StateManager.WaitFor(_introVideo.Play());
                    break;
                case 3:
                    // The video is released once playback has been waited on, before the next
                    // instruction starts.
                    _introVideo.Dispose();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_todayExploreSomethingInEnglish, false));
                    break;
                case 4:
                    AudioManager.PlaySfx(_leoSignSfx, 0.5f, false);
                    StateManager.WaitFor(_leoSign1.Play(true));
                    break;
                case 5:
                    // The fade and the topic audio are both registered as waits in this step.
                    StateManager.WaitFor(_leoSign1Text.FadeIn(500));
                    StateManager.WaitFor(AudioManager.PlayInstruction(_topic, false));
                    break;
                case 6:
                    StateManager.WaitFor(_leoSign1.FadeOut(1000));
                    break;
                case 7:
                    // ReadAStory reads 1 as the first page, which creates the shared shadow, arrow
                    // button and instructions, so this must be set before the state change.
                    _storyPageIndex = 1;
                    _leoSign1.Dispose();
                    _leoSign1Text.Dispose();
                    StateManager.GoToState(ReadAStoryStateNum);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Shows one story page group per pass and is re-entered by NextButtonPressed for each
        /// further group. The arrow button, shadows and instructions are made once on the first
        /// group and reused; the text, illustration and audio are rebuilt for each group.
        /// </summary>
        [State(ReadAStoryStateNum)]
        public void ReadAStory()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    if (_storyPageIndex == 1)
                    {
                        _storyShadow = InitializeGraphic("TS_storypage_shadow");
                        _storyNextPageButtonShadow = InitializeGraphic("TS_arrowbutton_shadow");
                        _storyNextPageButton = InitializeButtonSprite("TS_arrow_hi", null, "TS_arrow");
                        _firstLetsLookAtThisStory = InitializeAudio("TS1_2", AudioType.English, AudioRequirement.Mandatory, true);
                        _clickHereToGoOn = InitializeAudio("TS1_3", AudioType.English, AudioRequirement.Mandatory, true);
                    }
                    // Groups are 1-based in _storyPageIndex, so index 1 reads StoryPageGroups[0].
                    _storyPageData = _datasetData.StoryPageGroups[_storyPageIndex - 1];
                    // Only the first page's illustration is shown for the whole group.
                    _storyPageIllustration = InitializeGraphic(_storyPageData.StoryPages[0].Illustration);
                    _storyPageText = InitializeText(String.Join(" ", _storyPageData.StoryPages.Select(page => page.Text).ToArray()), 30);
                    // One audio clip per page, played in page order, so the cue points of all
                    // clips step through the joined text in one run.
                    _storyPageAudio = new AudioSequence(_storyPageData.StoryPages.Select(page => InitializeAudio(page.SentenceAudio, AudioType.Effective, AudioRequirement.Mandatory, true)).ToArray());
                    break;
                case 1:
                    if (_storyPageIndex == 1)
                    {
                        _storyShadow.Location = new Point(157, 59);
                        _storyNextPageButtonShadow.Location = new Point(619, 251);
                        _storyNextPageButton.Location = new Point(644, 251);
                        _storyNextPageButton.Gray();
                        // Subscribed only on the first pass, since the same button object is kept
                        // for every group.
                        _storyNextPageButton.Pressed += NextButtonPressed;
                    }
                    // Layout tables Widths, FontSizes and TextLocations are indexed by group
                    // position, and only their first entry is used.
                    var index = _datasetData.StoryPageGroups.IndexOf(_storyPageData);
                    _storyPageText.Height = 430;
                    _storyPageText.Width = _datasetData.Widths[index][0];
                    _storyPageText.FontSize = _datasetData.FontSizes[index][0];
                    _storyPageText.Location = _datasetData.TextLocations[index][0];
                    _storyPageText.VerticalContentAlignment = VerticalContentAlignment.Top;
                    _storyPageText.TextAlignment = TextAlignment.Left;

                    _storyPageText.SetHighlightColor(_highlightColor);
                    _storyPageText.WordWrap = true;
                    _storyPageIllustration.Location = new Point(180, 59);
                    break;
                case 2:
                    // Cuts any sound effect still playing, such as the sign sound from the intro,
                    // before the story audio starts.
                    AudioManager.InterruptSfxChannel();
                    if (_storyPageIndex == 1)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_firstLetsLookAtThisStory, false));
                    }
                    break;
                case 3:
                    if (_storyPageIndex == 1)
                    {
                        StateManager.WaitFor(Delay(1000));
                    }
                    break;
                case 4:
                    // Handlers are attached to the freshly created clips of this group; each cue
                    // point highlights one more word, and the sequence stopping clears the
                    // highlight.
                    foreach (var audio in _storyPageAudio.Audios)
                    {
                        audio.CuePointReached += StoryCuePointReached;
                    }
                    _storyPageAudio.Stopped += StoryPageAudio_Stopped;
                    // The state waits for the whole page read-aloud before enabling the arrow.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_storyPageAudio, false));
                    break;
                case 5:
                    // The arrow stays grey and inactive until the page has been read once.
                    _storyNextPageButton.Ungray();
                    _storyNextPageButton.Enable();
                    break;
                case 6:
                    if (_storyPageIndex == 1)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_clickHereToGoOn, false));
                    }
                    break;
                case 7:
                    // Input is opened only after the read-aloud and the first-page prompt, and
                    // "TS1_3" becomes the instruction to repeat. When that clip plays,
                    // AudioManager_AudioStarted makes the arrow flash.
                    EnableUserInput(15000);
                    AudioManager.SetLastInstruction(_clickHereToGoOn);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Each cue point moves the highlight to the next word: it clears the previous highlight,
        /// splits the current text into words, strips markup and edge punctuation from the word at
        /// _storyWordHighlightIndex, and highlights that instance. The count of cue points across
        /// the group's audio must not exceed the number of words, or the index runs past the end of
        /// pageWords.
        /// </summary>
        private void StoryCuePointReached(object sender, CuePointReachedEventArgs e)
        {
            _storyPageText.Unhighlight();
            var pageWords = _storyPageText.GetText().SplitWords();
            var word = pageWords[_storyWordHighlightIndex].StripHtmlFormatting().StripBeginningAndEndingPunctuation();
            var count = 1;
            // Counts earlier occurrences so HighlightText targets the right instance of a repeated
            // word, e.g. the third "the" gets count 3. Earlier words are stripped the same way
            // before comparing, so a copy carrying punctuation or markup is counted.
            for (var i = 0; i < _storyWordHighlightIndex; i++)
            {
                // The comparison is case-sensitive, so "The" and "the" are counted as different
                // words.
                if (pageWords[i].StripHtmlFormatting().StripBeginningAndEndingPunctuation() == word)
                {
                    count++;
                }
            }
            // Advanced before highlighting so the next cue point targets the following word; the
            // count runs across all pages in the group because their texts are joined.
            _storyWordHighlightIndex++;
            _storyPageText.HighlightText(word, count, false, true, true, 0);
        }

        /// <summary>
        /// Closes input and resets the word counter, then either shows the next group or moves on
        /// to the blanks. Example with three groups: at index 1 or 2 the page media is disposed and
        /// ReadAStory is re-entered with the index raised; at index 3 the test 3 &lt; 3 fails and
        /// FillInTheBlank follows, leaving the last page's media for CleanUpStoryMedia.
        /// </summary>
        private void NextButtonPressed(object sender, PressEventArgs args)
        {
            DisableUserInput(true);
            _storyWordHighlightIndex = 0;
            if (_storyPageIndex < _datasetData.StoryPageGroups.Count)
            {
                _storyPageIllustration.Dispose();
                _storyPageText.Dispose();
                StateManager.GoToState(ReadAStoryStateNum);
                // ReadAStory's first step reads this raised value to load the next group.
                _storyPageIndex++;
            }
            else
            {
                StateManager.GoToState(FillInTheBlankStateNum);
            }
        }

        /// <summary>
        /// Clears any word still highlighted once the group's audio sequence stops.
        /// </summary>
        void StoryPageAudio_Stopped(object sender, AudioSequenceEventArgs e)
        {
            _storyPageText.Unhighlight();
        }

        /// <summary>
        /// Builds the fill-in-the-blank screen: one BlankSentence per page with a blank, one
        /// shuffled word button per distinct correct word, a lens-flare transition, then the
        /// instruction, before handing the first sentence to ReadLine.
        /// </summary>
        [State(FillInTheBlankStateNum)]
        public void FillInTheBlank()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _pagesWithBlanks = _datasetData.StoryPageGroups.SelectMany(storyPage => storyPage.StoryPages).Where(page => page.TextWithBlank != "n/a").ToList();
                    _screenTrans = InitializeParticleSystem("LensFlare");
                    _screenTransSfx = InitializeAudio("TS_screen_trans_sfx", AudioType.Sfx, AudioRequirement.Mandatory, true);
                    _watchBlanks = InitializeGraphic("TS_watch_blanks");
                    _blankSentences = _pagesWithBlanks.Select(page => new BlankSentence(InitializeText(page.TextWithBlank), page.CorrectWord, page.WordsToHighlight, Factory.RectangleFactory)).ToList();
                    _blankButtons = new List<BlankButton>();
                    // Several pages may share a correct word, but only one button is made per
                    // word, using the first such page's WordListAudio. For example, correct words
                    // "he", "she", "he" give two buttons.
                    for (var i = 0; i < _pagesWithBlanks.Count; i++)
                    {
                        var page = _pagesWithBlanks[i];
                        var wordAlreadyIn = false;
                        for (var j = 0; j < _blankButtons.Count; j++)
                        {
                            if (_blankButtons[j].Word == page.CorrectWord)
                            {
                                wordAlreadyIn = true;
                            }
                        }
                        if (!wordAlreadyIn)
                        {
                            _blankButtons.Add(new BlankButton(
                                InitializeGraphic("TS_blank_button"),
                                InitializeGraphic("TS_blank_button_hi"),
                                InitializeGraphic("TS_blank_button_dim"),
                                InitializeAudio(page.WordListAudio, AudioType.Effective, AudioRequirement.Mandatory, true),
                                InitializeText(page.CorrectWord),
                                Factory.RectangleFactory));
                        }
                    }
                    // Shuffled so button order does not reveal which sentence each word belongs
                    // to.
                    _blankButtons.Shuffle(RandomFactory);
                    _youllFillInTheBlanks = InitializeAudio("TS1_4", AudioType.Recommended, AudioRequirement.Mandatory, true);
                    break;
                case 1:
                    _screenTrans.Location = new Point(400, 300);
                    _screenTrans.ZIndex = SecondNoticeStateNum;
                    break;
                case 2:
                    // The transition sound is waited on while the particle effect plays in the
                    // same step.
                    StateManager.WaitFor(AudioManager.PlaySfx(_screenTransSfx, 0.5f, false));
                    _screenTrans.Play();
                    break;
                case 3:
                    // Story media from the last page and the story backdrop are released here,
                    // since NextButtonPressed keeps them on the final group.
                    CleanUpStoryMedia();
                    _watchBlanks.Location = Point.Origin;
                    // Sentences are initialized before LayoutBlankSentences reads their heights.
                    for (var i = 0; i < _blankSentences.Count; i++)
                    {
                        _blankSentences[i].Initialize();
                    }
                    LayoutBlankSentences();
                    for (var i = 0; i < _blankButtons.Count; i++)
                    {
                        _blankButtons[i].Initialize();
                        // Buttons sit in rows of four, 168 apart, starting at x 75; the first four
                        // at y 340, the rest at y 455. For example, i = 5 gives (243, 455). From i
                        // = 8 on, x repeats and y stays 455.
                        _blankButtons[i].Location = new Point(75 + i % 4 * 168, i < 4 ? 340 : 455);
                        // PressBegan speaks the button's word; PressEnded checks whether it was
                        // dropped on a blank.
                        _blankButtons[i].PressBegan += WordButtonPressBegan;
                        _blankButtons[i].PressEnded += WordButtonPressEnded;
                    }
                    StateManager.WaitFor(Delay(1000));
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_youllFillInTheBlanks, false));
                    break;
                case 5:
                    _screenTrans.Dispose();
                    // Starts the ReadLine and CorrectWord loop at the first blank sentence.
                    _currentWordIndex = 0;
                    StateManager.GoToState(ReadLineStateNum);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        private void CleanUpStoryMedia()
        {
            _storyPageIllustration.Dispose();
            _storyPageText.Dispose();
            _storyNextPageButton.Dispose();
            _storyShadow.Dispose();
            _storyNextPageButtonShadow.Dispose();
            _watchScreen.Dispose();
        }

        /// <summary>
        /// Reads the current blank sentence aloud with word highlighting, makes that sentence
        /// replay its audio when pressed, then goes to ChooseAWord. A fresh audio object is made
        /// for each sentence, so the handlers are attached to it on every pass.
        /// </summary>
        [State(ReadLineStateNum)]
        public void ReadLine()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _sentenceAudio = InitializeAudio(_pagesWithBlanks[_currentWordIndex].SentenceAudio, AudioType.Effective, AudioRequirement.Mandatory, true);
                    break;
                case 1:
                    _sentenceAudio.Started += SentenceAudioStarted;
                    _sentenceAudio.CuePointReached += LineCuePointReached;
                    _sentenceAudio.Stopped += SentenceAudioStopped;
                    _blankSentences[_currentWordIndex].Pressed += BlankSentencePressed;
                    StateManager.WaitFor(AudioManager.PlayInstruction(_sentenceAudio, false));
                    break;
                case 2:
                    StateManager.GoToState(ChooseAWordStateNum);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Clears any earlier highlight state on the sentence when its audio begins, including on
        /// replays.
        /// </summary>
        private void SentenceAudioStarted(object sender, AudioEventArgs audioEventArgs)
        {
            _blankSentences[_currentWordIndex].ResetHighlight();
        }

        /// <summary>
        /// Resets the cue counter and clears the highlight so the next play starts from word 0.
        /// </summary>
        private void SentenceAudioStopped(object sender, AudioEventArgs audioEventArgs)
        {
            _lineWordsHighlighted = 0;
            _blankSentences[_currentWordIndex].Unhighlight();
        }

        /// <summary>
        /// The n-th cue point highlights word n of the current sentence, counting from 0, and moves
        /// the counter on.
        /// </summary>
        private void LineCuePointReached(object sender, CuePointReachedEventArgs e)
        {
            _blankSentences[_currentWordIndex].Unhighlight();
            _blankSentences[_currentWordIndex].HighlightWordAtIndex(_lineWordsHighlighted);
            _lineWordsHighlighted++;
        }

        /// <summary>
        /// Replays the current sentence; the Started, CuePointReached and Stopped handlers run
        /// again, so highlighting repeats.
        /// </summary>
        private void BlankSentencePressed(object sender, PressEventArgs pressEventArgs)
        {
            AudioManager.Play(_sentenceAudio, false);
        }

        /// <summary>
        /// Opens the answer phase: every word button and the current sentence are enabled. The
        /// repeat instruction is set to the sentence followed by "TS1_9", whose start makes all
        /// buttons flash through AudioManager_AudioStarted.
        /// </summary>
        [State(ChooseAWordStateNum)]
        public void ChooseAWord()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _putRightAnswerInBlank = InitializeAudio("TS1_9", AudioType.English, AudioRequirement.Mandatory, true);
                    break;
                case 1:
                    for (var i = 0; i < _blankButtons.Count(); i++)
                    {
                        _blankButtons[i].Enable();
                    }
                    _blankSentences[_currentWordIndex].Enable();
                    AudioManager.SetLastInstruction(new AudioSequence(_sentenceAudio, _putRightAnswerInBlank));
                    break;
                case 2:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Speaks a button's word as soon as it is pressed; senders that are not BlankButton are
        /// ignored.
        /// </summary>
        private void WordButtonPressBegan(object sender, PressEventArgs args)
        {
            var button = sender as BlankButton;
            if (button != null)
            {
                AudioManager.Play(button.IconAudio, false);
            }
        }

        /// <summary>
        /// Checks a dropped button against each enabled sentence whose blank overlaps the button's
        /// text. ChooseAWord enables the current sentence, and CorrectWord disables it once filled.
        /// A matching word hides and resets the button, clears the blank's highlight and goes to
        /// CorrectWord; a mismatch closes input and goes to IncorrectWord.
        /// </summary>
        private void WordButtonPressEnded(object sender, PressEventArgs args)
        {
            var button = sender as BlankButton;
            if (button == null) { return; }
            for (var i = 0; i < _blankSentences.Count; i++)
            {
                var sentence = _blankSentences[i];
                if (sentence.IsEnabled && sentence.IsBlankCollidingWith(button.Text))
                {
                    var correctWord = sentence.CorrectWord;
                    if (button.Word == correctWord)
                    {
                        DisableUserInput(true);
                        button.HideText();
                        button.Reset();
                        sentence.UnhighlightBlankWithRect();
                        StateManager.GoToState(CorrectWordStateNum);
                        return;
                    }
                    else
                    {
                        DisableUserInput(true);
                        StateManager.GoToState(IncorrectWordStateNum);
                    }
                }
            }
        }

        /// <summary>
        /// After a wrong drop, only the right button is left enabled and flashing; the error sound
        /// plays over cut-off audio and the "TS1_10" prompt follows. A correct drop then leads to
        /// CorrectWord through WordButtonPressEnded.
        /// </summary>
        [State(IncorrectWordStateNum)]
        public void IncorrectWord()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _incorrectSfx = InitializeAudio("TS_incorrect_word_sfx", AudioType.Sfx, AudioRequirement.Mandatory, true);
                    _clickHere = InitializeAudio("TS1_10", AudioType.English, AudioRequirement.Mandatory, true);
                    break;
                case 1:
                    for (var i = 0; i < _blankButtons.Count; i++)
                    {
                        _blankButtons[i].Disable();
                    }
                    // GetCorrectButton finds the button whose word equals the current sentence's
                    // correct word.
                    GetCorrectButton().Enable();
                    break;
                case 2:
                    GetCorrectButton().StartFlashing();
                    break;
                case 3:
                    AudioManager.InterruptAudio();
                    AudioManager.PlaySfx(_incorrectSfx, 0.5f, false);
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickHere, false));
                    break;
                case 5:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Fills the blank with the correct word, locks the sentence, re-lays out all sentences
        /// because the filled sentence's height may change, and re-enables every button that
        /// IncorrectWord may have disabled. After the sound it advances to the next blank, or to
        /// the notice phase when none remain.
        /// </summary>
        [State(CorrectWordStateNum)]
        public void CorrectWord()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _correctSfx = InitializeAudio("TS_correct1_sfx", AudioType.Sfx, AudioRequirement.Mandatory, true);
                    break;
                case 1:
                    _blankSentences[_currentWordIndex].SubInCorrectWord();
                    _blankSentences[_currentWordIndex].Disable();
                    LayoutBlankSentences();
                    for (var i = 0; i < _blankButtons.Count(); i++)
                    {
                        _blankButtons[i].Enable();
                    }
                    break;
                case 2:
                    AudioManager.InterruptAudio();
                    StateManager.WaitFor(AudioManager.PlaySfx(_correctSfx, 0.5f, false));
                    break;
                case 3:
                    _currentWordIndex = _currentWordIndex + 1;
                    // Example with three blank pages: after the third correct answer the index
                    // becomes 3, and 3 < 3 fails, so DirectingToNotice follows.
                    StateManager.GoToState(_currentWordIndex < _pagesWithBlanks.Count ? ReadLineStateNum : DirectingToNoticeStateNum);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Hides the word buttons, plays a randomly chosen reward clip and two prompts, and greys
        /// and highlights every sentence for the first notice. It skips the first word animation
        /// when the dataset has no TextsToAnimate1.
        /// </summary>
        [State(DirectingToNoticeStateNum)]
        public void DirectingToNotice()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    for (var i = 0; i < _blankButtons.Count; i++)
                    {
                        _blankButtons[i].Disable();
                        _blankButtons[i].Visible = false;
                    }
                    // The reward clip name is built from a random number, so the clip differs
                    // between runs.
                    _reward = InitializeAudio(String.Format("TS1_reward{0}", RandomFactory.Next(1, 5)), AudioType.Effective, AudioRequirement.Mandatory, true);
                    _ohLookAtThis = InitializeAudio("TS1_8", AudioType.Recommended, AudioRequirement.Mandatory, true);
                    _notice1 = InitializeAudio("TS_notice1", AudioType.Recommended, AudioRequirement.Mandatory, true);
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_reward, false));
                    break;
                case 2:
                    StateManager.WaitFor(Delay(1000));
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_ohLookAtThis, false));
                    break;
                case 4:
                    double yOffset = 0;
                    for (var i = 0; i < _blankSentences.Count; i++)
                    {
                        _blankSentences[i].Gray();
                        // Offset is i*3 plus the heights of the sentences above, matching
                        // LayoutBlankSentences' stacking. With heights 40 and 55, the offsets are
                        // 0, 43 and 101.
                        _blankSentences[i].DirectedNoticeHighlight(i * 3 + yOffset);
                        yOffset += _blankSentences[i].Height;
                    }
                    StateManager.WaitFor(AudioManager.PlayInstruction(_notice1, false));
                    break;
                case 5:
                    StateManager.GoToState(_datasetData.TextsToAnimate1 == null ? SecondNoticeStateNum : AnimateFirstTextState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Shows only the first TextsToAnimate1 entry: centred, scaled to double its font size over
        /// 2000 ms while its audio plays, then disposed.
        /// </summary>
        [State(AnimateFirstTextState)]
        public void AnimateFirstText()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _textToAnimate1Audio = InitializeAudio(_datasetData.TextsToAnimate1[0].Audio, AudioType.Effective, AudioRequirement.Mandatory, true);
                    _textToAnimate1 = InitializeText(_datasetData.TextsToAnimate1[0].Word, 30);
                    break;
                case 1:
                    _textToAnimate1.TextAlignment = TextAlignment.Center;
                    _textToAnimate1.Location = _noticeWordCenterPoint;
                    StateManager.WaitFor(ScaleTextToMultipleOfFontSize(_textToAnimate1, 2d, 2000));
                    StateManager.WaitFor(AudioManager.PlayInstruction(_textToAnimate1Audio, false));
                    break;
                case 2:
                    _textToAnimate1.Dispose();
                    break;
                case 3:
                    StateManager.GoToState(SecondNoticeStateNum);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Repeats the sentence highlight for the second notice prompt and resets the animation
        /// counter. It goes straight to the ending when TextsToAnimate2 is null.
        /// </summary>
        [State(SecondNoticeStateNum)]
        public void SecondNoticeState()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _notice2 = InitializeAudio("TS_notice2", AudioType.Recommended, AudioRequirement.Mandatory, true);
                    break;
                case 1:
                    double yOffset = 0;
                    for (var i = 0; i < _blankSentences.Count; i++)
                    {
                        _blankSentences[i].DirectedNoticeHighlight(i * 3 + yOffset);
                        yOffset += _blankSentences[i].Height;
                    }
                    StateManager.WaitFor(AudioManager.PlayInstruction(_notice2, false));
                    break;
                case 2:
                    _currentWordAnimationIndex = 0;
                    StateManager.GoToState(_datasetData.TextsToAnimate2 == null ? DirectingToNoticeEndStateNum : AnimateSecondTextsState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Animates one TextsToAnimate2 word per pass and re-enters itself until all are done. Each
        /// word appears at the centre point, grows with its audio, is scaled again and then moves
        /// to its slot in _noticeWordPositions, where it stays. A non-null list must hold at least
        /// one entry, since the first pass reads index 0 unconditionally.
        /// </summary>
        [State(AnimateSecondTextsState)]
        public void AnimateSecondTexts()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    if (_secondAnimatedTexts == null)
                    {
                        _secondAnimatedTexts = new List<IText>();
                    }
                    _textToAnimate2 = InitializeText(_datasetData.TextsToAnimate2[_currentWordAnimationIndex].Word, 30);
                    _textToAnimate2Audio = InitializeAudio(_datasetData.TextsToAnimate2[_currentWordAnimationIndex].Audio, AudioType.Effective, AudioRequirement.Mandatory, true);
                    break;
                case 1:
                    _textToAnimate2.TextAlignment = TextAlignment.Center;
                    _textToAnimate2.Location = _noticeWordCenterPoint;
                    // Kept in the list so the word survives later passes and CleanupForLeo can
                    // dispose it.
                    _secondAnimatedTexts.Add(_textToAnimate2);
                    break;
                case 2:
                    StateManager.WaitFor(ScaleTextToMultipleOfFontSize(_textToAnimate2, 2d, 1000));
                    StateManager.WaitFor(AudioManager.PlayInstruction(_textToAnimate2Audio, false));
                    break;
                case 3:
                    StateManager.WaitFor(ScaleTextToMultipleOfFontSize(_textToAnimate2, 3d, 1000));
                    StateManager.WaitFor(_textToAnimate2.MoveTo(_noticeWordPositions[_currentWordAnimationIndex], 1000, EaseType.Linear));
                    break;
                case 4:
                    // Advanced in its own step, after the move wait, so step 5 compares the
                    // updated count.
                    _currentWordAnimationIndex++;
                    break;
                case 5:
                    StateManager.GoToState(_currentWordAnimationIndex >= _datasetData.TextsToAnimate2.Count ? DirectingToNoticeEndStateNum : AnimateSecondTextsState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Gets a scale factor by measuring a temporary copy of the text set at font size ×
        /// multiplier. The factor is that copy's height divided by the current text's height, and
        /// the scale starts before the copy is disposed. Example: a 30-point word with multiplier 2
        /// is measured at 60 points; if the copy is 80 high and the word 40, it scales by 2.
        /// </summary>
        private WaitEvent ScaleTextToMultipleOfFontSize(IText textToAnimate, double fontSizeMultiplier, double milliSeconds)
        {
            var tempText = InitializeText(textToAnimate.GetText(), textToAnimate.FontSize * fontSizeMultiplier);
            var waitEvent = textToAnimate.ScaleTo(tempText.Height / textToAnimate.Height, (int)milliSeconds, EaseType.Linear);
            tempText.Dispose();
            return waitEvent;
        }

        /// <summary>
        /// Ending sequence: optional language-specific notice, final notice with sentence
        /// highlight, then the sentences and animated words are cleared for the second sign. After
        /// the sign text and "TS1_7", one nav bar button is enabled and flashing.
        /// </summary>
        [State(DirectingToNoticeEndStateNum)]
        public void DirectingToNoticeEnd()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _leoSign2 = InitializeAnimation("TS_leosign2");
                    _leoSign2Text = InitializeText(_datasetData.LeoSignString2);
                    // Reassigns _clickHere to "TS1_7"; AudioManager_AudioStarted reacts to that
                    // clip by name.
                    _clickHere = InitializeAudio("TS1_7", AudioType.English, AudioRequirement.Mandatory, true);
                    _notice3 = InitializeAudio("TS_notice3", AudioType.Recommended, AudioRequirement.Mandatory, true);
                    // Notice 2B is loaded only for the data set and L1 pairs accepted by
                    // ShouldPlayNotice2B; step 2 uses the same test, so the clip is loaded
                    // whenever it is played.
                    if (ShouldPlayNotice2B(DataSet, Student.L1))
                    {
                        _notice2B = InitializeAudio("TS_notice2b", AudioType.Recommended, AudioRequirement.Mandatory, true);
                    }
                    break;
                case 1:
                    _leoSign2.Location = Point.Origin;
                    // Hidden until step 4 has cleared the sentences, so the sign does not appear
                    // over them.
                    _leoSign2.Visible = false;
                    _leoSign2Text.Opacity = 0.01f;
                    _leoSign2Text.TextAlignment = TextAlignment.Center;
                    _leoSign2Text.FontSize = 30;
                    _leoSign2Text.Width = 164;
                    _leoSign2Text.CenterRegPoint();
                    _leoSign2Text.Location = new Point(227, 126);
                    _leoSign2Text.Rotate(-23, true, Axis.Z);
                    break;
                case 2:
                    if (ShouldPlayNotice2B(DataSet, Student.L1))
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_notice2B, false));
                    }
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_notice3, false));
                    double yOffset = 0;
                    for (var i = 0; i < _blankSentences.Count; i++)
                    {
                        _blankSentences[i].DirectedNoticeHighlight(i * 3 + yOffset);
                        yOffset += _blankSentences[i].Height;
                    }
                    break;
                case 4:
                    // Animated words and sentences are removed before the sign plays.
                    CleanupForLeo();
                    _leoSign2.Visible = true;
                    StateManager.WaitFor(_leoSign2.Play(true));
                    // Reuses the sign sound loaded in IntroState.
                    AudioManager.Play(_leoSignSfx, false);
                    break;
                case 5:
                    StateManager.WaitFor(_leoSign2Text.FadeIn(500));
                    break;
                case 6:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickHere, false));
                    // Data set 30 points the student to the LanguageMediator button; all others to
                    // Move On.
                    var button = DataSet == 30 ? NavBarButton.LanguageMediator : NavBarButton.MoveOn;
                    NavBar.EnableButton(button, false);
                    NavBar.StartFlashing(button);
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Disposes the notice-phase texts; the null checks cover datasets that skipped one or both
        /// animation states.
        /// </summary>
        private void CleanupForLeo()
        {
            if (_textToAnimate1 != null)
            {
                _textToAnimate1.Dispose();
            }
            if (_secondAnimatedTexts != null)
            {
                foreach (var text in _secondAnimatedTexts)
                {
                    text.Dispose();
                }
            }
            foreach (var sentence in _blankSentences)
            {
                sentence.Dispose();
            }
        }

        /// <summary>
        /// Decides whether the extra notice 2B clip plays. Data sets 13, 14 and 15 need L1 Greek or
        /// US Spanish; data set 40 needs German, Greek or Norwegian Bokmål; every other pair
        /// returns false. For example, data set 40 with German gives true, and 13 with German gives
        /// false.
        /// </summary>
        private bool ShouldPlayNotice2B(int dataSet, Language language)
        {
            switch (dataSet)
            {
                case 13:
                case 14:
                case 15:
                    switch (language)
                    {
                        case Language.Greek:
                        case Language.UnitedStatesSpanish:
                            return true;
                    }
                    break;
                case 40:
                    switch (language)
                    {
                        case Language.German:
                        case Language.Greek:
                        case Language.NorwegianBokmaal:
                            return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Entered through OnMoveOnButton: removes the remaining activity media, plays the pronouns
        /// video below the top 75 pixels, then prompts with "TS1_7". It turns off LanguageMediator
        /// and sets Move On enabled and flashing.
        /// </summary>
        [State(PronounsVideoStateNum)]
        public void PronounsVideo()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    Cleanup();
                    _pronounVideo = InitializeVideo("TS_pronouns");
                    _clickHere = InitializeAudio("TS1_7", AudioType.English, AudioRequirement.Mandatory, true);
                    break;
                case 1:
                    _pronounVideo.Location = new Point(0, 75);
                    break;
                case 2:
                    StateManager.WaitFor(_pronounVideo.Play());
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickHere, false));
                    NavBar.DisableButton(NavBarButton.LanguageMediator);
                    NavBar.EnableButton(NavBarButton.MoveOn, false);
                    NavBar.StartFlashing(NavBarButton.MoveOn);
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Disposes _watchBlanks and _leoSign2 without null checks, so it needs FillInTheBlank and
        /// DirectingToNoticeEnd to have created them; null entries in the button list are skipped.
        /// </summary>
        private void Cleanup()
        {
            foreach (var button in _blankButtons)
            {
                if (button != null) button.Dispose();
            }
            foreach (var sentence in _blankSentences)
            {
                sentence.Dispose();
            }
            _watchBlanks.Dispose();
            _leoSign2.Dispose();
        }

        /// <summary>
        /// Every Move On press requests the pronouns state before the base handler runs.
        /// </summary>
        public override void OnMoveOnButton()
        {
            StateManager.GoToState(PronounsVideoStateNum);
            base.OnMoveOnButton();
        }

        /// <summary>
        /// Starts flashing by clip name: "TS1_3" flashes the story arrow, and "TS1_9" flashes every
        /// word button. "TS1_7" flashes the correct word button in IncorrectWord and highlights
        /// LanguageMediator in any other state.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "TS1_3":
                    _storyNextPageButton.StartFlashing();
                    break;
                case "TS1_9":
                    foreach (var button in _blankButtons)
                    {
                        button.StartFlashing();
                    }
                    break;
                case "TS1_7":
                    if (StateManager.State == IncorrectWordStateNum)
                    {
                        GetCorrectButton().StartFlashing();
                    }
                    else
                    {
                        NavBar.Highlight(NavBarButton.LanguageMediator);
                    }
                    break;
            }
        }

        /// <summary>
        /// Mirrors AudioManager_AudioStarted, stopping each flash or highlight when the clip that
        /// began it stops.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "TS1_3":
                    _storyNextPageButton.StopFlashing();
                    break;
                case "TS1_9":
                    foreach (var button in _blankButtons)
                    {
                        if (button != null) button.StopFlashing();
                    }
                    break;
                case "TS1_7":
                    if (StateManager.State == IncorrectWordStateNum)
                    {
                        GetCorrectButton().StopFlashing();
                    }
                    else
                    {
                        NavBar.Unhighlight(NavBarButton.LanguageMediator);
                    }
                    break;
            }
        }

        /// <summary>
        /// Linear search for the button carrying the current sentence's correct word.
        /// FillInTheBlank makes a button for every distinct correct word, so each sentence has a
        /// match.
        /// </summary>
        private BlankButton GetCorrectButton()
        {
            for (int i = 0; i < _blankButtons.Count; i++)
            {
                if (_blankButtons[i].Word == _blankSentences[_currentWordIndex].CorrectWord)
                {
                    return _blankButtons[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Sets every sentence to 23 points and stacks them from (100, 50), each placed 3 pixels
        /// per index plus the total height of those above. With heights 40 and 55, the y positions
        /// are 50, 93 and 151. It runs again after each filled blank because heights may change.
        /// </summary>
        private void LayoutBlankSentences()
        {
            double yOffset = 0;
            for (int i = 0; i < _blankSentences.Count; i++)
            {
                _blankSentences[i].FontSize(23);
                _blankSentences[i].Location = new Point(100, 50) + new Point(0, i * 3) + new Point(0, yOffset);
                yOffset += _blankSentences[i].Height;
            }
        }
    }
}
