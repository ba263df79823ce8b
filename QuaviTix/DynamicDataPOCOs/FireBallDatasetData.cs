using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// An array rather than a list, and null until it is assigned.
    /// </summary>
    public class FireBallActivityData
    {
        /// <summary>
        /// Known as a "Dataset" in each program's spreadsheet
        /// </summary>
        public FireBallDatasetData[] Datasets { get; set; }
    }

    /// <summary>
    /// One Fire Ball dataset, holding its demo questions and its main questions.
    /// </summary>
    public class FireBallDatasetData
    {
        /// <summary>
        /// The "3Q-15 Phon Awareness x4_Full_10.25.2018" Dataset is 1-12
        /// The "4Q A Reader Fireballs x14_Full_10.25.2018" Dataset is 1-14
        /// There are always 8 available for each Dataset
        /// </summary>
        public int Dataset { get; set; }

        /// <summary>
        /// The word piece we are saying can be in the different positions, 1-4 or 5-8 depending on our Dataset
        /// </summary>
        public string WordPart { get; set; }


        /// <summary>
        /// This is always the list of two questions for our "rabbit" dataset
        /// </summary>
        public List<FireBallQuestionData> FirstDemoQuestions { get; set; }


        /// <summary>
        /// This is an alternatively available list of two questions for the "pig" dataset, it is not used for the 14Q dataset
        /// </summary>
        public List<FireBallQuestionData> SecondDemoQuestions { get; set; }

        /// <summary>
        /// This is always six questions
        /// </summary>
        public List<FireBallQuestionData> Questions { get; set; }

    }

    /// <summary>
    /// A target with two distractors.
    /// </summary>
    public class FireBallQuestionData
    {
        public string Target { get; set; }
        public string Distractor1 { get; set; }
        public string Distractor2 { get; set; }
    }
}
