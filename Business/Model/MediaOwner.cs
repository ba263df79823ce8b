/*
 * Base for test content with media items, exposing audio, graphic and video names as filtered
 * views of one list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Imagine.Data.Static;

namespace Imagine.Business.Model
{
    [DataContract]
    public abstract class MediaOwner
    {
        /// <summary>
        /// Shared by every instance as the result for a null MediaItems, so it must stay empty.
        /// </summary>
        [XmlIgnore]
        static readonly List<string> _emptyStringList = new List<string>(0);

        [DataMember]
        public List<TestMedia> MediaItems { get; set; }

        [XmlIgnore]
        public IEnumerable<string> AudioNames
        {
            get { return GetMediaItemsOfType(TestMediaType.AudioName); }
        }

        [XmlIgnore]
        public IEnumerable<string> GraphicNames
        {
            get { return GetMediaItemsOfType(TestMediaType.GraphicName); }
        }

        [XmlIgnore]
        public IEnumerable<string> VideoNames
        {
            get { return GetMediaItemsOfType(TestMediaType.VideoName); }
        }

        /// <summary>
        /// The null check runs when the property is read, but the filter is lazy and rereads
        /// MediaItems on each enumeration. Items (a, AudioName) and (b, GraphicName) give
        /// AudioNames = a.
        /// </summary>
        private IEnumerable<string> GetMediaItemsOfType(TestMediaType type)
        {
            if (MediaItems == null)
            {
                return _emptyStringList;
            }
            return MediaItems.Where(x => x.MediaType == type).Select(x => x.MediaName);
        }
    }
}
