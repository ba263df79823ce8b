/*
 * Turns one dataset's JSON, held by an IDynamicDataProvider, into an
 * IntroToInferentialQuestionsData object. GetDatasetData reads the dataset number, then builds one
 * QuestionData for each QuestionInfos entry by walking its QuestionItems. It routes each item by
 * its numeric QuestionItemType and, for type 4, by its Description string. The JSON must already
 * be in the provider: either the string constructor loads it, or the provider was filled before it
 * was passed in. BookTextOptions is a separate value type holding display settings.
 */
using System;

using Imagine.Interface.Framework;

using QuaviTix.DynamicDataPOCOs.English;

using Converter = System.Convert;

namespace Imagine.Activities.IntroToInferentialQuestions
{
    /// <summary>
    /// Holds two sets of location, width and font size, numbered 1 and 2, plus one color shared by
    /// both; the constructor copies each argument into the field of the same name.
    /// </summary>
    public struct BookTextOptions
    {
        public QuaviTix.Point Location1;
        public QuaviTix.Point Location2;
        public int Width1;
        public int Width2;
        public int FontSize1;
        public int FontSize2;
        public QuaviTix.Color Color;
        public BookTextOptions(QuaviTix.Point location1, QuaviTix.Point location2, int width1, int width2, int fontSize1, int fontSize2, QuaviTix.Color color)
        {
            Location1 = location1;
            Location2 = location2;
            Width1 = width1;
            Width2 = width2;
            FontSize1 = fontSize1;
            FontSize2 = fontSize2;
            Color = color;
        }
    }

    public class IntroToInferentialQuestionsDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public IntroToInferentialQuestionsDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// Loads the JSON into the provider right after storing it, so GetDatasetData can read
        /// datasets from this instance straight away.
        /// </summary>
        public IntroToInferentialQuestionsDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public IntroToInferentialQuestionsData GetDatasetData(int dataset)
        {
            var jsonDataset = _dynamicDataProvider.GetDatasetJson(dataset);
            // The Dataset number is read from the JSON itself with Convert.ToInt32, not copied
            // from the dataset argument.
            var retData = new IntroToInferentialQuestionsData() { Dataset = Converter.ToInt32(jsonDataset["Dataset"]) };

            var qs = _dynamicDataProvider.ToArrayOfDictionaries(jsonDataset["QuestionInfos"]);
            // A null result means the dataset has no question infos, so the returned object has
            // only Dataset set by this method.
            if (qs == null) return retData; //if the dataset has no info, it'll be null

            foreach (var d in qs)
            {
                var data = new IntroToInferentialQuestionsData.QuestionData();

                var qis = _dynamicDataProvider.ToArrayOfDictionaries(d["QuestionItems"]);
                foreach (var qi in qis)
                {
                    var qit = qi["QuestionItemType"];
                    var id = Converter.ToInt32(qit);
                    // The mapping is: 0 sets the question text, 1 appends an answer (so answer
                    // order follows item order), 2 sets the correct letter, and 4 is resolved by
                    // Description; for single-valued fields, a later item overwrites an earlier
                    // one.
                    switch (id)
                    {
                        case 0:
                            data.QuestionText = qi["Text"] as string;
                            break;
                        case 1:
                            var answer = qi["Text"] as string;
                            data.Answers.Add(answer);
                            break;
                        case 2:
                            data.CorrectAnswerLetter = qi["Text"] as string;
                            break;
                        case 4:
                            var desc = qi["Description"] as string;
                            switch (desc)
                            {
                                case "Correct Answer Letter":
                                    // Type 2 and this Description write the same field, so
                                    // whichever item comes later wins.
                                    data.CorrectAnswerLetter = qi["Text"] as string;
                                    break;
                                case "Text To Highlight 1":
                                    data.TextToHighlight1 = qi["Text"] as string;
                                    break;
                                case "Text To Highlight 2":
                                    data.TextToHighlight2 = qi["Text"] as string;
                                    break;
                                case "Page 1 text":
                                    {
                                        var t = qi["Text"] as string;
                                        // Page entries are created on first mention, keyed "Page1"
                                        // to "Page3" with showText true, so the items for text,
                                        // read flag and show flag can arrive in any order and
                                        // merge into one PageInfo; for example, "Read page 2 to
                                        // student" seen first creates Page2, and a later "Page 2
                                        // text" fills its Text.
                                        if (!data.Pages.ContainsKey("Page1")) data.Pages["Page1"] = new IntroToInferentialQuestionsData.PageInfo(pageNumber: 1, showText: true);
                                        data.Pages["Page1"].Text = t;
                                    }
                                    break;
                                case "Page 2 text":
                                    {
                                        var t = qi["Text"] as string;
                                        if (!data.Pages.ContainsKey("Page2")) data.Pages["Page2"] = new IntroToInferentialQuestionsData.PageInfo(pageNumber: 2, showText: true);
                                        data.Pages["Page2"].Text = t;
                                    }
                                    break;
                                case "Page 3 text":
                                    {
                                        var t = qi["Text"] as string;
                                        if (!data.Pages.ContainsKey("Page3")) data.Pages["Page3"] = new IntroToInferentialQuestionsData.PageInfo(pageNumber: 3, showText: true);
                                        data.Pages["Page3"].Text = t;
                                    }
                                    break;
                                case "Read page 1 to student":
                                    {
                                        // Convert.ToBoolean parses a string such as "True" or
                                        // "false", gives false for null, and throws
                                        // FormatException for other text.
                                        var text = Converter.ToBoolean(qi["Text"]);
                                        if (!data.Pages.ContainsKey("Page1")) data.Pages["Page1"] = new IntroToInferentialQuestionsData.PageInfo(pageNumber: 1, showText: true);
                                        data.Pages["Page1"].ReadPage = text;
                                    }
                                    break;
                                case "Read page 2 to student":
                                    {
                                        var text = Converter.ToBoolean(qi["Text"]);
                                        if (!data.Pages.ContainsKey("Page2")) data.Pages["Page2"] = new IntroToInferentialQuestionsData.PageInfo(pageNumber: 2, showText: true);
                                        data.Pages["Page2"].ReadPage = text;
                                    }
                                    break;
                                case "Read page 3 to student":
                                    {
                                        var text = Converter.ToBoolean(qi["Text"]);
                                        if (!data.Pages.ContainsKey("Page3")) data.Pages["Page3"] = new IntroToInferentialQuestionsData.PageInfo(pageNumber: 3, showText: true);
                                        data.Pages["Page3"].ReadPage = text;
                                    }
                                    break;
                                // Only page 1 has a show-text item, so pages 2 and 3 keep the
                                // showText value of true they were created with.
                                case "Show Page 1 text":
                                    {
                                        var text = Converter.ToBoolean(qi["Text"]);
                                        if (!data.Pages.ContainsKey("Page1")) data.Pages["Page1"] = new IntroToInferentialQuestionsData.PageInfo(pageNumber: 1, showText: true);
                                        data.Pages["Page1"].ShowText = text;
                                    }
                                    break;
                                // Descriptions that match no case fall out of this switch and are
                                // ignored without error.
                                case "Question Target Word":
                                    data.QuestionTargetWord = qi["Text"] as string;
                                    break;
                            }
                            break;
                        // Type 3, or any other unlisted number, throws and aborts the whole call,
                        // so no partial result is returned.
                        default: throw new ArgumentOutOfRangeException("QuestionItemType of " + id + " is not supported.");
                    }
                }
                // Each QuestionInfos entry yields exactly one QuestionData, added in source order,
                // even if none of its items matched.
                retData.QuestionDatas.Add(data);
            }
            return retData;
        }
    }
}
