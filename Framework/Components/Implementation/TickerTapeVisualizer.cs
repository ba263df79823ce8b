/*
 * Reveals a text one word at a time in step with audio cue points. The constructor splits the text
 * on delimiters, hides each word instance in order, and subscribes to every clip's Started and
 * CuePointReached events and to the sequence's Stopped event. Each cue point shows the next word
 * in split order. A stopped sequence resets that position and is passed on through Stopped, and
 * Dispose detaches every handler.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Framework.Components.Implementation
{
    public class TickerTapeVisualizer : IDisposable, ITickerTapeVisualizer
    {
        private static readonly char[] DefaultDelimiters = new [] {' ', '\t'};

        private readonly ILogger _loggingManager;
        private readonly int _startIndex;
        /// <summary>
        /// Position in _splitSentence of the next word to show; each cue point advances it and a
        /// stopped sequence resets it to 0.
        /// </summary>
        private int _cuePointIndex;
        private readonly AudioSequence _sequence;
        private readonly IText _text;
        /// <summary>
        /// Running count per word, used to number instances when hiding and in warnings.
        /// </summary>
        private readonly Dictionary<string, int> _wordInstances;
        private readonly string[] _splitSentence;

        public event AudioSequenceEventHandler Stopped;
        public bool Enabled { get; set; }

        public TickerTapeVisualizer(ILogger loggingManager, AudioSequence audioSequence, IText text, char[] delimeters = null, int startIndex = 0)
        {
            _loggingManager = loggingManager;
            _startIndex = startIndex;
            _sequence = audioSequence;
            _text = text;
            _wordInstances = new Dictionary<string, int>();
            _splitSentence = SplitString(text.GetText(), delimeters ?? DefaultDelimiters);

            foreach (var audio in _sequence.Audios)
            {
                audio.Started += AudioStarted;
                audio.CuePointReached += CuePointHandler;
            }
            _sequence.Stopped += AudioSequenceStopped;
            Enabled = true;

            // Hides words by instance number so repeats are hidden separately: in "go go now" the
            // two "go"s are hidden as instances 1 and 2.
            foreach (string t in _splitSentence)
            {
                int count = 0;
                if (_wordInstances.ContainsKey(t))
                {
                    count = _wordInstances[t];
                }
                _wordInstances[t] = ++count;
                bool success = _text.HideWord(t, count, startIndex:_startIndex);
                if (!success)
                {
                    _loggingManager.WarnFormat("Was not able to hide word: {0} index: {1}", t, count);
                }
            }
        }

        private static string[] SplitString(string text, char[] delimeters)
        {
            // RemoveEmptyEntries drops empty pieces, so "a  b" with two spaces yields two words,
            // not three.
            return text.Split(delimeters, System.StringSplitOptions.RemoveEmptyEntries);
        }

        private void AudioStarted(object sender, AudioEventArgs args)
        {
            // Counts restart whenever any clip starts.
            _wordInstances.Clear();
        }

        private void AudioSequenceStopped(object sender, AudioSequenceEventArgs args)
        {
            _cuePointIndex = 0;
            if (Stopped != null)
            {
                Stopped(sender, args);
            }
        }

        private void CuePointHandler(object sender, CuePointReachedEventArgs args)
        {
            if (!Enabled)
            {
                return;
            }

            // Takes the next word by position, whichever clip raised the cue point; the count kept
            // here appears only in the warning, since ShowWord is given no instance number.
            string sentence = _splitSentence[_cuePointIndex++];
            int count = 0;
            if (_wordInstances.ContainsKey(sentence))
            {
                count = _wordInstances[sentence];
            }
            _wordInstances[sentence] = ++count;
            bool success = _text.ShowWord(sentence, startIndex:_startIndex, softFail:true);
            if (!success)
            {
                _loggingManager.WarnFormat("Was not able to show word: {0} index: {1}", sentence, count);
            }
        }

        public void Dispose()
        {
            foreach (var sound in _sequence.Audios)
            {
                sound.CuePointReached -= CuePointHandler;
                sound.Started -= AudioStarted;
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
    }
}
