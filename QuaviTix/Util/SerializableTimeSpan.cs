using System;
using System.Runtime.Serialization;

namespace QuaviTix.Util
{
    /// <summary>
    /// A TimeSpan that the XML and data-contract serialisers can carry: it travels as its tick
    /// count and converts to and from TimeSpan implicitly.
    /// </summary>
    [DataContract]
    public class SerializableTimeSpan
    {
        [DataMember]
        public long Ticks { get; set; }

        public SerializableTimeSpan()
        {
        }

        public SerializableTimeSpan(TimeSpan timeSpan)
        {
            Ticks = timeSpan.Ticks;
        }

        public TimeSpan TimeSpan
        {
            get { return new TimeSpan(Ticks); }
        }

        public static implicit operator TimeSpan(SerializableTimeSpan timeSpan)
        {
            return timeSpan == null ? TimeSpan.Zero : timeSpan.TimeSpan;
        }

        public static implicit operator SerializableTimeSpan(TimeSpan timeSpan)
        {
            return new SerializableTimeSpan(timeSpan);
        }

        public override string ToString()
        {
            return TimeSpan.ToString();
        }
    }
}
