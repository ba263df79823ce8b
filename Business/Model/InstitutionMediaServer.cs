/*
 * Media server URL for an institution with a byte priority: 1 by default from the URL constructor,
 * 0 from the parameterless one.
 */
using System;

namespace Imagine.Business.Model
{
    public class InstitutionMediaServer
    {
        public InstitutionMediaServer(string url, byte priority = 1)
        {
            Url = url;
            Priority = priority;
        }

        public InstitutionMediaServer()
        {
        }

        public long ID { get; set; }

        public long InstitutionID { get; set; }

        public string Url { get; set; }

        public Uri Uri
        {
            // Parses Url afresh on each read, so a null or relative Url throws here.
            get { return new Uri(Url); }
        }

        public byte Priority { get; set; }
    }
}
