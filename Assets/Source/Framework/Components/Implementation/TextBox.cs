/*
 * Shows numbered lines as one selectable text object and plays one audio clip per line,
 * highlighting text as it is read. The constructor sorts the lines, joins them into the text, and
 * creates each line's audio keyed by line number. ReadTextBox and ReadLine build an audio
 * sequence, then highlight either through a sync highlighter or through audio manager start and
 * stop events, which stay subscribed until the sequence stops or InterruptAudio runs. The phrase
 * methods add choices and highlight or bold text, and bolded phrases are tracked per line so later
 * highlight searches include their bold tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Source.Framework.Components.Implementation;
using Imagine.Activities;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Extensions;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Assets.Source.Framework.Components.Implementation
{
    public class TextBox : ComponentBase, ITextBox, IDownloadable
    {
        private readonly ILogger _logger;
        private readonly TextBoxData _textBoxData;
        private readonly ISprite _parent;
        private readonly IMediaSet _mediaSet;
        private readonly ISelectableTextFactory _textFactory;
        private readonly IAudioFactory _audioFactory;
        private readonly IAudioManager _audioManager;
        private readonly IAudioSyncHighlighterFactory _audioSyncHighlighterFactory;
        private IAudioSyncHighlighter _audioSyncHighlighter;

        protected ISelectableText Text;
        private readonly bool _allWordsClickable;
        private List<IAudio> _wordAudio;

        /// <summary>
        /// Line audio keyed by line number; the Add in DownloadMedia throws if two lines share a
        /// number.
        /// </summary>
        private readonly Dictionary<int, IAudio> _lineAudio;

        private readonly string _defaultAudioPrefix;
        /// <summary>
        /// Set by each Read call and checked by the audio manager handlers, which act only for the
        /// Audio option.
        /// </summary>
        private AudioHighlightOption _audioHighlightOption;
        /// <summary>
        /// Phrases bolded through BoldPhrase, each with the line it was recorded for;
        /// AddTagsForBoldedWords reads this list and UnBoldPhrase removes from it.
        /// </summary>
        private readonly List<TextBoxLine> _boldWords;

        private EventHandler<AudioSequenceEventArgs> _readTextBoxComplete;

        public event EventHandler<AudioSequenceEventArgs> ReadTextBoxComplete
        {
            add { _readTextBoxComplete += value; }
            remove { _readTextBoxComplete -= value; }
        }

        private EventHandler<ChoicePressEventArgs> _pressed;
        public event EventHandler<ChoicePressEventArgs> Pressed
        {
            add { _pressed += value; }
            remove { _pressed -= value; }
        }

        public TextBox(
            GameObjectBase gameObject,
            ILogger logger,
            TextBoxData textBoxData,
            IMediaSet mediaSet,
            ISelectableTextFactory textFactory,
            IAudioFactory audioFactory,
            IAudioManager audioManager,
            IAudioSyncHighlighterFactory audioSyncHighlighterFactory,
            bool allWordsClickable,
            string defaultAudioPrefix,
            ISprite parent
        )
            : base(gameObject)
        {
            _logger = logger;
            _textBoxData = textBoxData;
            // Sorting replaces the Lines list on the passed-in data object; later lookups through
            // Lines[lineNumber - 1] find the right line only when the numbers run 1, 2, 3 without
            // gaps.
            _textBoxData.Lines = _textBoxData.Lines.OrderBy(x => x.LineNumber).ToList();
            _mediaSet = mediaSet;
            _textFactory = textFactory;
            _audioFactory = audioFactory;
            _audioManager = audioManager;
            _audioSyncHighlighterFactory = audioSyncHighlighterFactory;
            _parent = parent;
            _allWordsClickable = allWordsClickable;
            _defaultAudioPrefix = defaultAudioPrefix;
            _lineAudio = new Dictionary<int, IAudio>();
            _boldWords = new List<TextBoxLine>();

            // Both run before the constructor returns, so the text and every line's audio exist
            // before any read or phrase call.
            InitText();
            DownloadMedia();
        }

        public TextBoxData TextBoxData
        {
            get { return _textBoxData; }
        }

        private void InitText()
        {
            // Lines are joined with no separator, so any spacing or line breaks must be inside
            // each line's own text; ReadLine searches this joined string for line offsets.
            var sb = new StringBuilder();
            foreach (var lineData in _textBoxData.Lines)
            {
                sb.Append(lineData.Text);
            }

            Text = _textFactory.Create(sb.ToString());
            Text.ChangeParentTo(_parent, false);
            Text.Location = _textBoxData.Location;
            Text.HighlightChoiceWhenSelected = false;
            Text.TextObject.SetColor(_textBoxData.TextColor);
            Text.TextObject.SetHighlightColor(_textBoxData.HighlightColor);
            Text.TextObject.FontSize = _textBoxData.FontSize;
            Text.Width = _textBoxData.Width;
            Text.TextObject.FontFamily = _textBoxData.FontFamily;

            // Presses on the inner text are re-raised as Pressed, with this box as the sender.
            Text.ChoicePressed += TextOnChoicePressed;

            // When every word is a choice, AddSelectablePhrase later removes the single-word
            // choices that a multi-word phrase covers.
            if (_allWordsClickable)
            {
                Text.AddAllWordsAsChoices();
                _wordAudio = new List<IAudio>();
            }
        }

        public double X
        {
            get { return Text.X; }
            set { Text.X = value; }
        }

        public double Y
        {
            get { return Text.Y; }
            set { Text.Y = value; }
        }

        public int ZIndex
        {
            get { return Text.ZIndex; }
            set { Text.ZIndex = value; }
        }

        public Point Location
        {
            get { return Text.Location; }
            set { Text.Location = value; }
        }

        public bool Visible
        {
            get { return Text.Visible; }
            set { Text.Visible = value; }
        }

        public double Width
        {
            get { return Text.Width; }
            set { Text.Width = value; }
        }

        public double Height
        {
            get { return Text.Height; }
            set { Text.Height = value; }
        }

        public AudioWaitEvent ReadTextBox(AudioHighlightOption audioHighlightOption)
        {
            // Handlers are attached on every call; AudioSequenceOnStopped, hooked to the
            // sequence's Stopped event, detaches them and raises ReadTextBoxComplete.
            _audioManager.AudioStarted += AudioManagerOnAudioStarted;
            _audioManager.AudioStopped += AudioManagerOnAudioStopped;

            _audioHighlightOption = audioHighlightOption;
            // The sequence holds every line's audio from _lineAudio, which DownloadMedia filled in
            // line-number order.
            var audioSequence = new AudioSequence(_lineAudio.Values.ToArray());
            audioSequence.Stopped += AudioSequenceOnStopped;

            if (audioHighlightOption == AudioHighlightOption.Sync)
            {
                // Any previous highlighter is disposed before a new one is made for this sequence.
                if (_audioSyncHighlighter != null)
                {
                    _audioSyncHighlighter.Dispose();
                }

                _audioSyncHighlighter = _audioSyncHighlighterFactory.Create(audioSequence, Text.TextObject);
            }

            return _audioManager.Play(audioSequence, false);
        }

        public AudioWaitEvent ReadLine(int lineNumber, AudioHighlightOption audioHighlightOption)
        {
            // An unknown line number plays nothing and returns a wait event made from the manager
            // alone.
            if (!_lineAudio.ContainsKey(lineNumber))
            {
                return new AudioWaitEvent(_audioManager);
            }

            _audioHighlightOption = audioHighlightOption;

            var audioSequence = new AudioSequence(new[] {_lineAudio[lineNumber]});

            if (audioHighlightOption == AudioHighlightOption.Sync)
            {
                if (_audioSyncHighlighter != null)
                {
                    _audioSyncHighlighter.Dispose();
                }

                int lineStart = Text.TextObject.GetText().IndexOf(_textBoxData.Lines[lineNumber - 1].Text,
                    StringComparison.Ordinal);

                _audioSyncHighlighter = _audioSyncHighlighterFactory.Create(audioSequence, Text.TextObject, true,
                    lineStart);
            }

            // Only the Audio option attaches the manager handlers and the Stopped hook here, so
            // for a single line ReadTextBoxComplete is raised by the sequence stopping only in
            // that mode.
            if (audioHighlightOption == AudioHighlightOption.Audio)
            {
                _audioManager.AudioStarted += AudioManagerOnAudioStarted;
                _audioManager.AudioStopped += AudioManagerOnAudioStopped;

                audioSequence.Stopped += AudioSequenceOnStopped;
            }

            return _audioManager.Play(audioSequence, false);
        }

        /// <summary>
        /// Calls the stop handler directly with null arguments: the manager handlers are detached
        /// and ReadTextBoxComplete is raised with null event args, but nothing here stops the audio
        /// manager itself.
        /// </summary>
        public void InterruptAudio()
        {
            // terminate anything going on with the events
            AudioSequenceOnStopped(this, null);
        }

        public void Enable()
        {
            Text.Enable();
        }

        public void Disable()
        {
            Text.Disable();
        }

        public bool AddSelectablePhrase(string phrase, int occurrence, bool wholeInstance = true, bool ignoreCase = false)
        {
            // Fails if the phrase is not in the text, either as a whole instance or as any
            // substring depending on wholeInstance.
            if (!VerifyPhraseIsInText(phrase, Text.TextObject.GetText(), wholeInstance, ignoreCase))
            {
                return false;
            }

            IEnumerable<string> choices;
            if (ignoreCase)
            {
                // With ignoreCase, existing choices are lowercased before the membership test
                // below, while the phrase is compared as given.
                IEnumerable<string> temp = Text.GetChoices().Select(choice => choice.ToLowerInvariant());
                choices = temp;
            }
            else
            {
                choices = Text.GetChoices();
            }

            // A phrase that is already a choice reports success without being added again.
            if (choices.Contains(phrase))
            {
                return true;
            }

            // If this is multi-word phrase, remove individual words
            if (_allWordsClickable) {
                // Each run of consecutive word choices that spells the phrase is collected for
                // removal: with choices the, big, dog, the, cat and the phrase 'the big dog', the
                // first three are removed, and the second 'the' is dropped when 'cat' fails to
                // match 'big'.
                string[] words = phrase.SplitWords();
                if (words.Length > 1) {
                    WordOccurrence[] choicesWithOccurrences = Text.GetChoicesWithOccurrences().ToArray();
                    var choicesToRemove = new List<WordOccurrence>();
                    for (int i = 0; i < choicesWithOccurrences.Length; ++i) {
                        if (choicesWithOccurrences[i].Word != words[0]) continue;
                        int matchStart = choicesToRemove.Count;
                        choicesToRemove.Add(choicesWithOccurrences[i]);
                        for (int j = 1; j < words.Length; ++j) {
                            // A match running past the end of the choice list counts as partial.
                            if (i + j < choicesWithOccurrences.Length && choicesWithOccurrences[i + j].Word == words[j]) {
                                choicesToRemove.Add(choicesWithOccurrences[i + j]);
                            } else {
                                // A partial match discards only the choices collected for it.
                                choicesToRemove.RemoveRange(matchStart, choicesToRemove.Count - matchStart);
                                break;
                            }
                        }
                    }

                    // Every full run found is removed, not only the one for the requested
                    // occurrence, and words are compared case-sensitively.
                    foreach (WordOccurrence wordOccurrence in choicesToRemove) {
                        Text.RemoveChoice(wordOccurrence.Word, wordOccurrence.Occurrence);
                    }
                }
            }

            Text.AddChoice(phrase, occurrence, wholeInstance, ignoreCase);

            return true;
        }

        public void MakeAllWordsSelectable()
        {
            Text.AddAllWordsAsChoices();
        }

        public bool HighlightPhrase(string phrase, int occurrence, int lineNumber, bool ignoreCase = false)
        {
            // The search phrase is rewritten so that it includes the bold markup of words this box
            // bolded on that line.
            phrase = AddTagsForBoldedWords(phrase, occurrence, lineNumber);
            return Text.TextObject.HighlightText(phrase, occurrence, ignoreCase, false, true);
        }

        public bool UnHighlightPhrase(string phrase, int occurrence, int lineNumber, bool ignoreCase = false)
        {
            phrase = AddTagsForBoldedWords(phrase, occurrence, lineNumber);
            return Text.TextObject.UnHighlightText(phrase, occurrence, ignoreCase, false);
        }

        public void UnHighlightAllText()
        {
            Text.TextObject.UnHighlightAllText();
        }

        /// <summary>
        /// With lineNumber -1, the first line that holds the phrase as a whole instance is recorded
        /// and occurrence is passed on unchanged; with a line given, occurrence is recomputed as
        /// the comments below describe. On success the phrase and line are recorded once in
        /// _boldWords, while a failed BoldText is logged and returns false.
        /// </summary>
        public bool BoldPhrase(string phrase, int occurrence, int lineNumber = -1, bool ignoreCase = false)
        {
            int boldedLine = -1;
            var verifiedPhrase = false;
            int lineCorrectedOccurence = 0;

            if (lineNumber == -1)
            {
                foreach (LineData lineData in TextBoxData.Lines)
                {
                    verifiedPhrase = VerifyPhraseIsInText(phrase, lineData.Text, true, ignoreCase);
                    if (verifiedPhrase)
                    {
                        boldedLine = lineData.LineNumber;
                        break;
                    }
                }

                if (!verifiedPhrase)
                {
                    return false;
                }

                lineCorrectedOccurence = occurrence;
            }
            else
            {
                // With a line given, the occurrence passed on is the number of copies in earlier
                // lines plus one, e.g. it appears once on line 1 and lineNumber is 3, giving 2.
                foreach (LineData lineData in TextBoxData.Lines)
                {
                    verifiedPhrase = VerifyPhraseIsInText(phrase, lineData.Text, true, ignoreCase);
                    // Every copy within an earlier line is counted separately.
                    if (lineData.LineNumber < lineNumber)
                    {
                        if (verifiedPhrase)
                        {
                            lineCorrectedOccurence += CountWholeOccurrences(phrase, lineData.Text, ignoreCase);
                        }
                    }
                    else if (lineData.LineNumber == lineNumber)
                    {
                        if (verifiedPhrase)
                        {
                            lineCorrectedOccurence++;
                            boldedLine = lineData.LineNumber;
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }

            if (!verifiedPhrase)
            {
                return false;
            }

            var result = Text.TextObject.BoldText(phrase, lineCorrectedOccurence, ignoreCase, true);

            if (!result)
            {
                _logger.WarnFormat("BoldPhrase failed to bold: [{0}] on line: [{1}]", phrase, lineNumber);
                return false;
            }

            var boldLine = new TextBoxLine
            {
                Text = phrase,
                LineNumber = boldedLine
            };
            // Contains compares with TextBoxLine.Equals, so bolding the same text on the same line
            // twice keeps one entry.
            if (!_boldWords.Contains(boldLine))
            {
                _boldWords.Add(boldLine);
            }

            return true;
        }

        /// <summary>
        /// Unbolds only phrases that BoldPhrase recorded with the same text and line; the text must
        /// also appear as a whole instance somewhere in the full text.
        /// </summary>
        public bool UnBoldPhrase(string phrase, int occurrence, int lineNumber = -1, bool ignoreCase = false)
        {
            int boldedLine = -1;

            bool verifiedPhrase = false;
            int lineCorrectedOccurence = 0;

            if (!VerifyPhraseIsInText(phrase, Text.TextObject.GetText(), true, ignoreCase))
            {
                return false;
            }

            if (lineNumber == -1)
            {
                foreach (LineData lineData in TextBoxData.Lines)
                {
                    verifiedPhrase = VerifyPhraseIsInText(phrase, lineData.Text, true, ignoreCase);
                    if (verifiedPhrase)
                    {
                        boldedLine = lineData.LineNumber;
                        break;
                    }
                }

                if (!verifiedPhrase)
                {
                    return false;
                }

                lineCorrectedOccurence = occurrence;
            }
            else
            {
                // With a line given, that line is what the recorded entry is matched against,
                // whether or not the phrase is on it.
                boldedLine = lineNumber;
                foreach (LineData lineData in TextBoxData.Lines)
                {
                    verifiedPhrase = VerifyPhraseIsInText(phrase, lineData.Text, true, ignoreCase);
                    if (lineData.LineNumber < lineNumber)
                    {
                        if (verifiedPhrase)
                        {
                            lineCorrectedOccurence += CountWholeOccurrences(phrase, lineData.Text, ignoreCase);
                        }
                    }
                    else if (lineData.LineNumber == lineNumber)
                    {
                        if (verifiedPhrase)
                        {
                            lineCorrectedOccurence++;
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }

            var boldLine = new TextBoxLine
            {
                Text = phrase,
                LineNumber = boldedLine
            };
            // The entry is removed before UnBoldText runs, so a false result from UnBoldText still
            // leaves the phrase untracked.
            bool removed = _boldWords.Remove(boldLine);

            if (!removed)
            {
                return false;
            }

            return Text.TextObject.UnBoldText(phrase, lineCorrectedOccurence, ignoreCase, true);
        }

        private static int CountWholeOccurrences(string phrase, string text, bool ignoreCase)
        {
            int count = 0;
            // Asks for the 1st, 2nd, 3rd whole match and so on until one returns -1: if matches 1
            // and 2 exist and match 3 does not, the count is 2.
            while (text.NthWholeIndexOf(phrase, count + 1, ignoreCase) != -1)
            {
                count++;
            }
            return count;
        }

        private static bool VerifyPhraseIsInText(string phrase, string text, bool wholeInstance = true,
            bool ignoreCase = false)
        {
            // Only the first match is looked for, and -1 means the phrase is absent.
            int found = wholeInstance
                ? text.NthWholeIndexOf(phrase, 1, ignoreCase)
                : text.NthIndexOf(phrase, 1, ignoreCase);

            if (found == -1)
            {
                return false;
            }

            return true;
        }

        public List<IAudio> GetLineAudios()
        {
            // Returns a new list, so callers can change it without touching the dictionary; the
            // audio objects themselves are shared.
            return new List<IAudio>(_lineAudio.Values);
        }

        public IText GetText()
        {
            return Text.TextObject;
        }

        #region Disposable

        public void Dispose()
        {
            if (_audioSyncHighlighter != null)
            {
                _audioSyncHighlighter.Dispose();
            }
            foreach (var audio in _lineAudio.Values)
            {
                audio.Dispose();
            }

            if (_wordAudio != null)
            {
                foreach (var audio in _wordAudio)
                {
                    audio.Dispose();
                }
            }
        }

        #endregion Disposable

        #region Event Handlers

        private void AudioSequenceOnStopped(object sender, AudioSequenceEventArgs audioSequenceEventArgs)
        {
            // Detaching here undoes the subscriptions made by ReadTextBox and by the Audio branch
            // of ReadLine.
            _audioManager.AudioStarted -= AudioManagerOnAudioStarted;
            _audioManager.AudioStopped -= AudioManagerOnAudioStopped;
            _readTextBoxComplete.RaiseEvent(this, audioSequenceEventArgs);
        }

        private void TextOnChoicePressed(object sender, ChoicePressEventArgs choicePressEventArgs)
        {
            _pressed.RaiseEvent(this, choicePressEventArgs);
        }

        #endregion

        #region Media

        private void DownloadMedia()
        {
            foreach (var lineData in _textBoxData.Lines)
            {
                if (string.IsNullOrEmpty(lineData.AudioFile))
                {
                    lineData.AudioFile = _defaultAudioPrefix + "line" + lineData.LineNumber;
                }
                _lineAudio.Add(lineData.LineNumber,
                    _audioFactory.Create(_mediaSet, lineData.AudioFile, AudioType.LessonSpecific));
            }
        }

        #endregion

        #region IDownloadable implementation

        public bool IsDownloaded
        {
            // True when no line audio reports itself as not downloaded, which includes a box with
            // no lines.
            get { return _lineAudio.Values.Count(audio => !audio.IsDownloaded) == 0; }
        }

        public DownloadWaitEvent Download()
        {
            return new DownloadWaitEvent(this);
        }

        public IMediaElementLoader MediaElementLoader
        {
            // Accessing this always throws NotSupportedException.
            get { throw new NotSupportedException(); }
        }

        #endregion

        private void AudioManagerOnAudioStarted(object sender, AudioEventArgs audioEventArgs)
        {
            // The manager raises this for any audio it plays while subscribed; audio whose name
            // matches no line's AudioFile is skipped by the null check.
            if (_audioHighlightOption == AudioHighlightOption.Audio)
            {
                LineData text = GetTextFromAudioFileName(audioEventArgs.Audio.AudioName);
                if (text != null)
                {
                    // Highlights the first occurrence of the line's stripped text, ignoring case,
                    // and only logs a warning if that fails.
                    var highlighted = HighlightPhrase(text.Text, 1, text.LineNumber, true);
                    if (!highlighted)
                    {
                        _logger.WarnFormat("TextBox AudioManagerOnAudioStarted: Couldn't highlight [{0}]", text.Text);
                    }
                }
            }
        }

        private void AudioManagerOnAudioStopped(object sender, AudioEventArgs audioEventArgs)
        {
            if (_audioHighlightOption == AudioHighlightOption.Audio)
            {
                LineData text = GetTextFromAudioFileName(audioEventArgs.Audio.AudioName);
                if (text != null)
                {
                    // Mirrors the start handler, removing the highlight once the line's audio
                    // stops.
                    var highlighted = UnHighlightPhrase(text.Text, 1, text.LineNumber, true);
                    if (!highlighted)
                    {
                        _logger.WarnFormat("TextBox AudioManagerOnAudioStopped: Couldn't unhighlight [{0}]",
                            text.Text);
                    }
                }
            }
        }

        private LineData GetTextFromAudioFileName(string audioFileName)
        {
            // Returns null when no line uses this audio name; otherwise the first matching line is
            // copied into a new LineData, so the stored line is not altered.
            LineData[] lines =
                _textBoxData.Lines.Where(line => line.AudioFile == audioFileName).ToArray();
            int found = lines.Length;
            if (found == 0)
            {
                return null;
            }

            var retData = new LineData();

            foreach (LineData line in _textBoxData.Lines)
            {
                if (line.AudioFile == audioFileName)
                {
                    // Trimming and dropping the <u> tags turns ' <u>Cat</u> sat ' into 'Cat sat',
                    // the plain text passed to the highlight calls.
                    string strippedText =
                        line.Text.Trim().Replace("<u>", string.Empty).Replace("</u>", string.Empty);
                    retData.Text = strippedText;
                    retData.AudioFile = line.AudioFile;
                    retData.LineNumber = line.LineNumber;
                    break;
                }
            }

            return retData;
        }

        private String AddTagsForBoldedWords(String phrase, int occurrence, int lineNumber)
        {
            if (phrase == null)
            {
                return null;
            }

            foreach (var boldWord in _boldWords)
            {
                if (boldWord.LineNumber != lineNumber)
                {
                    continue;
                }

                // Lines[lineNumber - 1] relies on line numbers that start at 1 with no gaps, as
                // sorted in the constructor.
                if (!VerifyPhraseIsInText(boldWord.Text, _textBoxData.Lines[lineNumber - 1].Text, true,
                    true))
                {
                    continue;
                }

                var possibleMatch = phrase.EvaluateIfWordIsTagged(boldWord.Text,
                    HtmlParse.RgxBoldTag, occurrence, true, true);

                // A word the phrase already tags as bold is left as it is, so the tags are not
                // doubled.
                if (possibleMatch != null)
                {
                    continue;
                }

                HtmlTagActionResult processedText = phrase.TagWord(boldWord.Text, occurrence,
                    "<b>{0}</b>", true, true, true);

                if (processedText.Success)
                {
                    phrase = processedText.FormattedString;
                }
            }
            return phrase;
        }

    }
}
