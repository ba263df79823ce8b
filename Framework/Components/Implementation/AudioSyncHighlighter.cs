/*
 * Highlights the words of a text one at a time as cue points fire in a sequence of audio clips.
 * The constructor splits the text into words and attaches handlers to each clip's start, cue-point
 * and stop events and to the sequence's stop event. A cue point supplies its word in one of two
 * ways: from the cue point's own text when cue points are named, or from the next split word
 * otherwise. A per-word count picks which occurrence of a repeated word to highlight. Dispose
 * detaches the handlers.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Framework.Components.Implementation
{
    public class AudioSyncHighlighter : IDisposable, IAudioSyncHighlighter
    {
        private readonly int _startIndex;
        private readonly bool _isCuePointNamed;
        private readonly AudioSequence _sequence;
        protected readonly IText _text;

        /// <summary>
        /// Counts per lower-cased word how often it has been highlighted since the current clip
        /// started, giving the occurrence number passed to HighlightText.
        /// </summary>
        private readonly Dictionary<string, int> _wordInstances;

        /// <summary>
        /// The text's words, read in order by _cuePointIndex only when cue points are not named.
        /// </summary>
        private readonly string[] _splitSentence;
        /// <summary>
        /// Advances across clips; only the sequence stopping or ResetCuePointIndex rewinds it, not
        /// a single clip starting.
        /// </summary>
        protected int _cuePointIndex;

        public event AudioSequenceEventHandler Stopped;
        public bool Enabled { get; set; }

        private static readonly char[] DefaultDelimiters = new[] { ' ', '\n', ',', '.', ':', '-', '\t', '"', '!', '“', '”', '\n' };
        public AudioSyncHighlighter(AudioSequence audioSequence, IText text, char[] delimeters = null, bool isCuePointsNamed = true, int startIndex = 0)
        {
            _startIndex = startIndex;
            _isCuePointNamed = isCuePointsNamed;
            _sequence = audioSequence;
            _text = text;
            _wordInstances = new Dictionary<string, int>();
            // RemoveEmptyEntries drops the gaps between adjacent delimiters, so "Hi, there." gives
            // ["Hi", "there"] and each cue point maps to a real word.
            _splitSentence = SplitString(text.GetText(), delimeters ?? DefaultDelimiters);
            foreach (var audio in _sequence.Audios)
            {
                audio.Started += AudioStarted;
                audio.CuePointReached += CuePointHandler;
                audio.Stopped += AudioStopped;
            }
            _sequence.Stopped += AudioSequenceStopped;
            Enabled = true;
        }

        private static string[] SplitString(string text, char[] delimeters)
        {
            return text.Split(delimeters, StringSplitOptions.RemoveEmptyEntries);
        }

        private void AudioStarted(object sender, AudioEventArgs args)
        {
            // Occurrence counts restart per clip, while the word index carries on.
            _wordInstances.Clear();
        }

        private void AudioSequenceStopped(object sender, AudioSequenceEventArgs args)
        {
            _cuePointIndex = 0;
            _text.UnHighlightAllText();
            if (Stopped != null) Stopped(sender, args);
        }

        private void AudioStopped(object sender, AudioEventArgs args)
        {
            _text.UnHighlightAllText();
        }

        private void CuePointHandler(object sender, CuePointReachedEventArgs args)
        {
            // While disabled, a cue point changes nothing, so neither the word index nor the
            // counts move.
            if (!Enabled)
                return;

            // In unnamed mode there must be no more cue points than split words before a reset, or
            // the array index runs past the end.
            string word = _isCuePointNamed ? args.Text.ToLower() : _splitSentence[_cuePointIndex++].ToLower();
            _text.UnHighlightAllText();
            int wordInstance = 0;
            if (_wordInstances.ContainsKey(word))
                wordInstance = _wordInstances[word];
            // For "the cat and the dog" with cues the, cat, and, the, the fourth cue counts "the"
            // as 2 and highlights its second occurrence.
            _wordInstances[word] = ++wordInstance;
            _text.HighlightText(word, wordInstance, true, true, true, _startIndex);
        }

        public void Dispose()
        {
            foreach (var audio in _sequence.Audios)
            {
                audio.CuePointReached -= CuePointHandler;
                audio.Started -= AudioStarted;
                audio.Stopped -= AudioStopped;
            }
            _sequence.Stopped -= AudioSequenceStopped;
        }


        public void Enable()
        {
            Enabled = true;
        }

        public void Disable()
        {
            Enabled = false;
        }

        /// <summary>
        /// Rewinds the word index, as the whole sequence stopping does, so a replay highlights
        /// from the first word again.
        /// </summary>
        public void ResetCuePointIndex()
        {
            _cuePointIndex = 0;
        }
    }
}
