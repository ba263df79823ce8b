using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// The datasets are held in a public field, null until it is assigned.
    /// </summary>
    public class MyKindOfArtActivityData
    {
        /// <summary>
        /// Known as a "Dataset" in each program's spreadsheet
        /// </summary>
        public List<MyKindOfArtDatasetData> Datasets;
    }

    /// <summary>
    /// One My Kind Of Art dataset, numbered 1 to 8.
    /// </summary>
    public class MyKindOfArtDatasetData
    {
        //This property tells us the Dataset Number from 1-8
        public int DatasetNumber;

        //Title items to be randomly loaded and displayed
        public List<MyKindOfArtTitleData> Titles;

        //Story items to be randomly loaded and displayed
        public List<MyKindOfArtStoryData> Stories;

        //StoryDetail items so we know where our words stop in each story
        public List<MyKindOfArtStoryDetailData> StoryDetails;

        /// <summary>
        /// All three lists start empty so the loader can append to them.
        /// </summary>
        public MyKindOfArtDatasetData()
        {
            Titles = new List<MyKindOfArtTitleData>();
            Stories = new List<MyKindOfArtStoryData>();
            StoryDetails = new List<MyKindOfArtStoryDetailData>();
        }
    }

    /// <summary>
    /// One story, numbered 1 to 4, with its glossary and its text in order.
    /// </summary>
    public class MyKindOfArtStoryData
    {
        //This property tells us the Story Number from 1-4
        public int StoryNumber { get; set; }

        public List<MyKindOfArtGlossaryData> GlossaryWords { get; set; }
        public List<string> StoryText { get; set; }

        /// <summary>
        /// Both lists start empty rather than null.
        /// </summary>
        public MyKindOfArtStoryData()
        {
            GlossaryWords = new List<MyKindOfArtGlossaryData>();
            StoryText = new List<string>();
        }
    }

    /// <summary>
    /// One glossary word. Word and WordText are kept as separate strings.
    /// </summary>
    public class MyKindOfArtGlossaryData
    {
        public int WordNumber { get; set; }
        public string Word { get; set; }
        public string WordText { get; set; }
        public string Definition { get; set; }
        public string PartOfSpeech { get; set; }
    }

    public class MyKindOfArtTitleData
    {
        public int TitleNumber { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// Records where a story's words stop, as a detail paired with its location.
    /// </summary>
    public class MyKindOfArtStoryDetailData
    {
        public string Detail { get; set; }
        public string Location { get; set; }
    }
}
