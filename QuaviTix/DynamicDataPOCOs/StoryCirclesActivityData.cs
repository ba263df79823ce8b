/*
 * Describes story-circle datasets. Each dataset holds buttons with text, a location, a graphic, a
 * correct region and an audio line, plus one tray listing a setting, character, problem, solution
 * and title for a left and a right side. Datasets and DatasetNumber are public fields rather than
 * properties.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class StoryCirclesActivityData
    {
        /// <summary>
        /// Known as a "Dataset" in each program's spreadsheet
        /// </summary>
        public List<StoryCirclesDatasetData> Datasets;
    }

    public class StoryCirclesDatasetData
    {
        /// <summary>
        /// The 1-helped trials are 1-4, 2-helped levels are 5-8, and the 3-helped trials are 9-12
        /// </summary>
        public int DatasetNumber;

        public List<StoryCirclesButtonData> Buttons;
        public StoryCirclesTrayData StoryCirclesTrayData;

        /// <summary>
        /// Starts with no buttons and a tray whose ten strings are all null, so loading code can
        /// add buttons and fill the tray without creating either container first.
        /// </summary>
        public StoryCirclesDatasetData()
        {
            Buttons = new List<StoryCirclesButtonData>();
            StoryCirclesTrayData = new StoryCirclesTrayData();
        }
    }

    public class StoryCirclesButtonData
    {
        public string Text { get; set; }
        public Point Location { get; set; }
        public string ButtonGraphic { get; set; }
        public RegionLocation CorrectRegion { get; set; }
        public string AudioLine { get; set; }

    }

    public class StoryCirclesTrayData
    {
        public string LeftSetting { get; set; }
        public string LeftCharacter { get; set; }
        public string LeftProblem { get; set; }
        public string LeftSolution { get; set; }
        public string LeftTitle { get; set; }

        public string RightSetting { get; set; }
        public string RightCharacter { get; set; }
        public string RightProblem { get; set; }
        public string RightSolution { get; set; }
        public string RightTitle { get; set; }
    }
}
