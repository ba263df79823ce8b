/*
 * A Spanish sight-word version of the NoteThis activity, driven by a dataset that pairs each sight
 * word with a cloze sentence. Init loads the dataset before base.Init and swaps in its own
 * sticker, box and word-list coordinates. The remaining overrides plug into the base class's state
 * machine and hooks: intro video, instruction audio loading, reward pacing, building the sentence
 * and blank, and setting up the letter stickies. State17 starts a timer on sticker arrangement,
 * and either its expiry or the Let's Go button leads on to the sticker reward in State18. Accent
 * stripping is used both for recording names and for matching narration cue points to sentence
 * words.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.NoteThis;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.AnotandoPalabrasFrecuentes
{
    [ProductFeature(Product.SpanishReadingAndYou)]
    [ActivityVisibility(ReleaseLevel.Public, ReleaseVisibility.Show)]
    [ActivitySequenceName("AnotandoPalabrasFrecuentes")]
    public partial class AnotandoPalabrasFrecuentes : NoteThis.NoteThis
    {
        private readonly AnotandoPalabrasFrecuentesDataProvider _dataProvider;
        /// <summary>
        /// Ten starting positions for the letter stickies.
        /// </summary>
        private static readonly Point[] AnotandoStickyLocs =
        {
            new Point(100, 302),
            new Point(190, 253),
            new Point(217, 406),
            new Point(284, 287),
            new Point(351, 428),
            new Point(426, 277),
            new Point(456, 395),
            new Point(540, 295),
            new Point(608, 403),
            new Point(140, 460)
        };

        /// <summary>
        /// All boxes share y = 125 and fan out from x = 370 in 60-pixel steps, alternating left and
        /// right (370, 310, 430, 250, 490 …), so the first entries sit nearest the center.
        /// </summary>
        private static readonly Point[] AnotandoBoxLocs =
        {
            new Point(370 , 125),
            new Point(310 , 125),
            new Point(430 , 125),
            new Point(250 , 125),
            new Point(490 , 125),
            new Point(190 , 125),
            new Point(550 , 125),
            new Point(130 , 125),
            new Point(610 , 125),
            new Point(70 , 125)
        };

        /// <summary>
        /// Five word-list slots stacked 40 pixels apart in one column at x = 585.
        /// </summary>
        private static readonly Point[] AnotandoMyWordLocs =
        {
            new Point(585, 100),
            new Point(585, 140),
            new Point(585, 180),
            new Point(585, 220),
            new Point(585, 260)
        };

        private QuaviTix.DynamicDataPOCOs.AnotandoPalabrasFrecuentesDatasetData _data;
        /// <summary>
        /// Counts how often the full record prompt has been spoken. PlayRecordAudio speaks it only
        /// while this is 0.
        /// </summary>
        private int _timesThroughRecordAudio;
        /// <summary>
        /// Number of reward clips already played. PlayRandomRewardAudio uses it as the index into
        /// _rewards and stops at 2.
        /// </summary>
        private int _timeThroughCorrectPlacement;
        /// <summary>
        /// Value passed to InitializeActivityTimer in State17 to limit the sticker-arrangement
        /// phase.
        /// </summary>
        private const int StickerArrangementTime = 8000;
        /// <summary>
        /// The sticker most recently dragged, kept so TimerEnded can send it back if time runs out
        /// mid-drag.
        /// </summary>
        private IGraphic _lastPickedSticker;
        private IAudio _stickerReward3Audio;
        private const int TenLetterWordFontSize = 38;

        /// <summary>
        ///     Initializes a new instance of the <see cref="AnotandoPalabrasFrecuentes" /> class.
        /// </summary>
        /// <param name="dependencies">The dependencies.</param>
        public AnotandoPalabrasFrecuentes(ActivityDependencies dependencies) :
            base(dependencies)
        {
            // The data provider wraps the base's DynamicDataProvider. The state manager waits
            // until the NoteThis media set is added, so this activity can load that set's assets
            // by name.
            _dataProvider = new AnotandoPalabrasFrecuentesDataProvider(DynamicDataProvider);
            StateManager.WaitFor(AddMediaFromAnotherMediaSet("NoteThis"));
        }

        #region Initialization

        protected override void Init()
        {
            // _data is filled before base.Init, so any override reached from base.Init already
            // sees the dataset.
            _data = _dataProvider.GetDatasetData(DataSet);
            base.Init();
            StickyLocs = AnotandoStickyLocs;
            BoxLocs = AnotandoBoxLocs;
            MyWordLocs = AnotandoMyWordLocs;
            WordListName = "Mis Palabras";
        }

        #endregion

        /// <summary>
        /// Each interaction runs one step in turn. Step 0 picks the long intro only the first time
        /// ever, and the short one otherwise. Steps 1–2 show the video at Origin and wait for it to
        /// play. Step 3 passes with no action. Step 4 frees the intro and prepares the page-turn
        /// video. Step 5 moves on to state 2.
        /// </summary>
        public override void State1()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _introVid = InitializeVideo(IsFirstTimeEver ? "long_intro" : "short_intro", null);
                    break;
                case 1:
                    _introVid.Location = Origin;
                    _introVid.Visible = true;
                    break;
                case 2:
                    StateManager.WaitFor(_introVid.Play());
                    break;
                case 4:
                    _introVid.Dispose();
                    _pageTurn = InitializeVideo("pageTurn", null);
                    break;
                case 5:
                    StateManager.GoToState(2);
                    break;
                case 3:
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Step 0 stops the notebook flashing and builds the arrangement timer with TimerEnded as
        /// its callback, and step 1 starts it. After that the state repeats until TimerEnded or
        /// OnLetsGoButton moves on.
        /// </summary>
        public override void State17()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _notebookOpen.StopFlashing();
                    _stickerArrangementTimer = InitializeActivityTimer(StickerArrangementTime, TimerEnded);

                    break;
                case 1:
                    _stickerArrangementTimer.Start();

                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Step 0 blocks input while sticker3 and instruction17 load and the sticker positions are
        /// saved. Step 1 plays the randomly chosen sticker reward followed by sticker3 and waits
        /// for both. Step 2 speaks instruction17, disables Help, hides the nav bar and gives input
        /// back.
        /// </summary>
        public override void State18()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _stickerReward3Audio = InitializeAudio("sticker3", required: true);
                    _instruction17 = InitializeAudio("instruction17", required: true);
                    SaveStickerLocations();
                    break;
                case 1:
                    AudioManager.SetLastInstruction(_instruction17);
                    var myAudios = new AudioSequence(_stickerReward, _stickerReward3Audio);
                    StateManager.WaitFor(AudioManager.Play(myAudios, false));
                    break;
                case 2:
                    AudioManager.PlayInstruction(_instruction17);
                    NavBar.EnableButton(NavBarButton.Help, false);
                    NavBar.LegacyShow(false, false);
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #region Tutorial V3 (NoteThis_B6 onwards)

        protected override void InitializeRewardAudios()
        {
            // Loads reward1, reward2 and reward3. PlayRandomRewardAudio only ever reaches the
            // first two.
            _rewards =
                Enumerable.Range(1, 3).Select(num => InitializeAudio($"reward{num}", required: true)).ToList();
        }

        /// <summary>
        /// Each of these Initialize overrides loads the Spanish clips with the matching names into
        /// the base class's instruction fields. required: true is passed for every one.
        /// </summary>
        protected override void InitializeRecordingInstructions()
        {
            _instruction22 = InitializeAudio("instruction22", required: true);
            _instruction8 = InitializeAudio("instruction8", required: true);
            _instruction18 = InitializeAudio("instruction18", required: true);
            _instruction21 = InitializeAudio("instruction21", required: true);
            _instruction24 = InitializeAudio("instruction24", required: true);
        }

        protected override void InitializeInstruct9And10()
        {
            _instruction9 = InitializeAudio("instruction9", required: true);
            _instruction10 = InitializeAudio("instruction10", required: true);
        }

        protected override void InitializeInstruct13And14()
        {
            _instruction13 = InitializeAudio("instruction13", required: true);
            _instruction14 = InitializeAudio("instruction14", required: true);
        }

        protected override void InitializeInstruct4()
        {
            _instruction4 = InitializeAudio("instruction4", required: true);
        }

        protected override void InitializeInstruct15And16And19()
        {
            _instruction15 = InitializeAudio("instruction15", required: true);
            _instruction16 = InitializeAudio("instruction16", required: true);
            _instruction19 = InitializeAudio("instruction19", required: true);
        }

        protected override void InitializeInstruct5()
        {
            _instruction5 = InitializeAudio("instruction5", required: true);
        }

        protected override void InitializeInstruct1And2()
        {
            _instruction1 = InitializeAudio("instruction1", required: true);
            _instruction2 = InitializeAudio("instruction2", required: true);
        }

        protected override void StickerPressMoved(object sender, PressEventArgs e)
        {
            // The base drag handling runs first. Only an IGraphic sender is remembered.
            base.StickerPressMoved(sender, e);
            var sticker = sender as IGraphic;
            if (sticker == null) return;
            _lastPickedSticker = sticker;
        }

        private void TimerEnded(object sender, ActivityTimerEventArgs e)
        {
            // If time runs out while the last dragged sticker is off the sticker background, it
            // snaps back to the Point stored in its "BaseLocation" var before state 18 begins.
            if (_onStickerBg == false && _lastPickedSticker != null)
            {
                _lastPickedSticker.Location = (Point) _lastPickedSticker.Vars["BaseLocation"];
            }
            StateManager.GoToState(18);
        }

        protected override void WaitForAMoment()
        {
            StateManager.WaitFor(Delay(500));
        }

        #endregion
        #region Continue217 Changes/Bug Fixes

        /// <summary>
        /// Text of ten or more characters drops to size 38. For example "bicicletas" (10 letters)
        /// gets 38, while "casa" keeps the base size.
        /// </summary>
        protected override void SetFontSize(IText text)
        {
            if (text.GetText().Length > 9)
            {
                text.FontSize = 38;
            }
            else
            {
                base.SetFontSize(text);
            }
        }

        #endregion
        public override void OnLetsGoButton()
        {
            // The timer is stopped first so TimerEnded cannot fire later and jump to state 18 as
            // well.
            _stickerArrangementTimer.Stop();
            base.OnLetsGoButton();
        }

        public override void AudioManagerCuePointReached(object sender, CuePointReachedEventArgs e)
        {
            // Works out which word in the sentence a narration cue refers to. The cue and the
            // sentence are both lowercased, and ¡ ¿ . , ? ! are stripped from each space-separated
            // word. If a sentence word equals the cue once its accents are removed, the accented
            // sentence word is used instead. _wordIndex counts repeats, so the nth cue for a word
            // highlights its nth occurrence. Example: "¿Está aquí? Sí, está." with cue "esta"
            // twice highlights the first "está" and then the second.
            _blankSentence.Unhighlight();
            var word = e.Text.ToLower();
            var sentence = _blankSentence.GetText().ToLower();
            var wordsInSentence = sentence.Split(' ');
            const string punctuation = ".,?!¡¿";
            foreach (var symbol in punctuation)
            {
                for (var i = 0; i < wordsInSentence.Count(); i++)
                {
                    if (wordsInSentence[i].Contains(symbol))
                    {
                        wordsInSentence[i] = wordsInSentence[i].Replace(symbol.ToString(), "");
                    }
                }
            }
            foreach (var sentenceWord in wordsInSentence)
            {
                var word2 = TakeOutAccents(sentenceWord);
                if (word2 == word)
                {
                    word = sentenceWord;
                }
            }
            // _highlightIndex only moves forward when the word is found at or after its current
            // value.
            var index = sentence.IndexOf(word, _highlightIndex, StringComparison.Ordinal);
            if (index >= 0) _highlightIndex = index;

            if (_wordIndex.ContainsKey(word))
            {
                _wordIndex[word]++;
            }
            else
            {
                _wordIndex.Add(word, 1);
            }
            _blankSentence.HighlightText(word, _wordIndex[word]);
        }

        protected override void InitializeStickerRewardAudios()
        {
            // Builds a clip name such as "sticker1" from a random number. "sticker3" is loaded
            // separately and played after this clip in State18.
            var i = "sticker";
            i += RandomFactory.Next(1, 3);
            _stickerReward = InitializeAudio(i, required: true);
        }

        protected override void PlayRandomRewardAudio()
        {
            // The first correct placement plays reward1 and the second plays reward2. Later
            // placements play nothing.
            if (_timeThroughCorrectPlacement < 2)
            {
                StateManager.WaitFor(AudioManager.Play(_rewards[_timeThroughCorrectPlacement], false));
                _timeThroughCorrectPlacement++;
            }
        }

        protected override void PlayRecordAudio()
        {
            // _wordNum counts from 1, so _words[_wordNum - 1] is the current word's audio.
            var allInstructs = new AudioSequence(_instruction8, _words[_wordNum - 1], _instruction18);
            if (_timesThroughRecordAudio < 1)
            {
                _timesThroughRecordAudio++;
                // Only the first call speaks "instruction8, word, instruction18" aloud. Later
                // calls just flash the record button and keep the sequence as the last
                // instruction, so a replay still says it.
                AudioManager.PlayInstruction(allInstructs, false);
            }
            else
            {
                _recordNormal.StartFlashing();
                AudioManager.SetLastInstruction(allInstructs);
            }
        }

        protected override void InitializeAudios11And23()
        {
            // instruction23 is loaded only when _instruction11 is null. This class never loads
            // instruction11.
            if (_instruction11 == null)
                _instruction23 = InitializeAudio("instruction23", required: true);
        }

        protected override void PlayInstruction11()
        {
            //Nothing happens in this state for our purposes, so I just made this function empty to overwrite the function from NoteThis.cs
        }

        protected override void WaitForStickiesToMove()
        {
            // _grayLetters is indexed in step with _dottedBoxes, so it needs at least as many
            // entries.
            for (var i = 0; i < _dottedBoxes.Count; i++)
            {
                var dottedBox = _dottedBoxes[i];
                dottedBox.Visible = true;
                _grayLetters[i].Visible = true;
            }
            base.WaitForStickiesToMove();
        }

        protected override void EnableStickies()
        {
            var currentImagineTexts = new List<Imagine.Interface.Sprites.IText>();

            // _dottedBoxes, _wordToSpell and _currWord are indexed with the same i as
            // _stickyNotes, so each must be at least as long. Each letter text is re-parented onto
            // its sticky. Each sticky starts with zero wrong tries, not placed, and its letter
            // taken from its text. Each box is keyed to the expected letter _currWord[i] and
            // starts uncovered.
            for (var i = 0; i < _stickyNotes.Count; i++)
            {
                var dottedBox = _dottedBoxes[i];
                var sticky = _stickyNotes[i];

                _wordToSpell[i].ChangeParentTo(_stickyNotes[i]);
                _wordToSpell[i].Location = GetLetterOffset(_wordToSpell[i]);
                currentImagineTexts.Add(_wordToSpell[i]);

                _stickyIncorrect[sticky] = 0;
                _spriteLetter[sticky] = _wordToSpell[i].GetText()[0];
                _stickyPlaced[sticky] = false;
                _spriteLetter.Add(dottedBox, _currWord[i]);
                _boxCovered.Add(dottedBox, false);

                dottedBox.Enable();
                _stickyNotes[i].Enable();
                _stickyNotes[i].PressBegan += StickyNoteGrabbed;
                _stickyNotes[i].PressEnded += StickyNoteDropped;
                _stickyNotes[i].PressMoved += StickyNotePressMoved;
            }
        }

        protected override void SetRecordingName()
        {
            // _currWord itself is overwritten with the accent-stripped form, so anything that
            // reads it afterwards sees that form. For example "niño" becomes "nino" and the
            // recording is named "APF_nino".
            _currWord = TakeOutAccents(_currWord);
            _recordingWordName = "APF_" + _currWord;
        }


        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            var audioName = e.Audio.AudioName;
            // While instruction18 plays, the stop button flashes instead of the record button.
            // AudioManager_AudioStopped switches them back.
            if (audioName == "instruction18")
            {
                _recordNormal.StopFlashing();
                _stopNormal.StartFlashing();
            }
            base.AudioManager_AudioStarted(sender, e);
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            var audioName = e.Audio.AudioName;
            if (audioName == "instruction18")
            {
                _stopNormal.StopFlashing();
                _recordNormal.StartFlashing();
            }
            base.AudioManager_AudioStopped(sender, e);
        }

        #region Overrides from NoteThis

        protected override void ResizePage()
        {
            // Scales the current page (1-based _wordNum) to 360 by 270.
            _pages[_wordNum - 1].Resize(360, 270);
        }

        protected override bool IsSpanishProduct()
        {
            return true;
        }

        protected override void FindSentence()
        {
            // Every underscore in the cloze sentence is gathered into one run, and that run is
            // replaced once with the sight word and once with one underscore per letter. Example:
            // "Yo ___ aquí." with "estoy" gives "Yo estoy aquí." and "Yo _____ aquí.". Replace
            // only matches where the underscores form one unbroken run of that total length.
            var sightWord = _data.SightWord[_wordNum - 1];
            var sentenceWBlankString = "";
            var underscore = "";
            foreach (var curr in _data.DecodableBookData[_wordNum - 1].ClozeSentence)
            {
                if (curr.ToString() == "_") underscore += '_';
            }
            foreach (var currSightWord in sightWord)
            {
                sentenceWBlankString += '_';
            }
            _sentence = _data.DecodableBookData[_wordNum - 1].ClozeSentence.Replace(underscore, sightWord);
            _sentenceWBlank = _data.DecodableBookData[_wordNum - 1].ClozeSentence.Replace(underscore, sentenceWBlankString);

        }
        protected override string FindWordBlank()
        {
            // Returns one underscore per letter of the current sight word, so "para" gives "____".
            var wordBlank = _data.SightWord[_wordNum - 1];
            var amtUnderscores = wordBlank.Length;
            var s = "";
            for (var i = 0; i < amtUnderscores; i++)
            {
                s += '_';
            }

            return s;
        }

        protected override void FindNumWordsInDataset()
        {
            _numOfWordsInDataset = _data.SightWord.Count;
        }

        protected override void GetCurrentWord()
        {
            _currWord = _data.SightWord[_wordNum - 1];
        }

        protected override void InitializeCards()
        {
            // Takes as many card names from the front of _cardNames as there are sight words.
            _cards = _cardNames.Take(_data.SightWord.Count).Select(card => InitializeGraphic(card, null, false, true)).ToList();
        }

        #endregion
        #region Framework.Spanish Changes
        private string TakeOutAccents(string currWord)
        {
            // The letters are checked in the fixed order ñ, é, ú, á, ó, í. Only the first one
            // present is replaced (every occurrence of it), and the rest are left alone. For
            // example "añadió" becomes "anadió". Capital letters and ü are not changed.
            var wordWithoutAccent = currWord;
            if (wordWithoutAccent.Contains("ñ"))
            {
                wordWithoutAccent = wordWithoutAccent.Replace("ñ", "n");
            }
            else if (wordWithoutAccent.Contains("é"))
            {
                wordWithoutAccent = wordWithoutAccent.Replace("é", "e");
            }
            else if (wordWithoutAccent.Contains("ú"))
            {
                wordWithoutAccent = wordWithoutAccent.Replace("ú", "u");

            }
            else if (wordWithoutAccent.Contains("á"))
            {
                wordWithoutAccent = wordWithoutAccent.Replace("á", "a");

            }
            else if (wordWithoutAccent.Contains("ó"))
            {
                wordWithoutAccent = wordWithoutAccent.Replace("ó", "o");

            }
            else if (wordWithoutAccent.Contains("í"))
            {
                wordWithoutAccent = wordWithoutAccent.Replace("í", "i");
            }
            return wordWithoutAccent;
        }
        #endregion

    }
}
