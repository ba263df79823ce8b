using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaviTix.DynamicDataPOCOs{
    /// <summary>
    /// A Plain Old C# Object (POCO) that models an individual Figurative Passage data point. Contains the text, basewords, and comparison steps.
    /// </summary>
    public class FigurativePassage
    {
        /// <summary>
        /// The name of the dataset that a Figurative Passage belongs to. This value is not directly utilized while the app is running, but may be relevant for instructors using the app.
        /// </summary>
        public string Dataset { get; set; }
        /// <summary>
        /// The skill name of a Figurative Passage. This value is used to filter out passages from other skills to ensure that questions use appropriate passages, and to determine which score to increment when correct.
        /// </summary>
        public string Skill { get; set; }
        /// <summary>
        /// The title of a Figurative Passage. Purely informational.
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// The author of a Figurative Passage. Purely informational.
        /// </summary>
        public string Author { get; set; }
        /// <summary>
        /// The passage type of a Figurative Passage. Purely informational.
        /// </summary>
        public string PassageType { get; set; }
        /// <summary>
        /// The figurative type/comparison type of the Figurative Passage. The only values that are relevant to the code are SIMILE, METAPHOR, and PERSONIFICATION.
        /// </summary>
        public string FigurativeType { get; set; }
        /// <summary>
        /// The text of a Figurative Passage.
        /// </summary>
        public string Passage { get; set; }
        /// <summary>
        /// The first comparison word that is being compared.
        /// </summary>
        public string ComparisonWord1 { get; set; }
        /// <summary>
        /// The second comparison word that is being compared.
        /// </summary>
        public string ComparisonWord2 { get; set; }
        /// <summary>
        /// The number of lines of the passage.
        /// </summary>
        public string NumOfLines { get; set; }        
        /// <summary>
        /// The answer choices for Step 2.
        /// </summary>
        public List<string> Choices { get; set; }
        /// <summary>
        /// The (optional) meanings for the answer choices, if going directly into Step 3.
        /// </summary>
        public List<string> Meanings { get; set; }
        /// <summary>
        /// The lines of passages for short passages.
        /// </summary>
        public List<string> TheLines { get; set; }
        /// <summary>
        /// Constructor for a figurative passage data point.
        /// </summary>
        public FigurativePassage()
        {
        }
    }
}
