/*
 * Turns an AudioSequence into a fixed, ordered list of audio and record pairs. The list is built
 * once in the constructor, and GetNextAudio walks it with a cursor. Dynamic entries are resolved
 * to L1 or L2 from the playing mode, the Student language support options and the number of times
 * through. Missing or stubbed records are skipped, and a stub may be added at the end.
 * AlternateByTimesThrough entries can trigger a second pass that forces L2. In AutotranslateFade,
 * the first time through appends an L1 pass after the L2 one. The static GetAudioRecords helpers
 * list every record an audio or sequence could need.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix.Support;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.Media
{
    public class AudioSequenceHelper
    {
        private readonly ILogger _logger;
        private readonly List<IAudio> _audioList;
        private readonly int _activityTimesThrough;
        private readonly AudioSequencePlayingMode _audioSequencePlayingMode;
        private readonly IStub _stub;
        /// <summary>
        /// Index of the next entry in _calculatedAudioList. When it equals Count, the sequence is
        /// exhausted.
        /// </summary>
        private int _audioPointer;
        private readonly List<AudioAudioRecord> _calculatedAudioList;

        /// <summary>
        /// Pairs a sequence entry with the record resolved for it, so the caller gets both the
        /// audio and its data.
        /// </summary>
        protected struct AudioAudioRecord
        {
            public IAudio Audio { get; set; }
            public AudioRecord AudioRecord { get; set; }
        }

        public AudioSequenceHelper(ILogger logger, int activityTimesThrough, AudioSequence audioSequence, AudioSequencePlayingMode audioSequencePlayingMode, IStub stub)
        {
            _logger = logger;
            _activityTimesThrough = activityTimesThrough;
            _audioList = audioSequence.Audios;
            _audioSequencePlayingMode = audioSequencePlayingMode;
            _stub = stub;
            _audioPointer = 0;
            // The list is fixed from here on; GetNextAudio only reads it. Later changes to Student
            // settings therefore do not affect this helper.
            _calculatedAudioList = GetAudioAudioRecordList();
        }

        /// <summary>
        /// Maps a concrete audio type to a language argument for LookupAudio, with null for
        /// Language. Dynamic and Unknown throw, so callers must resolve Dynamic first.
        /// </summary>
        private AudioRecord LookupAudioRecord(IMediaSet mediaSet, string audioName, AudioType audioType, AudioRequirement audioRequirement)
        {
            switch (audioType)
            {
                case AudioType.L1:
                    return mediaSet.LookupAudio(audioName, Student.L1, audioRequirement);
                case AudioType.L2:
                    return mediaSet.LookupAudio(audioName, Student.L2, audioRequirement);
                case AudioType.Language:
                    return mediaSet.LookupAudio(audioName, null, audioRequirement);
                default:
                    throw new Exception("Unhandled audioType");
            }
        }

        /// <summary>
        /// sequenceInterator 0 is the main pass and 1 is the appended L1 pass.
        /// replaceAbWithStudentL2 forces AlternateByTimesThrough entries to L2 during the fallback
        /// pass.
        /// </summary>
        private List<AudioAudioRecord> GetAudioAudioRecordList(int sequenceInterator = 0, bool replaceAbWithStudentL2 = false)
        {
            var list = new List<AudioAudioRecord>();

            bool someAreAb = false;
            bool someAreLoaded = false;
            var firstAudio = (IAudio)null;

            foreach (var audio in _audioList)
            {
                var mediaSet = audio.MediaSet;
                var audioName = audio.AudioName;
                var audioType = audio.AudioType;
                var audioRequirement = audio.AudioRequirement;

                // Translate AudioType.Dynamic and language support up front so we don't have to deal
                // with Dynamic after this point
                if (audioType == AudioType.Dynamic)
                {
                    // PlayL2Only, and PlayL1L2 outside AutotranslateFade, both give L1. Example:
                    // PlayL1L2 with AutotranslateFade and times through 0 gives L2 on pass 0 and
                    // L1 on pass 1. The same setup with times through 1 gives L2.
                    if (_audioSequencePlayingMode == AudioSequencePlayingMode.PlayL2Only 
                        || (_audioSequencePlayingMode == AudioSequencePlayingMode.PlayL1L2 && Student.LanguageSupportOptions != LanguageSupportOptions.AutotranslateFade))
                    {
                        // Use L1
                        audioType = AudioType.L1;
                    }
                    else if (Student.LanguageSupportOptions == LanguageSupportOptions.Immersion)
                    {
                        // Use L2
                        audioType = AudioType.L2;
                    }
                    else if (_activityTimesThrough < 1)
                    {
                        // AutotranslateFade
                        if (Student.LanguageSupportOptions == LanguageSupportOptions.AutotranslateFade)
                        {
                            audioType = 0 == sequenceInterator ? AudioType.L2 : AudioType.L1;
                        }
                        else // Student.LanguageSupportOptions = Standard or LanguageSupportOptions.AutoTranslateToL1
                        {
                            audioType = AudioType.L1;
                        }
                    }
                    else
                    {
                        // Use L2
                        audioType = AudioType.L2;
                    }
                }

                // Records that the sequence has alternate audio, so a total miss on it can be
                // detected after the loop.
                if (audioRequirement == AudioRequirement.AlternateByTimesThrough)
                {
                    someAreAb = true;
                    if (replaceAbWithStudentL2)
                    {
                        audioType = AudioType.L2;
                    }
                }
                var record = LookupAudioRecord(mediaSet, audioName, audioType, audioRequirement);
                // Unusable records are dropped. The first dropped audio is kept so a stub can be
                // attached to it if nothing plays.
                if (record == null || record.IsStubbed)
                {
                    if (firstAudio == null)
                        firstAudio = audio;
                }
                else
                {
                    list.Add(new AudioAudioRecord { Audio = audio, AudioRecord = record });
                    // Only a loaded AlternateByTimesThrough entry sets this flag; other loaded
                    // entries leave it unchanged.
                    someAreLoaded = someAreLoaded || audioRequirement == AudioRequirement.AlternateByTimesThrough;
                }
            }

            // Alternate entries exist but none loaded. Pass 0 replaces the whole list with a rerun
            // that forces L2. The L1 pass returns empty, so nothing is appended. The
            // replaceAbWithStudentL2 check stops the rerun from recursing again.
            if (someAreAb && !someAreLoaded && !replaceAbWithStudentL2)
            {
                if (0 == sequenceInterator)
                {
                    // This was instructional audio, but the english version wasn't found and the student language is not english.
                    // Use the Student languages audio version, even if that's not what we want.
                    _logger.Debug("Using English audio for instructional AB audio because no translation exists");
                    list = GetAudioAudioRecordList(0, true);
                }
                else
                {
                    // We don't play L1 in AutotranslateFade if a translation doesn't exist!
                    _logger.Debug("Not playing L1 in AutotranslateFade because no translation exists");
                    return new List<AudioAudioRecord>();
                }
            }
            else if (Student.LanguageSupportOptions == LanguageSupportOptions.AutotranslateFade && Student.L1 != Student.L2 && _activityTimesThrough < 1)
            {
                // Applies when AutotranslateFade is on, L1 differs from L2 and this is the first
                // time through. Example: one Dynamic entry produces [L2 record, L1 record].
                if (_audioSequencePlayingMode == AudioSequencePlayingMode.PlayL1L2 
                    || _audioSequencePlayingMode == AudioSequencePlayingMode.PlayL1
                    || _audioSequencePlayingMode == AudioSequencePlayingMode.PlayL2)
                {
                    // Requiring pass 0 keeps the appended L1 pass from appending yet another pass.
                    if (0 == sequenceInterator && _audioList.Any(a => a.AudioType == AudioType.Dynamic))
                    {
                        list.AddRange(GetAudioAudioRecordList(1)); // Add L1
                    }
                }
            }

            // Empty results for a sequence that has any non-Optional entry still yield one
            // playable item. That item is the shared stub, paired with the first skipped audio.
            if (list.Count == 0 && _audioList.Any(a => a.AudioRequirement != AudioRequirement.Optional))
                list.Add(new AudioAudioRecord { Audio = firstAudio, AudioRecord = _stub.Audio });

            return list;
        }

        /// <summary>
        /// Returns entries in order and advances the cursor. Past the end, both outputs are null
        /// and the cursor stays put, so every later call also returns nulls.
        /// </summary>
        public void GetNextAudio(out IAudio audioToPlay, out AudioRecord audioRecordToPlay)
        {
            if (_audioPointer == _calculatedAudioList.Count)
            {
                audioRecordToPlay = null;
                audioToPlay = null;
            }
            else
            {
                audioToPlay = _calculatedAudioList[_audioPointer].Audio;
                audioRecordToPlay = _calculatedAudioList[_audioPointer].AudioRecord;
                _audioPointer++;
            }
        }

        /// <summary>
        /// Unlike the instance path, Dynamic returns both L1 and L2 lookups, and unmatched types
        /// return an empty list instead of throwing. Results are not filtered for null or stubbed
        /// records.
        /// </summary>
        public static IEnumerable<AudioRecord> GetAudioRecords(IAudio audio)
        {
            var audioRecordList = new List<AudioRecord>();
            var mediaSet = audio.MediaSet;
            switch (audio.AudioType)
            {
                case AudioType.L1:
                    audioRecordList.Add(mediaSet.LookupAudio(audio.AudioName, Student.L1, audio.AudioRequirement));
                    break;
                case AudioType.L2:
                    audioRecordList.Add(mediaSet.LookupAudio(audio.AudioName, Student.L2, audio.AudioRequirement));
                    break;
                case AudioType.Dynamic:
                    // Explicitly load in both
                    audioRecordList.Add(mediaSet.LookupAudio(audio.AudioName, Student.L1, audio.AudioRequirement));
                    audioRecordList.Add(mediaSet.LookupAudio(audio.AudioName, Student.L2, audio.AudioRequirement));
                    break;
                case AudioType.Language:
                    audioRecordList.Add(mediaSet.LookupAudio(audio.AudioName, null, audio.AudioRequirement));
                    break;
            }
            return audioRecordList;
        }

        /// <summary>
        /// Concatenates the per-audio lists in sequence order, so Dynamic entries contribute two
        /// records each.
        /// </summary>
        public static IEnumerable<AudioRecord> GetAudioRecords(AudioSequence audioSequence)
        {
            var audioRecordList = new List<AudioRecord>();
            foreach (var audio in audioSequence.Audios)
            {
                audioRecordList.AddRange(GetAudioRecords(audio));
            }
            return audioRecordList;
        }
    }
}
