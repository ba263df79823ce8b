using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.PruebaDePalabras
{
    //Contains functions to load a specific dataset from the dynamic data provider
    public class PruebaDePalabrasDataProvider
    {
        //Dynamic Data Provider
        private readonly IDynamicDataProvider _dynamicDataProvider;

        //Base Constructor
        public PruebaDePalabrasDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        //Method used Instead of having to LoadJson first
        //json = json data
        public PruebaDePalabrasDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            // The chained constructor has already assigned the provider, so the JSON is loaded
            // before any dataset is read.
            _dynamicDataProvider.LoadJson(json);
        }

        //Loads PruebaDePalabrasDatasetData from the Dynamic Data Provider to prepare for the Check
        public PruebaDePalabrasDatasetData GetDatasetData(int dataset)
        {
            //Uses Dynamic Data Provider to load the dataset data
            var datasetObject = _dynamicDataProvider.GetDatasetObjects()[dataset - 1];

            //Loads PruebaDePalabrasDatasetData
            var datasetData = new PruebaDePalabrasDatasetData
            {
                DatasetNum = Convert.ToInt32(datasetObject["DatasetNum"]),
                Words = new List<PruebaDePalabrasWordData>()
            };

            //Loads PruebaDePalabrasWordData into the PruebaDePalabrasDatasetData
            foreach (var record in _dynamicDataProvider.ToArrayOfDictionaries(datasetObject["Words"]).ToList())
            {
                // Each record must hold "Word", "Graphic" and "Audio"; Graphic and Audio are
                // stored without their file endings.
                var wordData = new PruebaDePalabrasWordData
                {
                    Word = (string)record["Word"],
                    Graphic = RemoveEnding((string)record["Graphic"]),
                    Audio = RemoveEnding((string)record["Audio"])
                };
                // Words keep the same order as the records in the dataset.
                datasetData.Words.Add(wordData);
            }

            // Dataset numbers are 1-based, so dataset 1 comes from the first dataset object.
            return datasetData;
        }

        //Removes the ending from a word (.png, .wav)
        //word = word that has an ending
        private string RemoveEnding(string word)
        {
            // Any name containing ".png" or ".wav" loses its last four characters, so "perro.png"
            // becomes "perro" and "hola.wav" becomes "hola"; names without either are returned
            // unchanged.
            var normalWord = word;

            //Removes ending from normal word, the last 4 characters of image.png and sound.wav are .png and .wav respectively and those are the exact same length
            if (normalWord.Contains(".png") || normalWord.Contains(".wav"))
                normalWord = normalWord.Remove(normalWord.Length - 4);

            return normalWord;
        }
    }
}
