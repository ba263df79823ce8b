using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs {

    //This class is really just a wrapper for targets, but I've kept it to make it consistent with other activities
    public class AlphabetQuizData {

        //this is currently unused, but could be at some point...in other words, this won't break anyone's data
        public int Dataset { get; set; }

        /// <summary>
        /// Starts empty after construction, but the setter still accepts null.
        /// </summary>
        public List<AQ_TargetData> Targets { get; set; }

        public AlphabetQuizData() {
            Targets = new List<AQ_TargetData>();
        }
    }

    public class AQ_TargetData {
        public string TargetLetter { get; set; }

        public List<string> Distractors { get; set; }

        /// <summary>
        /// A target starts with no distractors. An empty list is allowed here.
        /// </summary>
        public AQ_TargetData() {
            Distractors = new List<string>();
        }
    }
}
