/*
 * Reads one box of a book page out of its XML with regular expressions, keeps its number, its
 * lines in document order and optional layout values, and turns it into a readable text element.
 * CreateFromXML fills the fields, ToXML writes back only the number attribute and the lines, and
 * GenerateElement uses the layout values it finds set. Equals compares only the number and the
 * lines, so two boxes with different layouts can still be equal.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Imagine.Activities.Book;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using QuaviTix;

namespace Imagine.Activities.Book.Models
{
    /// <summary>
    /// One text box of a book page, read from and written to the book XML as
    /// &lt;box number="n"&gt;&lt;lines&gt;…&lt;/lines&gt;&lt;/box&gt; with its layout beside the lines
    /// (&lt;location&gt;x, y&lt;/location&gt;, textAlignment, fontSize, fontFamily, textColor and
    /// highlightColor as r, g, b, width). It turns into a readable text element laid out so,
    /// whose audio is one clip per line.
    /// </summary>
    public class BoxModel : ISerializable
    {
        public const string BOX = "box";
        public const string BOX_COLLECTION = "boxes";
        public const string NUMBER_TAG = XmlFormat.NUMBER_ATTRIBUTE;

        /// <summary>
        /// A box whose XML has no number attribute keeps this number.
        /// </summary>
        private const int DEFAULT_BOX_NUMBER = 1;

        private readonly IAudioFactory _audioFactory;

        private const string LOCATION_TAG = "location";
        private const string TEXT_ALIGNMENT_TAG = "textAlignment";
        private const string FONT_SIZE_TAG = "fontSize";
        private const string FONT_FAMILY_TAG = "fontFamily";
        private const string TEXT_COLOR_TAG = "textColor";
        private const string HIGHLIGHT_COLOR_TAG = "highlightColor";
        private const string WIDTH_TAG = "width";

        public int Number = DEFAULT_BOX_NUMBER;
        public List<LineModel> Lines = new List<LineModel>();

        public Point Location;
        public TextAlignment TextAlignment;
        public double? FontSize;
        public FontFamily? FontFamily;
        public Color? TextColor;
        public Color? HighlightColor;
        public double? Width;

        public BoxModel(IAudioFactory audioFactory)
        {
            _audioFactory = audioFactory;
        }

        /// <summary>
        /// Adds up each line's word count; a box with no lines counts 0.
        /// </summary>
        public int WordCount
        {
            get { return Lines.Sum(line => line.WordCount); }
        }

        public string Name
        {
            get { return BOX; }
        }

        public void CreateFromXML(string xml, Dictionary<string, object> glossaryWords = null)
        {
            // Number stays at its default of 1 when the number attribute is absent.
            var numberMatch = Regex.Match(xml, string.Format(XmlFormat.OPEN_TAG_WITH_ATTR_MATCH, Name, NUMBER_TAG));
            if (numberMatch.Success)
            {
                // Group 1 holds the attribute's value; a value that is not a whole number makes
                // int.Parse throw.
                Number = int.Parse(numberMatch.Groups[1].Value);
            }

            // A layout tag that is absent leaves its field as it was, so parsing into a reused
            // model keeps the earlier value there.
            var location = Tag(xml, LOCATION_TAG);
            if (location != null)
            {
                var xy = location.Split(XmlFormat.TUPLE_DELIMITER);
                // Only the first two parts are read: "120, 40" gives the point (120, 40).
                Location = new Point(double.Parse(xy[0]), double.Parse(xy[1]));
            }
            var alignment = Tag(xml, TEXT_ALIGNMENT_TAG);
            if (alignment != null)
                TextAlignment = (TextAlignment)System.Enum.Parse(typeof(TextAlignment), alignment);
            var fontSize = Tag(xml, FONT_SIZE_TAG);
            if (fontSize != null)
                FontSize = double.Parse(fontSize);
            // Font names are written as shown to people ("Century Gothic Bold *"); the family is
            // the name without its spaces and marks.
            QuaviTix.FontFamily family;
            var fontFamily = Tag(xml, FONT_FAMILY_TAG);
            // When the cleaned name is no member of the enum, TryParse fails and FontFamily is
            // left as it was.
            if (fontFamily != null && System.Enum.TryParse(Regex.Replace(fontFamily, @"[^A-Za-z0-9_]", ""), out family))
                FontFamily = family;
            TextColor = ColorTag(xml, TEXT_COLOR_TAG);
            HighlightColor = ColorTag(xml, HIGHLIGHT_COLOR_TAG);
            var width = Tag(xml, WIDTH_TAG);
            if (width != null)
                Width = double.Parse(width);

            // The lines are replaced rather than appended to, so parsing again never duplicates
            // them.
            Lines = new List<LineModel>();
            var match = Regex.Match(xml, string.Format(XmlFormat.REGEX_TAGS_MATCH, LineModel.LINE_COLLECTION), RegexOptions.Singleline);
            if (match.Success)
            {
                // Each match is the whole line element with its tags, which LineModel parses
                // itself; lines keep the order they appear in, not the order of their numbers.
                var lineMatches = Regex.Matches(match.Groups[1].Value, string.Format(XmlFormat.TAGS_WITH_ATTR_MATCH, LineModel.LINE, NUMBER_TAG), RegexOptions.Singleline);
                foreach (Match lineMatch in lineMatches)
                {
                    var line = new LineModel();
                    line.CreateFromXML(lineMatch.Value, glossaryWords);
                    Lines.Add(line);
                }
            }
        }

        public string ToXML(bool forCode = false)
        {
            // With forCode the quotes around the number are written as \" so the output can sit
            // inside a C# string literal; the line models get the same flag.
            var xml = string.Format(forCode ? "<{0} {1}=\\\"{2}\\\">" : "<{0} {1}=\"{2}\">", Name, NUMBER_TAG, Number);
            xml += string.Format(XmlFormat.OPEN_TAG_FORMAT, LineModel.LINE_COLLECTION);
            foreach (var line in Lines)
            {
                xml += line.ToXML(forCode);
            }
            xml += string.Format(XmlFormat.CLOSE_TAG_FORMAT, LineModel.LINE_COLLECTION);
            xml += string.Format(XmlFormat.CLOSE_TAG_FORMAT, Name);
            return xml;
        }

        /// <summary>
        /// Makes the box's readable text element: the lines one under another, read by one audio
        /// per line named after the element id and the line number (for example
        /// "page3_box2_line1").
        /// </summary>
        public ReadableTextPageElement GenerateElement(Imagine.Activities.Activity activity, IMediaSet mediaSet, int bookNumber, int pageNumber, string id, AudioType audioType)
        {
            var lineTexts = Lines.Select(line => line.Text).ToList();
            // Joining with "\n" puts each line model on its own text line, and the same list goes
            // to the element as the line texts.
            var text = activity.Factory.TextFactory.Create(string.Join("\n", lineTexts));
            text.Location = Location;
            text.TextAlignment = TextAlignment;
            // Layout values that are null leave the text element's own defaults in place.
            if (FontSize.HasValue)
                text.FontSize = FontSize.Value;
            if (FontFamily.HasValue)
                text.FontFamily = FontFamily.Value;
            if (TextColor.HasValue)
                text.SetColor(TextColor.Value);
            if (HighlightColor.HasValue)
                text.SetHighlightColor(HighlightColor.Value);
            if (Width.HasValue)
                text.Width = Width.Value;
            // One audio per line, in the order of Lines, so the sequence's order matches the line
            // order in the text.
            var audios = Lines.Select(line => _audioFactory.Create(mediaSet, id + "_" + LineModel.LINE + line.Number, audioType, AudioRequirement.Optional)).ToArray();
            return new ReadableTextPageElement(activity, new AudioSequence(audios), text, lineTexts, Number);
        }

        /// <summary>
        /// The text of the box's own tag, outside its lines; null when the box has no such tag.
        /// </summary>
        private static string Tag(string xml, string tag)
        {
            // The lines collection is cut out first, so a tag of the same name inside a line
            // cannot be taken for the box's own.
            var boxLayout = Regex.Replace(xml, string.Format(XmlFormat.REGEX_TAGS_MATCH, LineModel.LINE_COLLECTION), "", RegexOptions.Singleline);
            var match = Regex.Match(boxLayout, string.Format(XmlFormat.REGEX_TAGS_MATCH, tag), RegexOptions.Singleline);
            // The value is trimmed, so " Left " parses as "Left".
            return match.Success ? match.Groups[1].Value.Trim() : null;
        }

        private static Color? ColorTag(string xml, string tag)
        {
            var rgb = Tag(xml, tag);
            if (rgb == null)
                return null;
            var parts = rgb.Split(XmlFormat.TUPLE_DELIMITER);
            // Only the first three parts are read and each must be 0 to 255: "255, 128, 0, 2"
            // gives the color (255, 128, 0), and "300, 0, 0" makes byte.Parse throw.
            return new Color(byte.Parse(parts[0].Trim()), byte.Parse(parts[1].Trim()), byte.Parse(parts[2].Trim()));
        }

        public override bool Equals(object obj)
        {
            var model = obj as BoxModel;
            // Boxes with a different count of lines are unequal without comparing any line.
            if (model == null || Number != model.Number || Lines.Count != model.Lines.Count)
                return false;
            for (var i = 0; i < Lines.Count; i++)
            {
                // Lines are compared pairwise by position, so the same lines in another order make
                // the boxes unequal.
                if (!Lines[i].Equals(model.Lines[i]))
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
