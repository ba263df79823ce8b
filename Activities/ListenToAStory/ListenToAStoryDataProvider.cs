/*
 * Builds a ListenToAStoryData object for one dataset from JSON held by an IDynamicDataProvider.
 * GetDatasetData walks the dataset's QuestionInfos, and each QuestionInfo becomes one page. Each
 * item's Description string picks the field to fill on the book's title page, on its phrases, on
 * the current page or on one of up to five hotspots on that page. SetCurrentPage creates a page
 * only when it is first needed, and SetHotSpot does the same for hotspots, so items can arrive in
 * any order. Location and colour strings are turned into QuaviTix Point and Color values through
 * casts.
 */
using System;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs.English;
using Imagine.Interface.Framework;

namespace Imagine.Activities.ListenToAStory
{
	public class ListenToAStoryDataProvider
	{
		/// <summary>
		/// All dataset JSON is read through this provider; the two-argument constructor loads JSON
		/// into it.
		/// </summary>
		private readonly IDynamicDataProvider _dynamicDataProvider;

		public ListenToAStoryDataProvider(IDynamicDataProvider dynamicDataProvider)
		{
			_dynamicDataProvider = dynamicDataProvider;
		}

		/// <summary>
		/// Loads the given JSON into the provider after the field is assigned, so that
		/// GetDatasetData can read the dataset from it.
		/// </summary>
		public ListenToAStoryDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
			: this(dynamicDataProvider)
		{
			_dynamicDataProvider.LoadJson(json);
		}

