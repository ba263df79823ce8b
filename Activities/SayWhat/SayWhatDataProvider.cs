/*
 * Builds a typed SayWhat dataset from JSON held by an injected dynamic data provider. The
 * two-argument constructor first loads a JSON string into that provider. GetDatasetData then asks
 * the provider for one dataset's dictionary and converts each entry of its "Phrases" array into a
 * phrase object, including that phrase's nested "CorrectPhrase" and "DistracterPhrases" lists.
 * Each call builds a new object graph, and the provider is the only state shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Event;
using Imagine.Interface.Notification;
using Imagine.Interface.Sets;
using QuaviTix.Data;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using QuaviTix;
using QuaviTix.Data.Persistence.LocalStore.POCO.DTO;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Activities.SayWhat
{
    public class SayWhatDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;
        public SayWhatDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Chains to the one-argument constructor so the field is assigned before LoadJson runs on
        /// it; the loaded JSON stays in the shared provider for later GetDatasetData calls.
        /// </summary>
        public SayWhatDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }
        /// <summary>
        /// Get data for a Say What dataset. Could throw KeyNotFoundException. Constructs a SayWhat dataset from the information parsed from a json format file.
        /// </summary>
        /// <param name="dataset"></param>
        /// <returns></returns>
        public SayWhatDatasetData GetDatasetData(int dataset)
        {
            var datasetJson = _dynamicDataProvider.GetDatasetJson(dataset);
            var d = new SayWhatDatasetData();
            // Convert.ToInt32 accepts the number whether the parser stored it as a long, a double
            // or a string, so 3L becomes 3.
            d.DatasetNum = Convert.ToInt32(datasetJson["DatasetNum"]);
            d.Phrases = new List<SayWhatPhraseData>();
            var phrases = _dynamicDataProvider.ToArrayOfDictionaries(datasetJson["Phrases"]).ToList();
            foreach (var phrase in phrases)
            {
                var spd = new SayWhatPhraseData();
                spd.PhraseNum = Convert.ToInt32(phrase["PhraseNum"]);
                // Direct string casts throw InvalidCastException when the stored value is not a
                // string; a null value stays null.
                spd.PhraseStillShot = (string)phrase["PhraseStillShot"];
                spd.TargetPhraseVideoName = (string)phrase["TargetPhraseVideoName"];
                spd.MissingPhraseVideoName = (string)phrase["MissingPhraseVideoName"];
                spd.CorrectPhrase = new List<SayWhatPhrase>();
                // Correct and distracter entries are read the same way and added in the order
                // ToArrayOfDictionaries returns them; an empty array gives an empty list.
                var correctPhrases = _dynamicDataProvider.ToArrayOfDictionaries(phrase["CorrectPhrase"]).ToList();
                foreach (var corPhrase in correctPhrases)
                {
                    var sp = new SayWhatPhrase();
                    sp.PhraseAudioName = (string) corPhrase["PhraseAudioName"];
                    sp.PhraseName = (string) corPhrase["PhraseName"];
                    spd.CorrectPhrase.Add(sp);
                }

                spd.DistracterPhrases = new List<SayWhatPhrase>();
                var disPhrases = _dynamicDataProvider.ToArrayOfDictionaries(phrase["DistracterPhrases"]).ToList();
                foreach (var dPhrase in disPhrases)
                {
                    var sp = new SayWhatPhrase();
                    sp.PhraseAudioName = (string)dPhrase["PhraseAudioName"];
                    sp.PhraseName = (string)dPhrase["PhraseName"];
                    spd.DistracterPhrases.Add(sp);
                }
                d.Phrases.Add(spd);
            }

            return d;
        }

    }
}
