using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace QuaviTix.DynamicDataPOCOs.English
{
    /// <summary>
    /// One dataset of the problem-and-solution activities: passages, each with a problem, its
    /// solutions and the other sentences as distractors.
    /// </summary>
    public class ProblemSolutionData
    {
        public int Dataset { get; set; }
        public List<Passage> Passages { get; set; } = new List<Passage>();

        /// <summary>
        /// Splits every passage into sentences and adds each sentence that is neither the
        /// problem nor a solution to its distractors, once.
        /// </summary>
        public void AddDistractors()
        {
            foreach (var passage in Passages)
            {
                // A sentence ends with . ! ? or : and the next one starts with a capital letter.
                string[] sentences = Regex.Split(passage.FullText, @"(?<=[.!?:])\s+(?=[A-Z])");
                passage.Sentences = new List<string>(sentences);

                HashSet<string> nonDistractors = new HashSet<string> { passage.Problem };
                foreach (var solution in passage.Solutions)
                {
                    nonDistractors.Add(solution);
                }

                passage.Distractors.AddRange(sentences.Where(text => nonDistractors.Add(text)));
            }
        }

        /// <summary>
        /// A passage, its problem and solutions (with their simplified wording, keyed by the
        /// solution text) and its sentences.
        /// </summary>
        public class Passage
        {
            public string Title { get; set; }
            public string FullText { get; set; }
            public string ImageCaption { get; set; }
            public string Problem { get; set; }
            public string SimplifiedProblem { get; set; }
            public List<string> Solutions { get; set; } = new List<string>();
            public Dictionary<string, string> SimplifiedSolutions { get; set; } = new Dictionary<string, string>();
            public List<string> Distractors { get; set; } = new List<string>();
            public List<string> Sentences { get; set; } = new List<string>();
            public string Skillname { get; set; }
            public bool ShouldShowIntro { get; set; }

            public bool isProblem(string sentence)
            {
                return sentence == Problem;
            }

            public bool isDistractor(string sentence)
            {
                return Distractors.Contains(sentence);
            }

            /// <summary>
            /// The simplified wording of a solution; a sentence without one is returned as is.
            /// </summary>
            public string GetSimplifiedSolution(string solution)
            {
                string simplified;
                return SimplifiedSolutions.TryGetValue(solution, out simplified) ? simplified : solution;
            }

            /// <summary>
            /// The position of a sentence in the passage, or -1.
            /// </summary>
            public int SentenceIndex(string sentence)
            {
                return Sentences.IndexOf(sentence);
            }
        }
    }
}
