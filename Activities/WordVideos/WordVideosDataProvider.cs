/*
 * Turns dataset numbers into the word list, cue flags, intro flag and screen layout for word-video
 * activities. Word entries come from the injected dynamic data provider, which must already hold
 * JSON with a key for each dataset number, either loaded elsewhere or through the JSON
 * constructor. The cue flags, intro datasets and layout geometry are hard-coded tables keyed by
 * dataset number and vocabulary type. WordVideosLayoutData is only a property bag that
 * GetLayoutData fills in.
 */
using System;
using QuaviTix;
using Imagine.Interface.Framework;
using System.Collections.Generic;
using Imagine.Interface;
using System.Linq;
using System.Globalization;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Activities.WordVideos
{
    public class WordVideosDataProvider
    {
		private readonly IDynamicDataProvider _dynamicDataProvider = null;
        
		public WordVideosDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
			_dynamicDataProvider = dynamicDataProvider;
        }

		/// <summary>
		/// The chained this(...) call assigns the field before LoadJson runs. A null provider
		/// therefore fails here with a NullReferenceException rather than later.
		/// </summary>
		public WordVideosDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
			: this(dynamicDataProvider)
		{
			_dynamicDataProvider.LoadJson(json);
		}

		/// <summary>
		/// The dataset number is formatted with the invariant culture, so 7 always becomes the key
		/// "7". The dataset dictionary must contain "Words". A missing key throws
		/// KeyNotFoundException. Each word entry must hold string values for "Word", "WordType" and
		/// "Sentence", or the casts throw InvalidCastException. Entries keep the order that
		/// ToArrayOfDictionaries returns.
		/// </summary>
		public WordVideosData[] GetWordsForDataSet(int dataSetNum)
		{
            var dict = _dynamicDataProvider.Get<Dictionary<string, object>>(
                dataSetNum.ToString(CultureInfo.InvariantCulture));
            return _dynamicDataProvider.ToArrayOfDictionaries(dict["Words"])
                .Select(x => new WordVideosData
                {
                    Word = (string) x["Word"],
                    WordType = (string) x["WordType"],
                    Sentence = (string) x["Sentence"]
                })
				.ToArray();
		}

		public bool HasIntroAnimation(int dataset)
		{
			// A new array is built on every call, and membership is a plain linear search. Any
			// dataset not listed, including negative ones, returns false.
			var introDataSets = new[] { 3, 21, 37, 44, 53, 59, 66 };
			return introDataSets.Contains(dataset);
		}

		/// <summary>
		/// Each call returns a newly built list, so callers can change it without affecting later
		/// calls.
		/// </summary>
		public List<bool> GetCueList(int dataset)
		{
			// Datasets up to 25 get five flags, and datasets from 28 up get three. Any dataset
			// without a case, such as 1, 7 or 60, returns null, so callers must check for null
			// before indexing.
			switch (dataset)
			{
				case 2:  return new List<bool> { false, false, true, false, false };
				case 3:  return new List<bool> { false, true, false, false, false };
				case 4:  return new List<bool> { false, true, true, true, false };
				case 5:  return new List<bool> { false, false, false, false, true };
				case 6:  return new List<bool> { true, true, false, false, false };
				case 8:  return new List<bool> { false, false, true, true, false };
				case 9:  return new List<bool> { true, false, true, false, false };
				case 15: return new List<bool> { false, false, false, true, false };
				case 16: return new List<bool> { false, true, false, false, true };
				case 17: return new List<bool> { true, true, true, false, true };
				case 18: return new List<bool> { true, false, false, false, false };

				case 22: return new List<bool> { false, false, true, false, false };
				case 23: return new List<bool> { false, true, false, false, false };
				case 24: return new List<bool> { false, true, false, false, false };
				case 25: return new List<bool> { false, true, false, false, false };
				
				case 28: return new List<bool> { false, false, true };
				case 31: return new List<bool> { true, false, false };
				case 32: return new List<bool> { true, false, false };
				case 34: return new List<bool> { false, false, true };
				case 35: return new List<bool> { true, false, false };

				case 41: return new List<bool> { false, true, false };
				case 43: return new List<bool> { true, false, false };
				case 45: return new List<bool> { false, false, true };
				case 46: return new List<bool> { false, true, false };

				case 52: return new List<bool> { true, true, true };
				case 53: return new List<bool> { false, true, false };
				case 54: return new List<bool> { false, true, false };
				case 55: return new List<bool> { false, false, false };
				case 56: return new List<bool> { false, true, false };

				default: return null;
			}
		}

		/// <summary>
		/// Only the Noun, Verb and Prep cases set NumHotspots and ClipFrameLocs. Any other
		/// VocabType keeps NumHotspots at 0 and ClipFrameLocs at null, but still gets the shared
		/// values set after the switch.
		/// </summary>
		public WordVideosLayoutData GetLayoutData(int dataset, VocabType vocabType)
		{
			var data = new WordVideosLayoutData
			{
				VocabTypeNum = vocabType,
			};
			switch (vocabType)
			{
				case VocabType.Noun:
					data.NumHotspots = 5;
					// Five frame positions, matching NumHotspots above. In every case, the
					// ClipFrameLocs count equals NumHotspots.
					data.ClipFrameLocs = new List<Point>
					{
						new Point(55, 76),
						new Point(533, 75),
						new Point(294, 189),
						new Point(55, 321),
						new Point(533, 321)
					};
					data.ClipSmallWidth = 203;
					data.ClipSmallHeight = 152;
					data.ClipFrameWidth = 222;
					data.ClipFrameHeight = 173;
					data.ClipFrameHiWidth = 220;
					data.ClipFrameHiHeight = 171;
					// This point has a fractional X, unlike the whole-number points used for
					// positions.
					data.ClipFrameHighlightOffset = new Point(8.2, 10);
					data.ClipOffset = new Point(8, 8);
					break;

				case VocabType.Verb:
					data.NumHotspots = 3;
					data.ClipFrameLocs = new List<Point>
					{
						new Point(268, 59),
						new Point(108, 288),
						new Point(426, 288)
					};
					data.ClipSmallWidth = 252;
					data.ClipSmallHeight = 189;
					data.ClipFrameWidth = 276;
					data.ClipFrameHeight = 215;
					data.ClipFrameHiWidth = 275;
					data.ClipFrameHiHeight = 213;
					data.ClipFrameHighlightOffset = new Point(11.5, 12.5);
					data.ClipOffset = new Point(10, 10);
					break;

				case VocabType.Prep:
					// Only dataset 60 uses the four-slot Prep layout, with the same frame sizes
					// and offsets as the Verb layout. Every other Prep dataset gets two larger
					// slots, for example 317 by 237 small clips instead of 252 by 189.
					if (dataset == 60)
					{
						data.NumHotspots = 4;
						data.ClipFrameLocs = new List<Point>
						{
							new Point(108, 59),
							new Point(426, 59),
							new Point(108, 288),
							new Point(426, 288)
						};
						data.ClipSmallWidth = 252;
						data.ClipSmallHeight = 189;
						data.ClipFrameWidth = 276;
						data.ClipFrameHeight = 215;
						data.ClipFrameHiWidth = 275;
						data.ClipFrameHiHeight = 213;
						data.ClipFrameHighlightOffset = new Point(11.5, 12.5);
						data.ClipOffset = new Point(10, 10);
					}
					else
					{
						data.NumHotspots = 2;
						data.ClipFrameLocs = new List<Point>
						{
							new Point(40, 149),
							new Point(419, 149)
						};
						data.ClipSmallWidth = 317;
						data.ClipSmallHeight = 237;
						data.ClipFrameWidth = 346;
						data.ClipFrameHeight = 270;
						data.ClipFrameHiWidth = 345;
						data.ClipFrameHiHeight = 268;
						data.ClipFrameHighlightOffset = new Point(14.5, 15);
						data.ClipOffset = new Point(12, 12);
					}
					break;

			}

			// Everything from here on is set after the switch, so it is identical for every
			// vocabulary type and dataset. Each call builds new Color and Point instances.
			data.TextColor = new Color(255, 255, 255);
			data.TextHighlightColor = new Color(183, 32, 31);
			data.ClipWidth = 561;
			data.ClipHeight = 374;
			data.ClipLoc = new Point(120, 88);
			data.WordFontSize = 32;
			data.SentenceFontSize = 27;
			// TextMinY 522 and TextMaxY 600 give a 78-unit vertical span for the text.
			data.TextMinY = 522;
			data.TextMaxY = 600;

			return data;
		}
	}

    /// <summary>
    /// Has no logic. GetLayoutData assigns every property for Noun, Verb and Prep, and callers read
    /// them back.
    /// </summary>
    public class WordVideosLayoutData
    {
        public VocabType VocabTypeNum { get; set; }
		public int NumHotspots { get; set; }
        public List<Point> ClipFrameLocs { get; set; }
		public int ClipSmallWidth { get; set; }
		public int ClipSmallHeight { get; set; }
		public int ClipFrameWidth { get; set; }
		public int ClipFrameHeight { get; set; }
		public int ClipFrameHiWidth { get; set; }
		public int ClipFrameHiHeight { get; set; }
		public Point ClipFrameHighlightOffset { get; set; }
		public Point ClipOffset { get; set; }
		public Color TextColor { get; set; }
		public Color TextHighlightColor { get; set; }
		public int ClipWidth { get; set; }
		public int ClipHeight { get; set; }
		public Point ClipLoc { get; set; }
		public int WordFontSize { get; set; }
		public int SentenceFontSize { get; set; }
		public int TextMinY { get; set; }
		public int TextMaxY { get; set; }

    }
}
