using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Imagine.Activities.Book;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;

namespace Imagine.Activities.Book.Models
{
    /// <summary>
    /// One text box of a book page, read from and written to the book XML as
    /// &lt;box number="n"&gt;&lt;lines&gt;…&lt;/lines&gt;&lt;/box&gt;. It turns into a readable text element
    /// whose audio is one clip per line.
    /// </summary>
    public class BoxModel : ISerializable
    {
        public const string BOX = "box";
        public const string BOX_COLLECTION = "boxes";
        public const string NUMBER_TAG = XmlFormat.NUMBER_ATTRIBUTE;

        private const int DEFAULT_BOX_NUMBER = 1;

        private readonly IAudioFactory _audioFactory;

        public int Number = DEFAULT_BOX_NUMBER;
        public List<LineModel> Lines = new List<LineModel>();

        public BoxModel(IAudioFactory audioFactory)
        {
            _audioFactory = audioFactory;
        }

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
                Number = int.Parse(numberMatch.Groups[1].Value);
            }

            Lines = new List<LineModel>();
            var match = Regex.Match(xml, string.Format(XmlFormat.REGEX_TAGS_MATCH, LineModel.LINE_COLLECTION), RegexOptions.Singleline);
            if (match.Success)
            {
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
            var text = activity.Factory.TextFactory.Create(string.Join("\n", lineTexts));
            var audios = Lines.Select(line => _audioFactory.Create(mediaSet, id + "_" + LineModel.LINE + line.Number, audioType, AudioRequirement.Optional)).ToArray();
            return new ReadableTextPageElement(activity, new AudioSequence(audios), text, lineTexts, Number);
        }

        public override bool Equals(object obj)
        {
            var model = obj as BoxModel;
            if (model == null || Number != model.Number || Lines.Count != model.Lines.Count)
                return false;
            for (var i = 0; i < Lines.Count; i++)
            {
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
