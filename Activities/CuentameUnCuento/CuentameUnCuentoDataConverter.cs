/*
 * Builds one page's XML string from CuentameUnCuentoData: a <page> element holding <boxes> for the
 * text and an optional <rollovers> for the hotspots. These are the element names that InitPageView
 * reads. Each small helper wraps one value in an element with string.Format, inserting text
 * verbatim. CreateTextBoxes fills missing box locations and widths directly on the data's page
 * object, so those defaults persist for later calls.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.CuentameUnCuento;

namespace Imagine.Activities.CuentameUnCuento
{
    public class CuentameUnCuentoDataConverter
    {
        public CuentameUnCuentoDataConverter()
        {
        }

        /// <summary>
        /// Returns an empty string for null data. pageNum is 1-based; for example, pageNum 3 reads
        /// Pages[2]. The null logo adds nothing to the concatenation.
        /// </summary>
        public string GetXMLBookData(QuaviTix.DynamicDataPOCOs.CuentameUnCuentoData data, int pageNum)
        {
            if (data == null)
            {
                return string.Empty;
            }

            string logo = null;
            string boxes = this.CreateTextBoxes(data, pageNum);
            string rollovers = this.CreateRolloverStrings(pageNum, data);
            string pageData = logo + boxes + rollovers;

            string page = this.CreatePageString(pageNum, pageData);

            return page;
        }

        private string CreateTextBoxes(QuaviTix.DynamicDataPOCOs.CuentameUnCuentoData data, int pageNum)
        {

            //textbox settings for the page
            var page = data.Pages[pageNum - 1];
            // A page with boxes but no locations gets (0, 0) for each box.
            if (page.TextBoxLocations == null
                && page.TextBoxes != null)
            {
                page.TextBoxLocations = new List<QuaviTix.Point>();
                for (int i = 0; i < page.TextBoxes.Count; i++)
                {
                    page.TextBoxLocations.Add(new QuaviTix.Point(0, 0));
                }
            }
            // Data without stored widths gets a width of 200 per text box, and at least one
            // width, so the indexed lookup below has a matching entry.
            if (page.TextWidths == null)
            {
                page.TextWidths = new List<double>();
                page.TextWidths.Add(200);
                // Example: three boxes and no widths produce [200, 200, 200]; a page without boxes
                // still gets [200].
                while (page.TextBoxes != null && page.TextWidths.Count < page.TextBoxes.Count)
                {
                    page.TextWidths.Add(200);
                }
                //These two mean it's old style, so hardcode textbox amount and properties.
                //Since we don't have the box dimensions in the database
            }
            List<string> textBoxes = page.TextBoxes;
            string boxString = "";
            if (textBoxes != null)
            {
                // Box numbers in the XML start at 1, while the lists are indexed from 0. Each box
                // holds exactly one line, e.g. <box number="1"><location>0,
                // 0</location><width>200</width>…<lines><line
                // number="1"><text>Hola</text></line></lines></box>.
                for (int i = 1; i <= textBoxes.Count; i++)
                {
                    int arrayIndex = i - 1;
                    string textContent = this.CreateBoxString(
                        i,
                        CreateLocationString(page.TextBoxLocations[arrayIndex])
                        + this.CreateWidthString(page.TextWidths[arrayIndex]) + this.CreateTextColorString(page.TextColor)
                        + this.CreateTextHighlightColorString(page.TextHighlightColor) + this.CreateFontSizeString(page.TextSize)
                        + CreateLinesString(1, this.CreateTextString(page.TextBoxes[arrayIndex])));
                    boxString += textContent;
                }
            }
            // With no text boxes the result is an empty "<boxes></boxes>".
            string boxes = CreateBoxesString(boxString);
            return boxes;
        }

        private string CreateGraphicNameString(string text)
        {
            return string.Format("<graphicname>{0}</graphicname>", text);
        }

        private string CreateGraphicHighlightNameString(string text)
        {
            // A null return makes string.Format in CreateRolloverString emit nothing, so the
            // element is simply omitted.
            if (text == null)
            {
                return null;
            }
            return string.Format("<graphicHighlightName>{0}</graphicHighlightName>", text);
        }

        private string CreateGraphicHighlightLocationString(QuaviTix.Point? location)
        {
            // As with the highlight name, a missing location drops the element from the rollover.
            if (!location.HasValue)
            {
                return null;
            }
            var locationString = string.Format("{0}, {1}", location.Value.X, location.Value.Y);
            return string.Format("<graphicHighlightLocation>{0}</graphicHighlightLocation>", locationString);
        }

        private string CreateAudioNameString(string text)
        {
            return string.Format("<audioname>{0}</audioname>", text);
        }

        private string CreateRolloverString(int rolloverNumber, QuaviTix.Point location, string graphicName, string graphicHighlightName, QuaviTix.Point? highlightLocation, string audioName)
        {
            return string.Format("<rollover number=\"{0}\">{1}{2}{3}{4}{5}</rollover>", rolloverNumber, this.CreateLocationString(location), CreateGraphicNameString(graphicName), CreateGraphicHighlightNameString(graphicHighlightName), CreateGraphicHighlightLocationString(highlightLocation), CreateAudioNameString(audioName));
        }

        private string CreateRolloverStrings(int page, QuaviTix.DynamicDataPOCOs.CuentameUnCuentoData ltasData)
        {
            // A page without hotspots yields null, so no <rollovers> element is written, which
            // InitPageView treats as an empty list.
            if (ltasData.Pages[page - 1].Hotspots.Values.Count == 0)
                return null;
            string rolloutStrings = string.Empty;
            foreach (var item in ltasData.Pages[page - 1].Hotspots.Values)
            {
                // Names are derived from page and hotspot numbers; page 2, hotspot 3 gives
                // "Page2HotSpot3" and, if a highlight graphic exists, "Page2HotSpot3Highlight".
                string graphicHighlightName = item.HasHighlightGraphic ? string.Format("Page{0}HotSpot{1}Highlight", page, item.Number) : null;
                rolloutStrings += this.CreateRolloverString(
                    item.Number,
                    item.Location,
                    string.Format("Page{0}HotSpot{1}", page, item.Number),
                    graphicHighlightName,
                    item.HighlightLocation,
                    string.Format(item.AudioName, page, item.Number));
            }
            return string.Format("<rollovers>{0}</rollovers>", rolloutStrings);
        }

        private string CreatePageString(int page, string text)
        {
            return string.Format("<page number=\"{0}\">{1}</page>", page, text);
        }

        private string CreateLocationString(QuaviTix.Point location)
        {
            // Writes "X, Y" with a comma, the separator InitPageView splits on.
            var loc = string.Format("{0}, {1}", location.X, location.Y);
            return string.Format("<location>{0}</location>", loc);
        }

        private string CreateWidthString(Double width)
        {
            return string.Format("<width>{0}</width>", width.ToString());
        }

        private string CreateTextColorString(QuaviTix.Color color)
        {
            // Color is written as "R, G, B" from the three channel values.
            var textColor = string.Format("{0}, {1}, {2}", color.R.ToString(), color.G.ToString(), color.B.ToString());
            return string.Format("<textColor>{0}</textColor>", textColor);
        }

        private string CreateTextHighlightColorString(QuaviTix.Color color)
        {
            var textColor = string.Format("{0}, {1}, {2}", color.R.ToString(), color.G.ToString(), color.B.ToString());
            return string.Format("<highlightColor>{0}</highlightColor>", textColor);
        }

        private string CreateFontSizeString(double fontSize)
        {
            return string.Format("<fontSize>{0}</fontSize>", fontSize.ToString());
        }

        private string CreateHeaderString(string text)
        {
            return string.Format("<text><b>{0}</b></text><textAlignment>Center</textAlignment>", text);
        }

        private string CreateTextString(string text)
        {
            return string.Format("<text>{0}</text>", text);
        }

        private string CreateLinesString(int lineNumber, string text)
        {
            return string.Format("<lines><line number=\"{0}\">{1}</line></lines>", lineNumber, text);
        }

        private string CreateBoxString(int boxNum, string text)
        {
            return string.Format("<box number=\"{0}\">{1}</box>", boxNum, text);
        }

        /// <summary>
        /// Wraps the concatenated box elements, possibly none, in the &lt;boxes&gt; container.
        /// </summary>
        private static string CreateBoxesString(string text)
        {
            return string.Format("<boxes>{0}</boxes>", text);
        }
    }
}
