/*
 * Holds one context question: a sentence, context strings, nested lists of clues and word choices.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class UnderstandingContextQuestionData
    {
        public int QuestionNumber { get; set; }
        public string Sentence { get; set; }
        public List<string> Context { get; set; }
        public List<List<string>> Clues { get; set; }
        public List<string> Words { get; set; }

        public UnderstandingContextQuestionData()
        {
            // These numbers are only starting capacities; the lists still begin empty and can grow
            // past them.
            Context = new List<string>(2);
            Clues = new List<List<string>>(2);
            Words = new List<string>(3);
        }

        /// <summary>
        /// Keeps the caller's list references as given and leaves QuestionNumber at 0.
        /// </summary>
        public UnderstandingContextQuestionData(string sentence, List<string> context, List<List<string>> clues, List<string> words)
        {
            Sentence = sentence;
            Context = context;
            Clues = clues;
            Words = words;
        }
    }
}
