/*
 * Builds a ListenAndFindData object for one dataset out of the provider's parsed JSON
 * dictionaries. For each question it collects asset names of the form "Q" plus the question number
 * plus a suffix, the hotspot position, radius and tuning values, and the distractor audio. The
 * constructor that takes JSON loads it into the provider first, so GetDatasetData can then read it
 * through that same provider.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.ListenAndFind
{
    public class ListenAndFindDataProvider
    {
        /// <summary>
        /// The JSON loading and all dictionary lookups go through this one provider instance.
        /// </summary>
        private readonly IDynamicDataProvider _dynamicDataProvider;


        public ListenAndFindDataProvider( IDynamicDataProvider dynamicDataProvider )
        {
            _dynamicDataProvider = dynamicDataProvider;
        }


        /// <summary>
        /// The chained constructor assigns the field first, and only then is the JSON loaded into
        /// that provider.
        /// </summary>
        public ListenAndFindDataProvider( string json, IDynamicDataProvider dynamicDataProvider ) : this( dynamicDataProvider )
        {
            _dynamicDataProvider.LoadJson( json );
        }


        public ListenAndFindData GetDatasetData( int dataset )
        {
            // The Dictionary indexer throws KeyNotFoundException if "Dataset" or "QuestionInfos"
            // is absent. Getting the entry fails the same way for an unknown dataset.
            Dictionary<string, object> activityJson = _dynamicDataProvider.GetDatasetJson( dataset );

            var listenAndFindData = new ListenAndFindData {Dataset = activityJson[ "Dataset" ] as string};
            Dictionary<string, object>[] questionInfo = _dynamicDataProvider.ToArrayOfDictionaries( activityJson[ "QuestionInfos" ] );
            // If the question list is null, the result has only Dataset set and its collections
            // are left as the type creates them.
            if (questionInfo != null)
            {
                foreach (Dictionary<string, object> entry in questionInfo)
                {
                    // The screen, distractor and hotspot objects are created fresh for each
                    // question, so values never carry over from an earlier one.
                    var screen = new ListenAndFindQuestionData();
                    var distractor = new ListenAndFindDistractorData();
                    var hotspot = new Point();

                    // Convert.ToInt32 turns numeric or string JSON values into an int. A null
                    // value becomes 0.
                    int screenNumber = Convert.ToInt32( entry[ "QuestionNumber" ] );

                    Dictionary<string, object>[] items = _dynamicDataProvider.ToArrayOfDictionaries( entry[ "QuestionItems" ] );
                    if (items != null)
                    {
                        // This flag is reset per question. It records whether any shape entry
                        // appeared, so that a hotspot is added only for questions that have one.
                        bool foundHotspot = false;

                        foreach (Dictionary<string, object> questionEntry in items)
                        {
                            object eTypeValue = questionEntry[ "QuestionItemType" ];
                            int eType = Convert.ToInt32( eTypeValue );
                            // Item types that match no case are ignored.
                            switch (eType)
                            {
                                case (int)QuestionItemTypeEnum.MLFTargetWord:
                                    screen.Target = questionEntry[ "Text" ] as string;
                                    // For example, question 3 gives "Q3TargetGraphic",
                                    // "Q3IncorrectTargetAudio" and "Q3HotspotLocation".
                                    screen.TargetGraphic = string.Concat("Q", screenNumber, "TargetGraphic");
                                    screen.IncorrectItemAudio = string.Concat("Q", screenNumber, "IncorrectTargetAudio");
                                    screen.HilightedHotSpotGraphic = string.Concat("Q", screenNumber, "HotspotLocation");
                                    // Descriptions must match exactly, including case and spaces.
                                    // A value that isn't a string becomes null and matches
                                    // nothing.
                                    if ( questionEntry[ "Description" ] as string == "Target Audio" )
                                        screen.QuestionAudio = string.Concat( "Q", screenNumber, "TargetAudio" );
                                    if ( questionEntry[ "Description" ] as string == "Target Audio2" )
                                        screen.QuestionAudio2 = string.Concat("Q", screenNumber, "TargetAudio2");
                                    break;
                                case (int) QuestionItemTypeEnum.MLFCorrectAudio:
                                    if ( questionEntry[ "Description" ] as string == "CorrectAudio" )
                                        screen.CorrectAudio = string.Concat("Q", screenNumber, "CorrectAudio");
                                    break;
                                case (int)QuestionItemTypeEnum.MLFDistractorWord:
                                    // The index is zero-based, so question 1 maps to distractor
                                    // index 0.
                                    distractor.ItemIndex = (screenNumber - 1);
                                    if (questionEntry["Description"] as string == "DistractorAudio")
                                        distractor.DistractorAudio = string.Concat("Q", screenNumber, "DistractorAudio");
                                    if ( questionEntry[ "Description" ] as string == "DistractorAudio2" )
                                        distractor.DistractorAudio2 = string.Concat("Q", screenNumber, "DistractorAudio2");
                                    // This entry has the distractor type but sets a field on the
                                    // screen, not on the distractor.
                                    if (( questionEntry[ "Description" ] as string == "Incorrect Hot Spot Audio" ))
                                        screen.IncorrectLocationAudio = string.Concat("Q", screenNumber, "IncorrectHotSpotAudio");
                                    if (( questionEntry[ "Description" ] as string == "Distractor Hilight Audio" ))
                                        distractor.HilightDistractorAudio = string.Concat("Q", screenNumber, "DistractorHilightAudio");
                                    break;
                                case (int) QuestionItemTypeEnum.MLFShape:
                                    // Any shape entry sets the flag, even if its description
                                    // matches none of the checks. A missing X or Y stays at the
                                    // Point default.
                                    foundHotspot = true;
                                    if ( questionEntry[ "Description" ] as string == "Hot Spot X" )
                                        hotspot.X = Convert.ToInt32( questionEntry[ "Text" ] );
                                    if ( questionEntry[ "Description" ] as string == "Hot Spot Y" )
                                        hotspot.Y = Convert.ToInt32( questionEntry[ "Text" ] );
                                    if ( questionEntry[ "Description" ] as string == "Hot Spot R" )
                                        screen.Radius = Convert.ToInt32( questionEntry[ "Text" ] );
                                    if (( questionEntry["Description"] as string == "Drop Percentage" ))
                                        screen.DropPercent = Convert.ToDouble(questionEntry["Text"]);
                                    if (( questionEntry["Description"] as string == "Conversation Count" ))
                                        screen.ConversationCount = Convert.ToInt32(questionEntry["Text"]);
                                    break;
                            }
                        }
                        // A question whose items array is null adds nothing. In that case Answers
                        // positions no longer line up with question numbers.
                        listenAndFindData.Answers.Add(screen);
                        if (foundHotspot)
                            listenAndFindData.HotSpots.Add(hotspot);
                        if (distractor != new ListenAndFindDistractorData())
                            listenAndFindData.Distractors.Add(distractor);
                    }
                }
            }
            // Returns the object filled in above. Nothing is cached, so each call rebuilds it from
            // the provider.
            return listenAndFindData;
        }
    }
}
