/*
 * Ties a block of page text to an audio sequence so that words are highlighted as the narration
 * plays. The constructor subscribes to each audio's start, stop and cue-point events. When the
 * sequence has audio, it also subscribes to the sequence's own start and stop, which are relayed
 * as StartedReading and StoppedReading. GetCuePoint turns each cue point into a word plus its
 * running occurrence count, which is then highlighted; cues named like "cue3" step through the
 * text's words in order, skipping punctuation. The word counts and cue position carry across cues
 * and are reset when the last audio stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Book.Events;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Book
{
    public class ReadableTextPageElement : TextPageElement, IReadable
    {
        /// <summary>
        /// When the activity's dataset is in MissingMannyDatasets and the cue word is in this list,
        /// highlighting is requested with the parser turned off; either condition alone keeps it
        /// on.
        /// </summary>
        private readonly string[] MissingMannyCharacterNames =
                                    { "ace", "bob", "bonnie", "barney", "carmen", "starr", "manny" };
        private readonly int[] MissingMannyDatasets = { 1020, 2020 };

        private readonly List<string> _lines;
        /// <summary>
        /// Maps each cue word to how many times it has been cued so far, giving the occurrence
        /// number to highlight; cleared when the last audio stops and on Dispose.
        /// </summary>
        private readonly Dictionary<string, int> _wordInstances;
        private readonly AudioSequence _audibleElement;
        private readonly int _lastCuePointIndex;
        /// <summary>
        /// Index into _wordsInLine of the word the last positional cue landed on; -1 means none
        /// yet, so the first positional cue lands on index 0.
        /// </summary>
        private int _cuePointIndex = -1;
        /// <summary>
        /// Set when a positional cue ran past the end and was clamped back to the last word, so
        /// that word's count is not increased again.
        /// </summary>
        private bool _addedLastCuePointToInstance;
        private readonly string[] _wordsInLine;
        private ReadingEventHandler _startedReading;
        private ReadingEventHandler _stoppedReading;

        public ReadableTextPageElement(Activity activity, AudioSequence audibleElement, IText visibleElement, List<string> lines, int boxNumber = -1)
            : base(activity, visibleElement, boxNumber, true)
        {
            _audibleElement = audibleElement;
            _wordInstances = new Dictionary<string, int>();

            foreach (var audio in _audibleElement.Audios)
            {
                audio.Started += AudioStartedHandler;
                audio.Stopped += AudioStoppedHandler;
                audio.CuePointReached += AudioCuePointReachedHandler;
            }

            if (_audibleElement.Audios.Count > 0)
            {
                _audibleElement.Started += AudioSequenceStartedHandler;
                _audibleElement.Stopped += AudioSequenceStoppedHandler;
            }
            
            // _wordsInLine must be filled before GetLastCueWordLocation runs, because that method
            // and SkipWord read it.
            _wordsInLine = GetWords();
            _lastCuePointIndex = GetLastCueWordLocation();
            _lines = lines;
        }

        /// <summary>
        /// Detaches only the per-audio handlers; the sequence-level handlers stay attached, so
        /// StartedReading and StoppedReading still fire.
        /// </summary>
        public void RemoveDefaultAudioHandlers()
        {
            foreach (var audio in _audibleElement.Audios)
            {
                audio.Started -= AudioStartedHandler;
                audio.Stopped -= AudioStoppedHandler;
                audio.CuePointReached -= AudioCuePointReachedHandler;
            }
        }

        protected void AudioCuePointReachedHandler(Object sender, CuePointReachedEventArgs args)
        {
            Unhighlight();
            IText visibleElement = (IText) VisibleElement;

            CuePoint cp = GetCuePoint(args);

            bool underline = true;
            bool wordPerLine = true;
            // The parser is turned off only when both the dataset and the word appear in the lists
            // above, e.g. dataset 1020 with the word "bob".
            bool useParser = !MissingMannyDatasets.Contains(Activity.DataSet)
                             || !MissingMannyCharacterNames.Contains(cp.Text);
            visibleElement.HighlightText(cp.Text, cp.Instance, underline, wordPerLine, useParser);
        }

        public CuePoint GetCuePoint(CuePointReachedEventArgs args)
        {
            // Carets are stripped and written back into args, so the rest of the method reads the
            // cleaned text.
            if (args.Text.Contains("^"))
            {
                args.Text = args.Text.Replace("^", "");
            }

            string word = args.Text.ToLower();

            if (word.Contains('*'))
            {
                word = CuePoint.GetCueWordFromAbbreviation(word.Replace("*", ""));
            }

            _addedLastCuePointToInstance = false;

            // A word starting with "cue" and followed by a space or digit is positional: it names
            // no word, so the next word of the text is used instead. With words [Hi, ",", Bob,
            // "."], the first cue gives index 0 "hi". The second lands on "," and skips to 2
            // "bob". The third skips "." and runs to 4, which is clamped back to 2, so "bob" is
            // returned again with its count unchanged.
            if (word.StartsWith("cue") && word.Length > 3)
            {
                if (word[3] == ' ' || (word[3] >= '0' && word[3] <= '9'))
                {
                    _cuePointIndex++;

                    while (_cuePointIndex < _wordsInLine.Length && SkipWord(_cuePointIndex))
                    {
                        _cuePointIndex++;
                    }

                    _addedLastCuePointToInstance = CleanCuePointIndex();
                    word = _wordsInLine[_cuePointIndex].ToLower();
                }
            }

            CuePoint cuePoint = new CuePoint { Text = word };

            // A clamped cue repeats the previous word, so its instance number stays the same
            // instead of counting a new occurrence.
            if (!_addedLastCuePointToInstance)
            {
                if (_wordInstances.ContainsKey(cuePoint.Text))
                {
                    _wordInstances[cuePoint.Text] = _wordInstances[cuePoint.Text] + 1;
                }
                else
                {
                    _wordInstances.Add(cuePoint.Text, 1);
                }
            }

            cuePoint.Instance = _wordInstances[cuePoint.Text];

            return cuePoint;
        }

        /// <summary>
        /// Walks back from the final word past trailing punctuation; it stops at 0 even if that
        /// word is punctuation, so a text of only punctuation yields 0.
        /// </summary>
        protected int GetLastCueWordLocation()
        {
            int wordPosition = _wordsInLine.Length - 1;

            // If the word position is greater than 0 and should be skipped, decrement.
            while (wordPosition > 0 && SkipWord(wordPosition))
            {
                wordPosition--;
            }

            return wordPosition;
        }

        /// <summary>
        /// Positions past the end count as skippable, which ends the forward scan in GetCuePoint.
        /// The check is a substring test against the punctuation set, so single marks such as ","
        /// or "." match.
        /// </summary>
        protected bool SkipWord(int wordPosition)
        {
            if (wordPosition >= _wordsInLine.Length)
            {
                return true;
            }
            
            return ",'?\"!.".Contains(_wordsInLine[wordPosition]);
        }

        /// <summary>
        /// Returns true when the index ran off the end and was pulled back to the last real word.
        /// </summary>
        protected bool CleanCuePointIndex()
        {
            if (_cuePointIndex >= _wordsInLine.Length)
            {
                _cuePointIndex = _lastCuePointIndex;
                return true;
            }

            return false;
        }

        protected void AudioStartedHandler(Object sender, AudioEventArgs args)
        {
        }

        protected void AudioStoppedHandler(Object sender, AudioEventArgs args)
        {
            if (_cuePointIndex > _wordsInLine.Length)
            {
                _cuePointIndex = -1;
            }

            Unhighlight();

            // Counts and position reset only after the audio whose name matches the sequence's
            // last audio stops, so cues across the several audios of one reading share one
            // numbering. The match is by name, not by object.
            if (args.Audio.AudioName == _audibleElement.Audios.Last().AudioName)
            {
                _wordInstances.Clear();
                _cuePointIndex = -1;
            }
        }

        private void AudioSequenceStartedHandler(Object sender, AudioSequenceEventArgs args)
        {
            if (_startedReading != null)
            {
                _startedReading(this, new ReadingEventArgs());
            }
        }

        private void AudioSequenceStoppedHandler(Object sender, AudioSequenceEventArgs args)
        {
            if (_stoppedReading != null)
            {
                _stoppedReading(this, new ReadingEventArgs());
            }
        }

        public void HighlightLine(int line)
        {
            line--;

            ((IText)VisibleElement).HighlightText(_lines[line], 1, false, true, true);
        }

        public event ReadingEventHandler StartedReading
        {
            add
            {
                _startedReading += value;
            }
            remove
            {
                _startedReading -= value;
            }
        }

        public event ReadingEventHandler StoppedReading
        {
            add
            {
                _stoppedReading += value;
            }
            remove
            {
                _stoppedReading -= value;
            }
        }

        /// <summary>
        /// Highlights the line first, then wraps the matching audio alone in a new sequence, again
        /// turning the 1-based number into a 0-based index.
        /// </summary>
        public AudioSequence GetLineAudio(int line)
        {
            HighlightLine(line);
            return new AudioSequence(new[] { _audibleElement.Audios[--line] });
        }

        public AudioSequence GetAudio()
        {
            return _audibleElement;
        }

        public void Stop()
        {
            ((IText)VisibleElement).Unhighlight();
        }

        /// <summary>
        /// Drops subscribers, clears counts and undoes the constructor's subscriptions, repeating
        /// its Audios.Count check, before the base cleanup.
        /// </summary>
        public override void Dispose()
        {
            _startedReading = null;
            _stoppedReading = null;

            _wordInstances.Clear();

            foreach (var audio in _audibleElement.Audios)
            {
                audio.Started -= AudioStartedHandler;
                audio.Stopped -= AudioStoppedHandler;
                audio.CuePointReached -= AudioCuePointReachedHandler;
            }

            if (_audibleElement.Audios.Count > 0)
            {
                _audibleElement.Started -= AudioSequenceStartedHandler;
                _audibleElement.Stopped -= AudioSequenceStoppedHandler;
            }

            base.Dispose();
        }
    }
}
