/*
 * Reads one numbered dataset from the dynamic data provider and turns it into a
 * PalabrasYSorpresasDatasetData holding a sentence, its audio and a list of word entries. The raw
 * records come back as arrays of string-keyed dictionaries, and each word dictionary is copied
 * field by field. Image and mask names are stripped of a trailing extension by RemoveEnding, and
 * crayon names are normalised by Crayons. The JSON constructor loads data into the provider before
 * any GetDatasetData call reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;
namespace Imagine.Activities.PalabrasYSorpresas
{
    public class PalabrasYSorpresasDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public PalabrasYSorpresasDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }
        
        public PalabrasYSorpresasDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        /// <summary>
        /// The dataset number is 1-based: dataset 1 reads element 0 of the provider's array, and a
        /// number outside 1..count throws IndexOutOfRangeException.
        /// </summary>
        public PalabrasYSorpresasDatasetData GetDatasetData(int dataset)
        {
            var datasetObjects = (Dictionary<string, object>[])_dynamicDataProvider.GetDatasetObjects();

            var dataObject = datasetObjects[dataset - 1];

            var datasetData = new PalabrasYSorpresasDatasetData
                                  {
                                      DatasetNum = Convert.ToInt32(dataObject["DatasetNum"]),
                                      Sentence = Convert.ToString(dataObject["Sentence"]),
                                      SentenceAudio = Convert.ToString(dataObject["SentenceAudio"]),
                                      Words = new List<PalabrasYSorpresasWordData>()
                                  };

            // Each word entry must hold every key read below as a string; a missing key throws
            // KeyNotFoundException and a non-string value fails the cast.
            var wordList = ((Dictionary<string, object>[])_dynamicDataProvider.ToArrayOfDictionaries(dataObject["Words"]))
                .ToList();


            foreach (Dictionary<string, object> word in wordList)
            {
                var actWord = new PalabrasYSorpresasWordData
                    {
                        Word = (string)word["Word"],
                        Article = (string)word["Article"],
                        JackBoxIcon = RemoveEnding((string)word["JackBoxIcon"]),
                        ColoringIcon = RemoveEnding((string)word["ColoringIcon"]),
                        Mask = RemoveEnding((string)word["Mask"]),
                        WordAudio = (string)word["WordAudio"],
                        ArticleAudio = (string)word["ArticleAudio"],
                        Crayon = Crayons((string)word["Crayon"]),
                        ColoredIcon = RemoveEnding((string)word["ColoredIcon"]),
                        CrayonAudio = (string)word["CrayonAudio"],
                        ColorInstruct = ((string)word["ColorInstruct"])
                };
                
                datasetData.Words.Add(actWord);
            }

            return datasetData;
        }

        private string RemoveEnding(string word)
        {
            var newWord = word;
            // When the name contains .png or .wav, its last four characters are dropped, so
            // "star.png" becomes "star"; a name with neither is returned unchanged.
            if (newWord.Contains(".png") || newWord.Contains(".wav"))
            {
                
                newWord = newWord.Remove(newWord.Length - 4);
            }
            return newWord;
        }
        //Crayon resource names are lacking spaces
        private string Crayons(string name)
        {
            if (name.Contains(" "))
            {
                name = name.Replace(" ", "");
            }
            // The check runs after spaces are removed, so only a name that is exactly "brown" once
            // its spaces are gone is mapped to "tan".
            if (name == "brown")
            {
                name = "tan";
            }
            return name;
        }
    }
}