		/// <summary>
		/// Returns the dataset number plus the title page, the phrases and one page for each
		/// QuestionInfo, in input order; any unknown item type aborts the whole call with an
		/// exception.
		/// </summary>
		public ListenToAStoryData GetDatasetData(int dataset)
		{
			var jsonObj = _dynamicDataProvider.GetDatasetJson(dataset);

			// Convert.ToInt32 accepts either a JSON number or a numeric string.
			var datasetData = new ListenToAStoryData
			{
				Dataset = Convert.ToInt32(jsonObj["Dataset"])
			};

			var questionInfos = _dynamicDataProvider.ToArrayOfDictionaries(jsonObj["QuestionInfos"]);
			// With no QuestionInfos the result has only its Dataset number and no pages.
			if (questionInfos == null) return datasetData;

			foreach (var questionInfo in questionInfos)
			{
				// Reset for each QuestionInfo, so items from one QuestionInfo never reach the page
				// of another.
				ListenToAStoryData.Page currentPage = null;
				var questionItems = _dynamicDataProvider.ToArrayOfDictionaries(questionInfo["QuestionItems"]);
				// Kept here and applied after the items are read, because the page may not exist
				// until then.
				var questionNumber = Convert.ToInt32(questionInfo["QuestionNumber"]);
				foreach (var questionItem in questionItems)
				{
					var questionItemType = questionItem["QuestionItemType"];
					var questionItemTypes = Convert.ToInt32(questionItemType);
					// Only LtaTitlePageItem is handled; any other type value throws below.
					switch ((QuestionItemType)questionItemTypes)
					{
						case QuestionItemType.LtaTitlePageItem:

							// Descriptions match exactly and are case-sensitive, so "Page text
							// location" differs from "Page Text". A description that is not listed
							// falls through to the default case and is ignored.
							switch (questionItem["Description"] as string)
							{
								case "Book Title":
									datasetData.TitlePage.Title = questionItem["Text"] as string;
									break;
								case "Title Location":
									// The value is cast to string first because the dictionary
									// returns object; the explicit string-to-Point conversion then
									// parses it.
									datasetData.TitlePage.TitleLocation = (Point)(string)questionItem["Text"];
									break;
								case "Author Location":
									datasetData.TitlePage.AuthorLocation = (Point)(string)questionItem["Text"];
									break;
								case "Illustrator Location":
									datasetData.TitlePage.IllustratorLocation = (Point)(string)questionItem["Text"];
									break;
								case "Title Highlight Location":
									datasetData.TitlePage.TitleHighlightLocation = (Point)(string)questionItem["Text"];
									break;
								case "Author Highlight Location":
									datasetData.TitlePage.AuthorHighlightLocation = (Point)(string)questionItem["Text"];
									break;
								case "Illustrator Highlight Location":
									datasetData.TitlePage.IllustratorHighlightLocation = (Point)(string)questionItem["Text"];
									break;
								case "Phrase 1":
									datasetData.Phrase1 = questionItem["Text"] as string;
									break;
								case "Phrase 2":
									datasetData.Phrase2 = questionItem["Text"] as string;
									break;

								// Every page item first makes sure a page exists for this
								// QuestionInfo, so the first page item creates the page and adds
								// it to Pages.
								case "Page Dropbox Location":
									var dropboxLocation = (Point)(string)questionItem["Text"];
									currentPage = SetCurrentPage(currentPage, datasetData);
									currentPage.PageDropboxLocation = dropboxLocation;
									break;
								case "Page Text":
									var pageText = questionItem["Text"] as string;
									currentPage = SetCurrentPage(currentPage, datasetData);
									currentPage.Text = pageText;
									break;
								case "Page text location":
									var pageTextLocation = (Point)(string)questionItem["Text"];
									currentPage = SetCurrentPage(currentPage, datasetData);
									currentPage.TextLocation = pageTextLocation;
									break;
								case "Page width":
									var pageTextWidth = Convert.ToDouble(questionItem["Text"]);
									currentPage = SetCurrentPage(currentPage, datasetData);
									currentPage.TextWidth = pageTextWidth;
									break;
								case "Page height":
									var pageTextHeight = Convert.ToDouble(questionItem["Text"]);
									currentPage = SetCurrentPage(currentPage, datasetData);
									currentPage.TextHeight = pageTextHeight;
									break;
								case "Page font":
									var pageTextFont = questionItem["Text"] as string;
									currentPage = SetCurrentPage(currentPage, datasetData);
									currentPage.TextFontFamily = pageTextFont;
									break;
								case "Page text color":
									var pageTextColor = (Color)(string)questionItem["Text"];
									currentPage = SetCurrentPage(currentPage, datasetData);
									currentPage.TextColor = pageTextColor;
									break;
								case "Page text highlight color":
									var pageTextHighlightColor = (Color)(string)questionItem["Text"];
									currentPage = SetCurrentPage(currentPage, datasetData);
									currentPage.TextHighlightColor = pageTextHighlightColor;
									break;
								case "Page text size":
									var pageTextSize = Convert.ToDouble(questionItem["Text"]);
									currentPage = SetCurrentPage(currentPage, datasetData);
									currentPage.TextSize = pageTextSize;
									break;

								// Hotspots are keyed "HotSpot1" to "HotSpot5" in the page's
								// Hotspots dictionary. SetHotSpot creates the entry on first use,
								// so a hotspot's name, audio, location and highlight items can
								// come in any order.
								case "HotSpot 1":
									var hotSpotName0 = questionItem["Text"] as string;
									currentPage = SetCurrentPage(currentPage, datasetData);
									SetHotSpot(currentPage, "HotSpot1");
									currentPage.Hotspots["HotSpot1"].Name = hotSpotName0;
									// Only the name and audio items set Number; a hotspot that has
									// only location or highlight items keeps the default Number.
									currentPage.Hotspots["HotSpot1"].Number = 1;
									break;
								case "HotSpot 2":
									var hotSpotName1 = questionItem["Text"] as string;
									currentPage = SetCurrentPage(currentPage, datasetData);
									SetHotSpot(currentPage, "HotSpot2");
									currentPage.Hotspots["HotSpot2"].Name = hotSpotName1;
									currentPage.Hotspots["HotSpot2"].Number = 2;
									break;
								case "HotSpot 3":
									var hotSpotName2 = questionItem["Text"] as string;
									currentPage = SetCurrentPage(currentPage, datasetData);
									SetHotSpot(currentPage, "HotSpot3");
									currentPage.Hotspots["HotSpot3"].Name = hotSpotName2;
									currentPage.Hotspots["HotSpot3"].Number = 3;
									break;
								case "HotSpot 4":
									var hotSpotName3 = questionItem["Text"] as string;
									currentPage = SetCurrentPage(currentPage, datasetData);
									SetHotSpot(currentPage, "HotSpot4");
									currentPage.Hotspots["HotSpot4"].Name = hotSpotName3;
									currentPage.Hotspots["HotSpot4"].Number = 4;
									break;
								case "HotSpot 5":
									var hotSpotName4 = questionItem["Text"] as string;
									currentPage = SetCurrentPage(currentPage, datasetData);
									SetHotSpot(currentPage, "HotSpot5");
									currentPage.Hotspots["HotSpot5"].Name = hotSpotName4;
									currentPage.Hotspots["HotSpot5"].Number = 5;
									break;

								case "HotSpot 1 Audio":
									var hotSpotAudioName0 = questionItem["Text"] as string;
									currentPage = SetCurrentPage(currentPage, datasetData);
									SetHotSpot(currentPage, "HotSpot1");
									// Spaces are stripped from the audio name; for example "Hot
									// Spot 1" becomes "HotSpot1".
									currentPage.Hotspots["HotSpot1"].AudioName = GetMediaName(hotSpotAudioName0);
									currentPage.Hotspots["HotSpot1"].Number = 1;
									break;
								case "HotSpot 2 Audio":
									var hotSpotAudioName1 = questionItem["Text"] as string;
									currentPage = SetCurrentPage(currentPage, datasetData);
									SetHotSpot(currentPage, "HotSpot2");
									currentPage.Hotspots["HotSpot2"].AudioName = GetMediaName(hotSpotAudioName1);
									currentPage.Hotspots["HotSpot2"].Number = 2;
									break;
								case "HotSpot 3 Audio":
									var hotSpotAudioName2 = questionItem["Text"] as string;
									currentPage = SetCurrentPage(currentPage, datasetData);
									SetHotSpot(currentPage, "HotSpot3");
									currentPage.Hotspots["HotSpot3"].AudioName = GetMediaName(hotSpotAudioName2);
									currentPage.Hotspots["HotSpot3"].Number = 3;
									break;
								case "HotSpot 4 Audio":
									var hotSpotAudioName3 = questionItem["Text"] as string;
									currentPage = SetCurrentPage(currentPage, datasetData);
									SetHotSpot(currentPage, "HotSpot4");
									currentPage.Hotspots["HotSpot4"].AudioName = GetMediaName(hotSpotAudioName3);
									currentPage.Hotspots["HotSpot4"].Number = 4;
									break;
								case "HotSpot 5 Audio":
									var hotSpotAudioName4 = questionItem["Text"] as string;
									currentPage = SetCurrentPage(currentPage, datasetData);
									SetHotSpot(currentPage, "HotSpot5");
									currentPage.Hotspots["HotSpot5"].AudioName = GetMediaName(hotSpotAudioName4);
									currentPage.Hotspots["HotSpot5"].Number = 5;
									break;

								case "HotSpot 1 Location":
									var hotSpotTextLocation0 = (Point)(string)questionItem["Text"];
									currentPage = SetCurrentPage(currentPage, datasetData);
									SetHotSpot(currentPage, "HotSpot1");
									currentPage.Hotspots["HotSpot1"].Location = hotSpotTextLocation0;
									break;
								case "HotSpot 2 Location":
									var hotSpotTextLocation1 = (Point)(string)questionItem["Text"];
									currentPage = SetCurrentPage(currentPage, datasetData);
									SetHotSpot(currentPage, "HotSpot2");
									currentPage.Hotspots["HotSpot2"].Location = hotSpotTextLocation1;
									break;
								case "HotSpot 3 Location":
									var hotSpotTextLocation2 = (Point)(string)questionItem["Text"];
									currentPage = SetCurrentPage(currentPage, datasetData);
									SetHotSpot(currentPage, "HotSpot3");
									currentPage.Hotspots["HotSpot3"].Location = hotSpotTextLocation2;
									break;
								case "HotSpot 4 Location":
									var hotSpotTextLocation3 = (Point)(string)questionItem["Text"];
									currentPage = SetCurrentPage(currentPage, datasetData);
									SetHotSpot(currentPage, "HotSpot4");
									currentPage.Hotspots["HotSpot4"].Location = hotSpotTextLocation3;
									break;
								case "HotSpot 5 Location":
									var hotSpotTextLocation4 = (Point)(string)questionItem["Text"];
									currentPage = SetCurrentPage(currentPage, datasetData);
									SetHotSpot(currentPage, "HotSpot5");
									currentPage.Hotspots["HotSpot5"].Location = hotSpotTextLocation4;
									break;

								// The Text value is not read here; the presence of this item alone
								// sets the flag.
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

								case "HotSpot 1 Highlight Location":
									var hotSpotHighlightLocation0 = (Point)(string)questionItem["Text"];
									currentPage = SetCurrentPage(currentPage, datasetData);
									SetHotSpot(currentPage, "HotSpot1");
									currentPage.Hotspots["HotSpot1"].HighlightLocation = hotSpotHighlightLocation0;
									break;
								case "HotSpot 2 Highlight Location":
									var hotSpotHighlightLocation1 = (Point)(string)questionItem["Text"];
									currentPage = SetCurrentPage(currentPage, datasetData);
									SetHotSpot(currentPage, "HotSpot2");
									currentPage.Hotspots["HotSpot2"].HighlightLocation = hotSpotHighlightLocation1;
									break;
								case "HotSpot 3 Highlight Location":
									var hotSpotHighlightLocation2 = (Point)(string)questionItem["Text"];
									currentPage = SetCurrentPage(currentPage, datasetData);
									SetHotSpot(currentPage, "HotSpot3");
									currentPage.Hotspots["HotSpot3"].HighlightLocation = hotSpotHighlightLocation2;
									break;
								case "HotSpot 4 Highlight Location":
									var hotSpotHighlightLocation3 = (Point)(string)questionItem["Text"];
									currentPage = SetCurrentPage(currentPage, datasetData);
									SetHotSpot(currentPage, "HotSpot4");
									currentPage.Hotspots["HotSpot4"].HighlightLocation = hotSpotHighlightLocation3;
									break;
								case "HotSpot 5 Highlight Location":
									var hotSpotHighlightLocation4 = (Point)(string)questionItem["Text"];
									currentPage = SetCurrentPage(currentPage, datasetData);
									SetHotSpot(currentPage, "HotSpot5");
									currentPage.Hotspots["HotSpot5"].HighlightLocation = hotSpotHighlightLocation4;
									break;

								// Unrecognised descriptions are skipped without error.
								default:
									break;
							}
							break;
                        // A type value of, for example, 7 gives the message "QuestionItemType of 7
                        // is not supported."
                        default:
							throw new ArgumentOutOfRangeException(string.Format("QuestionItemType of {0} is not supported.", questionItemTypes));
					}
				}

				// Runs even when no page item was seen, so every QuestionInfo adds exactly one
				// page, even one that holds only title-page items.
				currentPage = SetCurrentPage(currentPage, datasetData);
				currentPage.PageNumber = questionNumber;
			}

			return datasetData;
		}

		/// <summary>
		/// Adds an empty hotspot under the given key only if none exists, so a second call keeps
		/// the values already set.
		/// </summary>
		private static void SetHotSpot(ListenToAStoryData.Page currentPage, string hotSpotName)
		{
			if (!currentPage.Hotspots.ContainsKey(hotSpotName))
			{
				currentPage.Hotspots[hotSpotName] = new ListenToAStoryData.PageHotspot();
			}
		}

		/// <summary>
		/// Returns the given page, or creates a new page, appends it to bookData.Pages and returns
		/// it. Callers must store the result, or each later call would append another page.
		/// </summary>
		private static ListenToAStoryData.Page SetCurrentPage(ListenToAStoryData.Page currentPage, ListenToAStoryData bookData)
		{
			if (currentPage == null)
			{
				currentPage = new ListenToAStoryData.Page();
				bookData.Pages.Add(currentPage);
			}
			return currentPage;
		}

		/// <summary>
		/// Removes every space character and keeps all other characters, including tabs and case.
		/// </summary>
		public static string GetMediaName(string mediaName)
		{
			var ret = mediaName;
			ret = ret.Replace(" ", "");
			return ret;
		}
	}
}
