/*
 * Models one book page: its number, page-number color, text boxes and optional page instruction,
 * read from and written to XML. CreateFromXML parses the page attributes first, then each box
 * through BoxModel with the shared glossary dictionary, then any run of pageInstruction blocks.
 * The Activity given to the constructor supplies the factories, the default media set and the
 * state manager. These are used when building box elements and the page background.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Book.Models
{
    public class PageModel : ISerializable {
        private readonly Activity _activity;
        private const string PAGE_NUMBER_COLOR_TAG = "pageNumberColor";
        private const string PAGE = "page";
        
        /// <summary>
        /// Alpha used for every parsed color; R, G and B are indexes into the comma-split color
        /// text.
        /// </summary>
        private const byte A = 255;
        private const int R = 0;
        private const int G = 1;
        private const int B = 2;

        private const int DEFAULT_PAGE_NUMBER = 0;

        public int Number;
        public List<BoxModel> Boxes;
        public PageInstructionModel PageInstruction;
        public int WordCount
        {
            get
            {
                var count = 0;
                // Sums BoxModel.WordCount over all boxes, so Boxes must be set.
                foreach (var box in Boxes)
                {
                    count += box.WordCount;
                }

                return count;
            }
        }
        public Color PageNumberColor = Colors.Black;
        private Color DEFAULT_PAGE_NUMBER_COLOR = Colors.Black;

        public PageModel(Activity activity)
        {
            _activity = activity;
        }

        public List<ReadableTextPageElement> GetPageElements(int bookNumber, IMediaSet mediaSet = null, AudioType audioType = AudioType.Word)
        {
            var boxes = new List<ReadableTextPageElement>();

            foreach (var box in Boxes)
            {
                // Ids combine the page number and the box number, so page 3 box 2 gives
                // "page3_box2".
                var id = PAGE + Number + "_box" + box.Number;
                // When no set is passed, the activity's media set is used for every box.
                if (mediaSet == null)
                {
                    mediaSet = _activity.MediaSet;
                }

                boxes.Add(box.GenerateElement(_activity, mediaSet, bookNumber, Number, id, audioType));
            }

            return boxes;
        }

        public IPageSprite GetPageBackground(IMediaSet mediaSet = null)
        {
            if (mediaSet == null) 
            {
                mediaSet = _activity.MediaSet;
            }
            // Page 0 loads the "cover" graphic, and any other page loads "page" plus its number,
            // such as "page5".
            var page = _activity.Factory.GraphicFactory.CreatePage(mediaSet, Number == 0 ? "cover" : "page"+Number);
            // The download is registered with the state manager before the sprite is returned.
            _activity.StateManager.WaitFor(page.Download());
            return page;
        }

        public string[] GetWordsOnPage()
        {
            var words = new List<string>();
            foreach(var box in Boxes) {
                foreach(var line in box.Lines)
                {
                    // Line break markers become spaces before splitting, so "Hi, Sam!<n />Run."
                    // yields "Hi", "Sam" and "Run". Apostrophes and other tags stay inside words.
                    var fixedText = line.Text.Replace("<n />"," ");
                    words.AddRange(fixedText.Split(new [] {'.', ' ', ';', '\n', '\r', '!', '¡', '?', '¿', ',', '"', ':'}, StringSplitOptions.RemoveEmptyEntries));
                }
            }

            return words.ToArray();
        }

        public void CreateFromXML(string xml, Dictionary<string, object> glossaryWords = null)
        {
            var numberMatch = Regex.Match(xml, string.Format("<{0} {1}=\"(\\d+)\">", Name, "number"));
            if (numberMatch.Success)
            {
                Number = int.Parse(numberMatch.Groups[1].Value);
            }

            var pageNumberColorMatch = Regex.Match(xml, string.Format("<{0}>(.+?)</{0}>", PAGE_NUMBER_COLOR_TAG));
            if (pageNumberColorMatch.Success)
            {
                // Expects "r,g,b", such as "255,128,0". Fewer than three parts, or a value outside
                // 0–255, throws.
                var colorArray = pageNumberColorMatch.Groups[1].Value.Split(',');

                PageNumberColor = new Color(byte.Parse(colorArray[R]), byte.Parse(colorArray[G]), byte.Parse(colorArray[B]), A);
            }
            // Singleline lets the boxes span lines. Boxes is replaced only when a boxes element
            // exists; otherwise it keeps its previous value.
            var match = Regex.Match(xml, string.Format("<{0}>(.+?)</{0}>", BoxModel.BOX_COLLECTION), RegexOptions.Singleline);
            if (match.Success) {
                var collectionXml = match.Groups [1].Value;

                Boxes = new List<BoxModel> ();
                // Each box needs a numbered box element, and the whole match, tags included, is
                // passed to BoxModel.
                var boxMatches = Regex.Matches (collectionXml, string.Format ("<{0} {1}=\"\\d+\">(.+?)<\\/{0}>", BoxModel.BOX, BoxModel.NUMBER_TAG),RegexOptions.Singleline);
                foreach (Match boxMatch in boxMatches) {
                    var box = new BoxModel (_activity.Factory.AudioFactory);
                    box.CreateFromXML (boxMatch.Value, glossaryWords);
                    Boxes.Add (box);
                }
            }

            {
                var pageInstructions = new PageInstructionModel ();
                // The + captures only consecutive blocks with nothing between them, and Groups[0]
                // is that whole run. Without Singleline, each block must be on one line.
                // PageInstruction stays unchanged if nothing matches.
                match = Regex.Match (xml, string.Format ("(?:<{0}>(.+?)</{0}>)+", PageInstructionModel.PAGE_INSTRUCTION));
                if (match.Success) {
                    pageInstructions.CreateFromXML (match.Groups [0].Value);
                    PageInstruction = pageInstructions;
                }
            }
        }
			
		public string ToXML (bool forCode = false)
		{
			// Writes the number, a non-default color and the boxes; forCode escapes the attribute
			// quotes and is passed on to each box.
			var xml = string.Format(forCode ? "<{0} {1}=\\\"{2}\\\">" : "<{0} {1}=\"{2}\">", Name, "number", Number);
            // Black is also the default on reading, so leaving it out still round-trips. For
            // example, red is written as <pageNumberColor>255,0,0</pageNumberColor>.
            if (PageNumberColor != DEFAULT_PAGE_NUMBER_COLOR)
            {
                xml += string.Format("<{0}>{1}</{0}>", PAGE_NUMBER_COLOR_TAG, PageNumberColor.R + "," + PageNumberColor.G + "," + PageNumberColor.B);
            }
			xml += string.Format ("<{0}>", BoxModel.BOX_COLLECTION);
			foreach (var box in Boxes) {
				xml += box.ToXML (forCode);
			}
			xml += string.Format ("</{0}>", BoxModel.BOX_COLLECTION);
			xml += string.Format ("</{0}>", Name);
			return xml;
		}

		public string Name {
			get {
				return PAGE;
			}
		}

		public override bool Equals (object obj)
		{
			var model = obj as PageModel;
			if (Number != model.Number) {
				return false;
			}
			if (PageInstruction == null) {
				if (model.PageInstruction != null) {
					return false;
				}
			} else
			if (!PageInstruction.Equals (model.PageInstruction)) {
				return false;
			}
			if (!PageNumberColor.Equals (model.PageNumberColor))
			{
				return false;
			}
			// Boxes are compared in order; both pages must have the same number of boxes.
			if (Boxes.Count != model.Boxes.Count) {
				return false;
			}
			for (var i = 0; i < Boxes.Count; i++) {
				if (!Boxes [i].Equals(model.Boxes [i])) {
					return false;
				}
			}
			return true;
		}


		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}
	}
}
