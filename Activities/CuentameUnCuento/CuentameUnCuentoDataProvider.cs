/*
 * Builds a CuentameUnCuentoData book from one dataset's JSON held by the injected provider. Each
 * entry of QuestionInfos yields exactly one page, whose PageNumber is that entry's QuestionNumber.
 * The entry's items are dispatched on their Description text. Title-page and phrase items write
 * book-level fields, so a later entry overwrites an earlier one. Page items create the entry's
 * page on first use through SetCurrentPage, and hotspot items create the named HotSpot1 to
 * HotSpot5 entries on first use through SetHotSpot, so item order within an entry does not matter.
 * Multi-value texts are lists separated by blank lines, split by the private parse helpers.
 */
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.CuentameUnCuento
{
    public class CuentameUnCuentoDataProvider
    {
        /// <summary>
        /// Holds all loaded JSON; the provider must be loaded, here or by the caller, before
        /// GetDatasetData is called.
        /// </summary>
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public CuentameUnCuentoDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }


        public CuentameUnCuentoDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            // Loads into the provider stored by the chained constructor, so later GetDatasetData
            // calls read this JSON.
            _dynamicDataProvider.LoadJson(json);
        }


        /// <summary>
        /// Only QuestionItemType 4 is accepted. A Description that matches no case is skipped
        /// without error. Location and colour texts go through the explicit conversions from string
        /// defined on Point and Color.
        /// </summary>
        public CuentameUnCuentoData GetDatasetData(int dataset)
        {
            var jsonData = _dynamicDataProvider.GetDatasetJson(dataset);
            var datasetData = new CuentameUnCuentoData
                              {
                                  Dataset = System.Convert.ToInt32(jsonData["Dataset"])
                              };
            // Obtain data from the json file
            var datasetQuestionData = _dynamicDataProvider.ToArrayOfDictionaries(jsonData["QuestionInfos"]);
            // When QuestionInfos converts to null, the result carries only the Dataset number and
            // no pages.
            if (datasetQuestionData == null) return datasetData;
            // Go through json file and add items to datastructure
            foreach (var dq in datasetQuestionData)
            {
                // Reset for every entry, so items from one entry can never attach to the previous
                // entry's page.
                CuentameUnCuentoData.Page currentPage = null;
                var dqData = _dynamicDataProvider.ToArrayOfDictionaries(dq["QuestionItems"]);
                // Read before the items but applied only after them, once the page is sure to
                // exist.
                var questionNumber = System.Convert.ToInt32(dq["QuestionNumber"]);
                foreach (var q in dqData)
                {
                    var questionItemType = q["QuestionItemType"];
                    // The raw value may be a JSON number or a numeric string; Convert.ToInt32
                    // handles both.
                    var itemTypeInt = System.Convert.ToInt32(questionItemType);
                    switch (itemTypeInt)
                    {
                        case 4: // Header/Footer, and other HTMB params
                            // With as string, a non-string Description becomes null, matches no
                            // case, and the item is ignored.
                            switch (q["Description"] as string)
                            {
                                // The title-page cases write to the book, not to the page, so they
                                // never create a page on their own.
                                case "Book Title":
                                    datasetData.TitlePage.Title = q["Text"] as string;
                                    break;
                                case "Title Location":
                                    // The first cast unwraps the object to a string, and the
                                    // second applies Point's explicit conversion from that string.
                                    datasetData.TitlePage.TitleLocation = (Point) (string) q["Text"];
                                    break;
                                case "Author Location":
                                    datasetData.TitlePage.AuthorLocation = (Point) (string) q["Text"];
                                    break;
                                case "Illustrator Location":
                                    datasetData.TitlePage.IllustratorLocation = (Point) (string) q["Text"];
                                    break;
                                case "Title Highlight Location":
                                    datasetData.TitlePage.TitleHighlightLocation = (Point) (string) q["Text"];
                                    break;
                                case "Author Highlight Location":
                                    datasetData.TitlePage.AuthorHighlightLocation = (Point) (string) q["Text"];
                                    break;
                                case "Illustrator Highlight Location":
                                    datasetData.TitlePage.IllustratorHighlightLocation = (Point) (string) q["Text"];
                                    break;

                                // Book-level as well; if several entries set a phrase, the one
                                // read last wins.
                                case "Phrase 1":
                                    datasetData.Phrase1 = q["Text"] as string;
                                    break;
                                case "Phrase 2":
                                    datasetData.Phrase2 = q["Text"] as string;
                                    break;

                                // From here on, each case makes sure the entry's page exists
                                // before writing to it.
                                case "Page Dropbox Location":
                                    var dropboxLocation = (Point) (string) q["Text"];
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    currentPage.PageDropboxLocation = dropboxLocation;
                                    break;
                                case "Page Text":
                                    var text = q["Text"] as string;
                                    // The helper replaces the page's TextBoxes list entirely, so a
                                    // second Page Text item in the same entry overwrites the
                                    // first.
                                    currentPage = ParseTextIntoTextBoxes(text, currentPage, datasetData);
                                    break;
                                case "Page text location":
                                    var locations = (string) q["Text"];
                                    // The location count is not checked against the number of text
                                    // boxes; each list is kept as parsed.
                                    currentPage = ParseTextIntoTextBoxLocations(locations, currentPage, datasetData);
                                    break;
                                case "Page width":
                                    var widths = (string) q["Text"];
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    // One width per blank-line-separated block, in order. For
                                    // example, "200\n\n150" gives [200, 150].
                                    currentPage.TextWidths = ParseSize(widths);
                                    break;
                                case "Page height":
                                    var heights = (string) q["Text"];
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    currentPage.TextHeights = ParseSize(heights);
                                    break;
                                case "Page font":
                                    var fontFamily = q["Text"] as string;
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    currentPage.TextFontFamily = fontFamily;
                                    break;
                                case "Page text color":
                                    var textColor = (Color) (string) q["Text"];
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    currentPage.TextColor = textColor;
                                    break;
                                case "Page text highlight color":
                                    var textHighlightColor = (Color) (string) q["Text"];
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    currentPage.TextHighlightColor = textHighlightColor;
                                    break;
                                case "Page text size":
                                    // A string value is parsed with the current culture's number
                                    // format.
                                    var textSize = System.Convert.ToDouble(q["Text"]);
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    currentPage.TextSize = textSize;
                                    break;

                                // Each hotspot is built from up to five items (name, audio,
                                // location, highlight graphic, highlight location), all keyed by
                                // the same dictionary key. SetHotSpot runs first in every case, so
                                // the indexer below never meets a missing key.
                                case "HotSpot 1":
                                    var hotSpot1Name = q["Text"] as string;
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot1");
                                    currentPage.Hotspots["HotSpot1"].Name = hotSpot1Name;
                                    // Number is set only by the name and audio items; a hotspot
                                    // described only by location or highlight items keeps the
                                    // default Number of its type.
                                    currentPage.Hotspots["HotSpot1"].Number = 1;
                                    break;
                                case "HotSpot 2":
                                    var hotSpot2Name = q["Text"] as string;
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot2");
                                    currentPage.Hotspots["HotSpot2"].Name = hotSpot2Name;
                                    currentPage.Hotspots["HotSpot2"].Number = 2;
                                    break;
                                case "HotSpot 3":
                                    var hotSpot3Name = q["Text"] as string;
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot3");
                                    currentPage.Hotspots["HotSpot3"].Name = hotSpot3Name;
                                    currentPage.Hotspots["HotSpot3"].Number = 3;
                                    break;
                                case "HotSpot 4":
                                    var hotSpot4Name = q["Text"] as string;
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot4");
                                    currentPage.Hotspots["HotSpot4"].Name = hotSpot4Name;
                                    currentPage.Hotspots["HotSpot4"].Number = 4;
                                    break;
                                case "HotSpot 5":
                                    var hotSpot5Name = q["Text"] as string;
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot5");
                                    currentPage.Hotspots["HotSpot5"].Name = hotSpot5Name;
                                    currentPage.Hotspots["HotSpot5"].Number = 5;
                                    break;

                                case "HotSpot 1 Audio":
                                    var hotSpot1Audioname = q["Text"] as string;
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot1");
                                    // The audio file name is stored with its spaces removed. For
                                    // example, "Page 2 Sound" is stored as "Page2Sound".
                                    currentPage.Hotspots["HotSpot1"].AudioName = GetMediaName(hotSpot1Audioname);
                                    currentPage.Hotspots["HotSpot1"].Number = 1;
                                    break;
                                case "HotSpot 2 Audio":
                                    var hotSpot2Audioname = q["Text"] as string;
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot2");
                                    currentPage.Hotspots["HotSpot2"].AudioName = GetMediaName(hotSpot2Audioname);
                                    currentPage.Hotspots["HotSpot2"].Number = 2;
                                    break;
                                case "HotSpot 3 Audio":
                                    var hotSpot3Audioname = q["Text"] as string;
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot3");
                                    currentPage.Hotspots["HotSpot3"].AudioName = GetMediaName(hotSpot3Audioname);
                                    currentPage.Hotspots["HotSpot3"].Number = 3;
                                    break;
                                case "HotSpot 4 Audio":
                                    var hotSpot4Audioname = q["Text"] as string;
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot4");
                                    currentPage.Hotspots["HotSpot4"].AudioName = GetMediaName(hotSpot4Audioname);
                                    currentPage.Hotspots["HotSpot4"].Number = 4;
                                    break;
                                case "HotSpot 5 Audio":
                                    var hotSpot5Audioname = q["Text"] as string;
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot5");
                                    currentPage.Hotspots["HotSpot5"].AudioName = GetMediaName(hotSpot5Audioname);
                                    currentPage.Hotspots["HotSpot5"].Number = 5;
                                    break;

                                case "HotSpot 1 Location":
                                    Point hotSpot1Location = (Point) (string) q["Text"];
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot1");
                                    currentPage.Hotspots["HotSpot1"].Location = hotSpot1Location;
                                    break;
                                case "HotSpot 2 Location":
                                    Point hotSpot2Location = (Point) (string) q["Text"];
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot2");
                                    currentPage.Hotspots["HotSpot2"].Location = hotSpot2Location;
                                    break;
                                case "HotSpot 3 Location":
                                    Point hotSpot3Location = (Point) (string) q["Text"];
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot3");
                                    currentPage.Hotspots["HotSpot3"].Location = hotSpot3Location;
                                    break;
                                case "HotSpot 4 Location":
                                    Point hotSpot4Location = (Point) (string) q["Text"];
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot4");
                                    currentPage.Hotspots["HotSpot4"].Location = hotSpot4Location;
                                    break;
                                case "HotSpot 5 Location":
                                    Point hotSpot5Location = (Point) (string) q["Text"];
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot5");
                                    currentPage.Hotspots["HotSpot5"].Location = hotSpot5Location;
                                    break;

                                // Only the presence of this item matters; its Text is never read.
                                case "HotSpot 1 Highlight Graphic":
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot1");
                                    currentPage.Hotspots["HotSpot1"].HasHighlightGraphic = true;
                                    break;
                                case "HotSpot 2 Highlight Graphic":
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot2");
                                    currentPage.Hotspots["HotSpot2"].HasHighlightGraphic = true;
                                    break;
                                case "HotSpot 3 Highlight Graphic":
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot3");
                                    currentPage.Hotspots["HotSpot3"].HasHighlightGraphic = true;
                                    break;
                                case "HotSpot 4 Highlight Graphic":
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot4");
                                    currentPage.Hotspots["HotSpot4"].HasHighlightGraphic = true;
                                    break;
                                case "HotSpot 5 Highlight Graphic":
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot5");
                                    currentPage.Hotspots["HotSpot5"].HasHighlightGraphic = true;
                                    break;

                                // The highlight location is kept separate from the hotspot's own
                                // Location.
                                case "HotSpot 1 Highlight Location":
                                    Point hotSpot1HighlightLocation = (Point) (string) q["Text"];
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot1");
                                    currentPage.Hotspots["HotSpot1"].HighlightLocation = hotSpot1HighlightLocation;
                                    break;
                                case "HotSpot 2 Highlight Location":
                                    Point hotSpot2HighlightLocation = (Point) (string) q["Text"];
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot2");
                                    currentPage.Hotspots["HotSpot2"].HighlightLocation = hotSpot2HighlightLocation;
                                    break;
                                case "HotSpot 3 Highlight Location":
                                    Point hotSpot3HighlightLocation = (Point) (string) q["Text"];
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot3");
                                    currentPage.Hotspots["HotSpot3"].HighlightLocation = hotSpot3HighlightLocation;
                                    break;
                                case "HotSpot 4 Highlight Location":
                                    Point hotSpot4HighlightLocation = (Point) (string) q["Text"];
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot4");
                                    currentPage.Hotspots["HotSpot4"].HighlightLocation = hotSpot4HighlightLocation;
                                    break;
                                case "HotSpot 5 Highlight Location":
                                    Point hotSpot5HighlightLocation = (Point) (string) q["Text"];
                                    currentPage = SetCurrentPage(currentPage, datasetData);
                                    SetHotSpot(currentPage, "HotSpot5");
                                    currentPage.Hotspots["HotSpot5"].HighlightLocation = hotSpot5HighlightLocation;
                                    break;
                            }
                            break;
                        default:
                            // Any other item type stops the whole parse, and no partial book is
                            // returned. The message includes the value, for example
                            // "QuestionItemType of 3 is not supported."
                            throw new System.ArgumentOutOfRangeException("QuestionItemType of " + itemTypeInt +
                                                                         " is not supported.");
                    }
                }
                // Creates a page even for an entry whose items were all book-level or ignored, so
                // the page count always equals the number of QuestionInfos entries.
                currentPage = SetCurrentPage(currentPage, datasetData);
                currentPage.PageNumber = questionNumber;
            }

            return datasetData;
        }


        /// <summary>
        /// Idempotent: an existing hotspot keeps everything already set on it, so name, audio and
        /// location items can arrive in any order.
        /// </summary>
        private static void SetHotSpot(CuentameUnCuentoData.Page currentPage, string hotSpotName)
        {
            if (!currentPage.Hotspots.ContainsKey(hotSpotName))
            {
                currentPage.Hotspots[hotSpotName] = new CuentameUnCuentoData.PageHotspot();
            }
        }


        /// <summary>
        /// Creates the page lazily and appends it to the book's Pages as soon as it is created, so
        /// pages follow entry order. If a page already exists, it is returned unchanged.
        /// </summary>
        private static CuentameUnCuentoData.Page SetCurrentPage(CuentameUnCuentoData.Page currentPage,
                                                                CuentameUnCuentoData bookData)
        {
            if (currentPage == null)
            {
                currentPage = new CuentameUnCuentoData.Page();
                bookData.Pages.Add(currentPage);
            }
            return currentPage;
        }


        /// <summary>
        /// For example, "One\n two\n\nThree" is trimmed, then "\n " becomes "\n", giving
        /// "One\ntwo\n\nThree", which is split into "One\ntwo" and "Three". Single newlines stay
        /// inside a box, and only blank lines separate boxes.
        /// </summary>
        private static CuentameUnCuentoData.Page ParseTextIntoTextBoxes(string text, CuentameUnCuentoData.Page page, CuentameUnCuentoData bookData)
        {
            page = SetCurrentPage(page, bookData);
            // Only one space right after each newline is removed, so deeper indentation keeps its
            // remaining spaces. A null text throws here.
            text = text.Trim().Replace("\n ", "\n");
            var textBoxes = text.Split(new[] {"\n\n"},
                                       System.StringSplitOptions.RemoveEmptyEntries);
            page.TextBoxes = new List<string>();
            foreach (var textBox in textBoxes)
            {
                page.TextBoxes.Add(textBox);
            }
            return page;
        }


        /// <summary>
        /// Uses the same splitting as ParseTextIntoTextBoxes, so the i-th location block lines up
        /// with the i-th text box when both texts are written the same way.
        /// </summary>
        private static CuentameUnCuentoData.Page ParseTextIntoTextBoxLocations(string text, CuentameUnCuentoData.Page page, CuentameUnCuentoData bookData)
        {
            page = SetCurrentPage(page, bookData);
            text = text.Trim().Replace("\n ", "\n");
            var locations = text.Split(new[] {"\n\n"},
                                       System.StringSplitOptions.RemoveEmptyEntries);

            page.TextBoxLocations = new List<Point>();
            foreach (var location in locations)
            {
                // Each block must be in the form Point's explicit string conversion accepts, or
                // that conversion decides what happens.
                page.TextBoxLocations.Add((Point) location);
            }
            return page;
        }


        /// <summary>
        /// For example, "120\n\n 80" becomes "120\n\n80" after the replace, is split into "120" and
        /// "80", and gives [120.0, 80.0]. An all-whitespace text gives an empty list.
        /// </summary>
        private static List<double> ParseSize(string text)
        {
            text = text.Trim().Replace("\n ", "\n");
            var numbers = text.Split(new[] {"\n\n"}, System.StringSplitOptions.RemoveEmptyEntries);
            var sizes = new List<double>();
            foreach (var nstring in numbers)
            {
                sizes.Add(System.Convert.ToDouble(nstring.Trim()));
            }
            return sizes;
        }


        /// <summary>
        /// Removes only space characters; tabs and other whitespace remain. A null name throws
        /// NullReferenceException, which can happen when an audio item's Text is not a string.
        /// </summary>
        public static string GetMediaName(string mediaName)
        {
            string fileName = mediaName;
            fileName = fileName.Replace(" ", "");
            return fileName;
        }


        public bool BookPageExists()
        {
            // Always returns false; it reads no state and no loaded data.
            return false;
        }
    }
}
