/*
 * Supplies data for the ComicTalk activity in two ways: a fixed table of six-number coordinate
 * rows keyed by integer, and per-dataset records read through an injected IDynamicDataProvider.
 * The JSON constructor hands its string to that provider's LoadJson, so the provider is filled
 * before any GetDatasetData call made on this instance. GetDatasetData then asks the provider for
 * one dataset by number and copies its named fields, as strings, into a ComicTalkDataset.
 */
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.ComicTalk
{
    public class ComicTalkDataProvider
    {
        /// <summary>
        /// Set once in the constructor and used by both the JSON constructor and GetDatasetData.
        /// </summary>
        readonly IDynamicDataProvider _dynamicDataProvider;

        public ComicTalkDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// The chained this(dynamicDataProvider) runs before this body, so _dynamicDataProvider is
        /// already assigned when LoadJson is called on it; calling LoadJson first would use a null
        /// field.
        /// </summary>
        public ComicTalkDataProvider( string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// Builds a new dictionary on every call, so a caller that changes its copy does not affect
        /// later calls. Keys run from 1 to 48 with no gaps, and each value holds six numbers.
        /// Indexing the result with a key outside 1–48 throws KeyNotFoundException.
        /// </summary>
        public Dictionary<int, double[]> SetUpPointLocations()
        {
            var Points = new Dictionary<int, double[]>
            {   
                {1,  new double[]{325.0, 170.0, 520, 170, 0, 0}},
                {2,  new double[]{325.0, 170.0, 520, 170, 0, 0}},
                {3,  new double[]{325.0, 170.0, 360, 180, 0, 0}},
                {4,  new double[]{325.0, 170.0, 480, 170, 0, 0}},
                {5,  new double[]{325.0, 170.0, 480, 170, 0, 0}},
                {6,  new double[]{325.0, 170.0, 440, 170, 0, 0}},
                {7,  new double[]{325.0, 170.0, 520, 170, 0, 0}},
                {8,  new double[]{325.0, 170.0, 520, 170, 0, 0}},
                {9,  new double[]{280.0, 170.0, 480, 170, 0, 0}},
                {10, new double[]{325.0, 170.0, 520, 170, 0, 0}},
                {11, new double[]{325.0, 170.0, 520, 170, 0, 0}},
                {12, new double[]{325.0, 170.0, 520, 170, 0, 0}},
                {13, new double[]{360.0, 170.0, 520, 170, 0, 0}},
                {14, new double[]{325.0, 170.0, 520, 170, 0, 0}},
                {15, new double[]{325.0, 170.0, 520, 170, 0, 0}},
                {16, new double[]{325.0, 170.0, 440, 170, 0, 0}},
                {17, new double[]{325.0, 170.0, 440, 280, 0, 0}},
                {18, new double[]{280.0, 170.0, 480, 170, 0, 0}},
                {19, new double[]{360.0, 170.0, 440, 170, 0, 0}},
                {20, new double[]{360.0, 170.0, 440, 170, 0, 0}},
                {21, new double[]{325.0, 170.0, 480, 170, 0, 0}},
                {22, new double[]{360.0, 170.0, 440, 170, 0, 0}},
                {23, new double[]{360.0, 170.0, 440, 170, 0, 0}},
                {24, new double[]{360.0, 170.0, 440, 170, 0, 0}},
                {25, new double[]{360.0, 170.0, 520, 170, 0, 0}},
                {26, new double[]{325.0, 170.0, 440, 170, 157, 345}},
                {27, new double[]{325.0, 170.0, 440, 170, 157, 352}},
                {28, new double[]{280.0, 170.0, 480, 170, 157, 352}},
                {29, new double[]{325.0, 170.0, 440, 170, 0, 0}},
                {30, new double[]{325.0, 170.0, 480, 170, 0, 0}},
                {31, new double[]{325.0, 170.0, 520, 170, 351, 169}},
                {32, new double[]{280.0, 170.0, 520, 170, 0, 0}},
                {33, new double[]{325.0, 170.0, 520, 170, 351, 169}},
                {34, new double[]{325.0, 170.0, 520, 170, 0, 0}},
                {35, new double[]{325.0, 170.0, 520, 170, 285, 409}},
                {36, new double[]{325.0, 170.0, 400, 170, 239, 254}},
                {37, new double[]{360.0, 170.0, 520, 170, 0, 0}},
                {38, new double[]{325.0, 170.0, 520, 170, 357, 194}},
                {39, new double[]{325.0, 170.0, 520, 170, 357, 194}},
                {40, new double[]{280.0, 170.0, 480, 170, 0, 0}},
                {41, new double[]{280.0, 170.0, 480, 170, 0, 0}},
                {42, new double[]{325.0, 170.0, 520, 210, 0, 0}},
                {43, new double[]{325.0, 170.0, 520, 170, 0, 0}},
                {44, new double[]{325.0, 170.0, 500, 170, 0, 0}},
                {45, new double[]{360.0, 170.0, 520, 170, 296, 320}},
                {46, new double[]{325.0, 170.0, 520, 210, 0, 0}},
                {47, new double[]{280.0, 170.0, 440, 170, 0, 0}},
                {48, new double[]{325.0, 170.0, 520, 170, 0, 0}},
            };

            return Points;
        }

        /// <summary>
        /// Reads twelve named fields from the dataset and stores each as a string. The number
        /// passed in is copied into DatasetNumber as it is.
        /// </summary>
        public ComicTalkDataset GetDatasetData(int datasetNumber)
        {
            var dataset = _dynamicDataProvider.GetDatasetJson(datasetNumber);

            // Each value goes through ToString, so every ComicTalkDataset field except
            // DatasetNumber ends up as text, whatever type the provider returns.
            var talkDataset = new ComicTalkDataset
            {
                DatasetNumber = datasetNumber,
                TargetPhrase = dataset["TargetPhrase"].ToString(),
                FirstType = dataset["FirstType"].ToString(),
                FirstSet = dataset["FirstSet"].ToString(),
                FirstText = dataset["FirstText"].ToString(),
                FirstAudio = dataset["FirstAudio"].ToString(),
                SecondType = dataset["SecondType"].ToString(),
                SecondSet = dataset["SecondSet"].ToString(),
                SecondText = dataset["SecondText"].ToString(),
                SecondAudio = dataset["SecondAudio"].ToString(),
                Props = dataset["Props"].ToString(),
                Scene = dataset["Scene"].ToString(),
                TargetAudio = dataset["TargetAudio"].ToString()
            };

            return talkDataset;
        }

    }
}
