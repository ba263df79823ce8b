/*
 * Turns one dataset of the dynamic data JSON into a typed object for the fiction and nonfiction
 * practice activity. The JSON is either loaded by the string-taking constructor or already loaded
 * in the injected provider. GetDatasetData then fetches the dataset's dictionary and builds one
 * book per QuestionInfos entry, picking its fields out of its QuestionItems by their Description
 * label.
 */
using System;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.FiccionYNoFiccionPractica
{
    public class FiccionYNoFiccionPracticaDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;
        public FiccionYNoFiccionPracticaDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }
        /// <summary>
        /// Chains to the other constructor first, so the field is set before LoadJson is called on
        /// it.
        /// </summary>
        public FiccionYNoFiccionPracticaDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public FiccionYNoFiccionPracticaDatsetData GetDatasetData(int dataset)
        {
            var datasetJson = _dynamicDataProvider.GetDatasetJson(dataset);
            // Convert.ToInt32 gives 0 for a null value and parses a numeric string, so "3" becomes
            // DatasetNum 3.
            var datasetNum = Convert.ToInt32(datasetJson["Dataset"]);

            var datasetData = new FiccionYNoFiccionPracticaDatsetData
            {
                DatasetNum = datasetNum
            };

            var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(datasetJson["QuestionInfos"]);
            if (questionInfos != null)
            {
                foreach (var info in questionInfos)
                {
                    var bookData = new FiccionYNoFiccionPracticaBookData();
                    var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(info["QuestionItems"]);
                    if (questionItems != null)
                    {
                        foreach (var item in questionItems)
                        {
                            // Unknown labels are skipped, and a repeated label lets the later
                            // item's Text win; a Text that is not a string becomes null through
                            // the as cast.
                            switch (item["Description"].ToString())
                            {
                                case "Book Type":
                                    bookData.BookType = item["Text"] as string;
                                    break;
                                case "Skill Name":
                                    bookData.SkillName = item["Text"] as string;
                                    break;
                                case "Left Page Text":
                                    bookData.SentenceOne = item["Text"] as string;
                                    break;
                                case "Right Page Text":
                                    bookData.SentenceTwo = item["Text"] as string;
                                    break;
                                case "Random Animation":
                                    bookData.AnimationFile = item["Text"] as string;
                                    break;
                                case "Random Audio":
                                    bookData.AudioFile = item["Text"] as string;
                                    break;
                            }

                            // These defaults run after each item, so once any item is seen the
                            // sentences and file names are never null; BookType and SkillName keep
                            // null when absent. An empty QuestionItems array skips them and adds a
                            // book with all fields null.
                            if (bookData.SentenceOne == null)
                                bookData.SentenceOne = "";

                            if (bookData.SentenceTwo == null)
                                bookData.SentenceTwo = "";
                            
                            if (bookData.AnimationFile == null)
                                bookData.AnimationFile = "";
                            
                            if (bookData.AudioFile == null)
                                bookData.AudioFile = "";
                        }

                        // An info whose QuestionItems converts to null adds no book.
                        datasetData.Books.Add(bookData);
                    }
                }
            }
            
            return datasetData;
        }
    }
}
