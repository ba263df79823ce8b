/*
 * Holds one dataset of word entries, each pairing its texts with audio filenames. The target word
 * and its definition each have a plain and a translated audio file, and the definition also has an
 * illustration file. The correct and incorrect sentences, the two correct choices and the two
 * distractors each carry one audio file, and the matching game has a prompt audio file with no
 * text. Every field is a string, and Entries is null until assigned.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class WordATronDatasetData
    {
        public int Dataset { get; set; }
        public List<WordATronDatasetEntry> Entries { get; set; } 
    }

    public class WordATronDatasetEntry
    {
        public string TargetType { get; set; }
        public string TargetWord { get; set; }
        public string TargetWordAudioFilename { get; set; }
        public string TargetWordTranslatedAudioFilename { get; set; }
        public string Definition { get; set; }
        public string DefinitionAudioFilename { get; set; }
        public string DefinitionTranslatedAudioFilename { get; set; }
        public string DefinitionIllustrationFilename { get; set; }
        public string CorrectSentence { get; set; }
        public string CorrectSentenceAudioFilename { get; set; }
        public string IncorrectSentence { get; set; }
        public string IncorrectSentenceAudioFilename { get; set; }
        public string MatchingGamePromptAudioFilename { get; set; }
        public string Correct1 { get; set; }
        public string Correct1AudioFilename { get; set; }
        public string Correct2 { get; set; }
        public string Correct2AudioFilename { get; set; }
        public string Distractor1 { get; set; }
        public string Distractor1AudioFilename { get; set; }
        public string Distractor2 { get; set; }
        public string Distractor2AudioFilename { get; set; }
    }
}
