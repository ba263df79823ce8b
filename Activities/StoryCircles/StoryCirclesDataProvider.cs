/*
 * Turns one dataset's JSON, read through an IDynamicDataProvider, into a StoryCirclesDatasetData
 * holding the button list and the left and right review tray text. It also holds a fixed layout
 * table for each Venn region; the activity passes this provider to VennDiagram.
 */
using System.Collections.Generic;

using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.StoryCircles
{
    public class StoryCirclesDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        /// <summary>
        /// Chains to the other constructor first, so _dynamicDataProvider is assigned before
        /// LoadJson is called on it.
        /// </summary>
        public StoryCirclesDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public StoryCirclesDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public StoryCirclesDatasetData GetDatasetData(int dataset)
        {
            var datasetJson = _dynamicDataProvider.GetDatasetJson(dataset);
            var data = new StoryCirclesDatasetData();

            data.DatasetNumber = dataset;

            // Buttons is read as a list of dictionaries, one per button.
            var buttons = _dynamicDataProvider.GetFromJson<List<Dictionary<string, object>>>(datasetJson["Buttons"].ToString());

            // A null button list makes the whole result null, and the tray data is then never
            // read.
            if (buttons == null)
                return null;

            foreach (var region in buttons)
            {
                // Each entry must have Text, AudioLine, ButtonGraphic, CorrectRegion and Location
                // keys, or the Dictionary indexer throws KeyNotFoundException. The string casts
                // throw InvalidCastException when a value is present but is not a string.
                var location = _dynamicDataProvider.ToDictionary(region["Location"]);

                data.Buttons.Add(new StoryCirclesButtonData
                {
                    Text = (string)region["Text"],
                    AudioLine = (string)region["AudioLine"],
                    ButtonGraphic = (string)region["ButtonGraphic"],
                    CorrectRegion = (RegionLocation)System.Enum.ToObject(typeof(RegionLocation), System.Convert.ToInt16(region["CorrectRegion"])),
                    Location = new Point(System.Convert.ToDouble(location["X"]), System.Convert.ToDouble(location["Y"]))
                });

            }

            // The tray object needs all ten Left and Right keys; a null value stays null after the
            // string cast.
            var reviewTray = _dynamicDataProvider.ToDictionary(datasetJson["StoryCirclesTrayData"]);
            data.StoryCirclesTrayData = new StoryCirclesTrayData
            {
                LeftSetting = (string)reviewTray["LeftSetting"],
                LeftCharacter = (string)reviewTray["LeftCharacter"],
                LeftProblem = (string)reviewTray["LeftProblem"],
                LeftSolution = (string)reviewTray["LeftSolution"],
                LeftTitle = (string)reviewTray["LeftTitle"],
                
                RightSetting = (string)reviewTray["RightSetting"],
                RightCharacter = (string)reviewTray["RightCharacter"], 
                RightProblem = (string)reviewTray["RightProblem"],
                RightSolution = (string)reviewTray["RightSolution"],
                RightTitle = (string)reviewTray["RightTitle"], 
            };
                

            return data;
        }

        /// <summary>
        /// Returns a positional list of 14 entries: three points, a rollover start, a rollover
        /// finish, three icon points, two image names, three background names and an audio name.
        /// The values carry meaning only by their position, so the order must be kept. Left and
        /// Right put null in the finish slot and an empty string in the second image slot, where
        /// Center has a point and a second icon. Any other RegionLocation gives null.
        /// </summary>
        public List<object> RegionInfo(RegionLocation location)
        {
            switch (location)
            {
                case RegionLocation.Left:
                    return new List<object>
                    {
                        new Point(33, 59), // LeftBeadStartLocation,
                        new Point(-17, -20), //Position
                        new Point(33, 59), // LeftBeadLocation,

                        new Point(114, 5), // LeftRollOverStart,

                        null, // LeftRollOverFinish,

                        new Point(157, 95), // LeftBeadIconLocation1
                        new Point(124, 189), // LeftBeadIconLocation2
                        new Point(157, 283), // LeftBeadIconLocation3
                        "story1_icon", // LeftBeadIconImage,
                        "", // LeftRollOverImage
                        "venn_left", //LeftRegionBackground,
                        "venn_left_dim", // LeftDimRegionBackground,
                        "venn_left_hi", // LeftHiRegionBackground
                        "venn_left_audio"
                    };
                case RegionLocation.Center:
                    return new List<object>
                    {
                        new Point(280, 82), //CenterBeadStartLocation,
                        new Point(-19, -19), //Position
                        new Point(280, 82), //CenterBeadLocation,

                        new Point(326, 5), // CenterRollOverStartLocation,
                        new Point(410, 5), // CenterRollOverFinishLocation        

                        new Point(127, 101), //CenterBeadIconLocation1
                        new Point(127, 160), // CenterBeadIconLocation2
                        new Point(127, 222), // CenterBeadIconLocation3
                        "story1_icon", // CenterBeadIconImage1
                        "story2_icon", // CenterBeadIconImage2
                        "venn_center", // CenterRegionBackground
                        "venn_center_dim", // CenterDimRegionBackground
                        "venn_center_hi", // CenterHiRegionBackground
                        "venn_center_audio"
                    };
                case RegionLocation.Right:
                    return new List<object>
                    {
                        new Point(406, 59), //RightBeadStartLocation, 
                        new Point(-17, -20), //Position
                        new Point(406, 59), //RightBeadLocation,

                        new Point(626, 5), //RightRollOverStart
                        null,
                        // RightRollOverFinish

                        new Point(217, 95), // RightBeadIconLocation1
                        new Point(250, 189), // RightBeadIconLocation2
                        new Point(217, 283), // RightBeadIconLocation3
                        "story2_icon", // RightBeadIconImage,
                        "", // RightRollOverImage,
                        "venn_right", // RightRegionBackground
                        "venn_right_dim", // RightDimRegionBackground
                        "venn_right_hi", // RightHiRegionBackground
                        "venn_right_audio"
                    };
            }
            return null;
        }

    }
}
