using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs {

    //wrapper class
    public class AnswerOnYourOwnActivityData {
        /// <summary>
        /// Datasets is not initialised, so it is null until assigned.
        /// </summary>
        public List<AnswerOnYourOwnDatasetData> Datasets { get; set; }
    }

    //wrapper class for a set of questions
    public class AnswerOnYourOwnDatasetData {
        /// <summary>
        /// Dataset here is a public field, not a property. Each question also has its own Dataset
        /// number.
        /// </summary>
        public int Dataset;
        public List<AnswerOnYourOwnQuestionData> Questions { get; set; }
    }

    /// <summary>
    /// None of the reference members are initialised, so Words, Sentences, GraphicOverlay and
    /// VennDiagramTexts may be null.
    /// </summary>
    public class AnswerOnYourOwnQuestionData {

        //correct dataset number associated with the question
        public int Dataset { get; set; }

        //question string
        public string Question { get; set; }

        //action buttons to display on each page before the question is asked
        public int StartingPageNumber { get; set; }

        /// <summary>
        /// CorrectAnswer plus Distractor1 and Distractor2 gives exactly three answer choices per
        /// question.
        /// </summary>
        public string CorrectAnswer { get; set; }

        public string Distractor1 { get; set; }

        public string Distractor2 { get; set; }

        //feedback mediaName given assuming the user got the question right (only one)
        public string Feedback1MediaName { get; set; }

        //feedback media name given assuming the user got the question wrong (two options)
        public bool HasFeedback1B { get; set; } //if false, Feedback1B will not be parsed
        public string Feedback1BMediaName { get; set; }

        public string FeedbackType { get; set; }

        //list of texts/audio names for answer 1 and 2. Text is 20 characters or less per NA standards
        public List<TextAudio> Words { get; set; }

        //two sentences to accompany word 1 and word 2
        public List<TextAudio> Sentences { get; set; }

        //one graphic to have displayed on all the pages
        public GraphicAudio GraphicOverlay { get; set; }

        //one venn diagram text class (used in venn diagram templates)
        public VennDiagramText VennDiagramTexts { get; set; }
    }

    /// <summary>
    /// Page is 1-based, so page 1 is the first page, not index 0.
    /// </summary>
    public class TextAudio {
        // The active page number(1-based);
        public int Page { get; set; }
        // The name of the media file in the lesson XML (without the extension).
        public string AudioName { get; set; }
        // The text of the hyperlink button.
        public string Text { get; set; }
    }

    public class GraphicAudio {
        // The active page number(1-based);
        public int Page { get; set; }
        // The name of the media file in the lesson XML (without the extension).
        public string AudioName { get; set; }
        // The name of the graphic file.
        public string GraphicName { get; set; }
        // The text of the hyperlink button.
        public string Text { get; set; }
    }

    //Parsed from ANWOYO data (and only used in this context)
    public class VennDiagramText {
        public string RightHeading { get; set; }
        public string LeftHeading { get; set; }
        /// <summary>
        /// Texts has no fixed length here. Neither heading nor the array is initialised.
        /// </summary>
        public string[] Texts { get; set; }
    }
}
