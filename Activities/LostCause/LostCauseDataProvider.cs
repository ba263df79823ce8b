/*
 * Turns one dataset's JSON, fetched through the dynamic data provider, into a
 * LostCauseDataCollection for the Lost Cause activity. Each question is built from its
 * QuestionItems, and the Description of each item picks the field that its trimmed Text fills.
 * Dataset-level name, grade and skill are taken from whichever question supplies them first. Any
 * unknown description, or any question or dataset that fails IsComplete, stops the load with an
 * ArgumentException. ParseList splits the pipe-delimited lists used by several fields. The JSON
 * constructor loads text into the provider so that GetDatasetData can read it later.
 */
namespace Imagine.Activities.LostCause
{
    #region using

    using QuaviTix;
    using QuaviTix.DynamicDataPOCOs;
    using Imagine.Interface.Framework;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    #endregion using

    public class LostCauseDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;
        private readonly ILogger _logger;

        public LostCauseDataProvider(IDynamicDataProvider dynamicDataProvider, ILogger logger)
        {
            _dynamicDataProvider = dynamicDataProvider;
            _logger = logger;
        }

        /// <summary>
        /// The chained constructor runs first, so _dynamicDataProvider is already assigned when
        /// LoadJson is called on it.
        /// </summary>
        public LostCauseDataProvider(string json, IDynamicDataProvider dynamicDataProvider, ILogger logger)
            : this(dynamicDataProvider, logger)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        #region Methods

        /// <summary>
        /// Either returns a fully built collection or throws; a partially built collection is never
        /// returned.
        /// </summary>
        public LostCauseDataCollection GetDatasetData(int dataset)
        {
            var activityData = _dynamicDataProvider.GetDatasetJson(dataset);

            var datasetId = Convert.ToInt32(activityData["Dataset"]);
            var data = new LostCauseDataCollection(datasetId);

            var questions = _dynamicDataProvider.ToArrayOfDictionaries(activityData["QuestionInfos"]);
            // A dataset without QuestionInfos yields no questions, and the result then depends
            // only on data.IsComplete.
            if (questions != null)
            {
                foreach (var eachQuestion in questions)
                {
                    var contents = _dynamicDataProvider.ToArrayOfDictionaries(eachQuestion["QuestionItems"]);
                    // A question whose QuestionItems converts to null is skipped silently rather
                    // than rejected.
                    if (contents != null)
                    {
                        var lostCauseData = new LostCauseDataCollection.LostCauseData();
                        // Holds the raw Selectables list until Corrected Selectables arrives, so
                        // within a question the Selectables item must come before its corrected
                        // counterpart.
                        var selectables = new List<string>();
                        foreach (var eachContent in contents)
                        {
                            var latestValue = eachContent["Text"].ToString().Trim();
                            // Blank or whitespace-only items are ignored before the switch, so
                            // even an unrecognised Description does not throw when its Text is
                            // empty.
                            if (!string.IsNullOrEmpty(latestValue))
                            {
                                switch (eachContent["Description"].ToString())
                                {
                                    case "Data Set Name":
                                        // Only the first non-empty value across all questions is
                                        // kept, and later questions cannot overwrite it.
                                        if (string.IsNullOrEmpty(data.DataSetName))
                                        {
                                            data.DataSetName = latestValue;
                                        }
                                        break;

                                    case "Grade Level":
                                        if (string.IsNullOrEmpty(data.GradeLevel))
                                        {
                                            data.GradeLevel = latestValue;
                                        }
                                        break;

                                    case "Skill Name":
                                        if (string.IsNullOrEmpty(data.SkillName))
                                        {
                                            data.SkillName = latestValue;
                                        }
                                        break;

                                    case "Passage":
                                        // Converts the two-character sequence backslash-n stored
                                        // in the text into a real line break.
                                        lostCauseData.Passage = latestValue.Replace("\\n", "\n");
                                        break;

                                    case "Selectables":
                                        selectables = ParseList(latestValue);
                                        break;

                                    case "Corrected Selectables":
                                        var correctedSelectables = ParseList(latestValue);
                                        // Pairs the lists by position, so "a|b" with "A|B" gives
                                        // (a,A) and (b,B). If the counts differ, or Selectables
                                        // has not been seen yet, no pairs are added and no error
                                        // is raised.
                                        if (selectables.Count == correctedSelectables.Count)
                                        {
                                            for (var i = 0; i < correctedSelectables.Count; i++)
                                            {
                                                lostCauseData.Selectables.Add(new KeyValuePair<string, string>(selectables[i], correctedSelectables[i]));
                                            }
                                        }
                                        break;

                                    case "Cause Count":
                                        // int.Parse throws FormatException on non-numeric text,
                                        // and this also aborts the whole dataset.
                                        lostCauseData.CauseCount = int.Parse(latestValue);
                                        break;

                                    case "Effect Count":
                                        lostCauseData.EffectCount = int.Parse(latestValue);
                                        break;

                                    case "Causes":
                                        // AddRange appends, so repeated Causes items within one
                                        // question accumulate rather than replace.
                                        lostCauseData.Causes.AddRange(ParseList(latestValue));
                                        break;

                                    case "Effects":
                                        lostCauseData.Effects.AddRange(ParseList(latestValue));
                                        break;

                                    case "Selectable Signals":
                                        lostCauseData.SelectableSignals.AddRange(ParseList(latestValue));
                                        break;

                                    case "Correct Signals":
                                        lostCauseData.CorrectSignals.AddRange(ParseList(latestValue));
                                        break;

                                    case "PassageAudioFile":
                                        lostCauseData.PassageAudioFile = latestValue;
                                        break;

                                    default:
                                        throw new ArgumentException(string.Format("Unacceptable description found in LostCause JSON: [{0}]",
                                                                                  eachContent["Description"]));
                                }
                            }
                        }
                        // Any incomplete question rejects the entire dataset rather than being
                        // dropped.
                        if (lostCauseData.IsComplete())
                        {
                            data.Questions.Add(lostCauseData);
                        }
                        else
                        {
                            throw new ArgumentException(string.Format("Unacceptable question found in LostCause JSON (DS {0})", datasetId));
                        }
                    }
                }
            }
            if (data.IsComplete())
            {
                return data;
            }
            throw new ArgumentException(string.Format("Unacceptable data set found in LostCause JSON (DS {0})", datasetId));
        }

        /// <summary>
        /// Example: "a  |  b||c" collapses to "a | b||c", then tightens to "a|b||c", and splits to
        /// ["a","b","c"] because the empty piece between the pipes is dropped.
        /// </summary>
        public static List<string> ParseList(string input)
        {
            const string SINGLE_SPACE = " ";
            // Only space characters are collapsed; tabs and other whitespace are left as they are.
            input = Regex.Replace(input, " +", SINGLE_SPACE); // remove double+ spaces
            input = Regex.Replace(input, @" ?\| ?", "|"); // remove all unneeded space characters around |
            // Leading or trailing spaces on the whole input survive, but GetDatasetData trims its
            // text before calling this method.
            return input.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        #endregion Methods
    }
}
