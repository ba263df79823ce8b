using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// One What's The Story dataset: the book, the multiple-choice options, and the story map in
    /// both its blank and completed forms. None of the nested objects are created here, so each
    /// stays null until it is assigned.
    /// </summary>
    public class WhatsTheStoryDatasetData
    {
        //Dataset Number from 1-37
        public int Dataset { get; set; }

        //The score page data is where the final 4 blank Story Map options can be populated
        public WhatsTheStoryCompletedStoryMapData CompletedStoryMapData { get; set; }

        //The book data is the entire book, including the glossary
        public WhatsTheStoryBookData BookData { get; set; }

        //This data holds the 4 multiple choice question options that users get for each question
        public WhatsTheStoryMultipleChoiceData MultipleChoiceData { get; set; }

        //The final blank fields on the Story Map that the children need to fill in
        public WhatsTheStoryStoryMapData StoryMapData { get; set; }
    }

    /// <summary>
    /// The four completed story-map answers: setting, character, problem and solution.
    /// </summary>
    public class WhatsTheStoryCompletedStoryMapData
    {
        public string Setting { get; set; }
        public string Character { get; set; }
        public string Problem { get; set; }
        public string Solution { get; set; }
    }

    /// <summary>
    /// The whole book: its title, its glossary, and its pages in reading order.
    /// </summary>
    public class WhatsTheStoryBookData
    {
        public string Title { get; set; }
        public List<WhatsTheStoryGlossaryWordData> GlossaryWords { get; set; }
        public List<WhatsTheStoryPageData> Pages { get; set; }
    }

    /// <summary>
    /// One glossary entry, holding the word, its definition and its part of speech.
    /// </summary>
    public class WhatsTheStoryGlossaryWordData
    {
        public string Word { get; set; }
        public string Definition { get; set; }
        public string PartOfSpeech { get; set; }
    }

    /// <summary>
    /// One spread, with text on the left and right sides and the words on it that can be clicked.
    /// </summary>
    public class WhatsTheStoryPageData
    {
        public string LeftSideText { get; set; }
        public string RightSideText { get; set; }
        public List<WhatsTheStoryPageClickableWordData> ClickableWord { get; set; }
    }

    /// <summary>
    /// Word is the text as it appears on the page. GlossaryBoxWord is the word shown in the
    /// glossary box, which can be a different form.
    /// </summary>
    public class WhatsTheStoryPageClickableWordData
    {
        public string Word { get; set; }
        public string GlossaryBoxWord { get; set; }
    }

    /// <summary>
    /// One set of choices for each of the four story-map elements.
    /// </summary>
    public class WhatsTheStoryMultipleChoiceData
    {
        public WhatsTheStoryMultipleChoiceSelectionData SettingMultipleChoice { get; set; }
        public WhatsTheStoryMultipleChoiceSelectionData CharacterMultipleChoice { get; set; }
        public WhatsTheStoryMultipleChoiceSelectionData ProblemMultipleChoice { get; set; }
        public WhatsTheStoryMultipleChoiceSelectionData SolutionMultipleChoice { get; set; }
    }

    /// <summary>
    /// Three options in all: the correct text and two distractors.
    /// </summary>
    public class WhatsTheStoryMultipleChoiceSelectionData
    {
        public string CorrectText { get; set; }
        public string Distractor1 { get; set; }
        public string Distractor2 { get; set; }
    }

    /// <summary>
    /// The story-map fields that the child fills in.
    /// </summary>
    public class WhatsTheStoryStoryMapData
    {
        public string Setting { get; set; }
        public string Character { get; set; }
        public string Problem { get; set; }
        public string Solution { get; set; }
    }
}
