/*
 * Makes a string-to-string dictionary round-trip through XmlSerializer by writing and reading its
 * entries by hand. WriteXml emits one item element per pair inside the element the serializer
 * supplies, and ReadXml walks the same shape back in.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace QuaviTix.Util
{
    /// <summary>
    /// A string to string dictionary that XmlSerializer can carry, written as
    /// &lt;item key="..."&gt;value&lt;/item&gt; elements.
    /// </summary>
    public class SerializableDictionary : Dictionary<string, string>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            // XmlSerializer expects null here from an IXmlSerializable type.
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Checked before ReadStartElement, because an empty wrapper such as <dict/> has no end
            // tag to read later.
            var isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty)
            {
                return;
            }
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // Whitespace, comments and other non-element nodes between items are skipped.
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }
                var key = reader.GetAttribute("key");
                // ReadElementContentAsString also moves past the item's end tag. A repeated key
                // overwrites the earlier value. An item without a key attribute gives a null key,
                // which the Dictionary indexer rejects with ArgumentNullException.
                this[key] = reader.ReadElementContentAsString();
            }
            // Consumes the wrapper's end tag, so the serializer continues after this dictionary.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            // No wrapper element is written, because XmlSerializer writes it around this output.
            foreach (var pair in this)
            {
                writer.WriteStartElement("item");
                writer.WriteAttributeString("key", pair.Key);
                writer.WriteString(pair.Value);
                writer.WriteEndElement();
            }
        }
    }
}
