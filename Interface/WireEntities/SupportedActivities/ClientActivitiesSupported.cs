using System.Collections.Generic;

namespace Imagine.Interface.WireEntities.SupportedActivities
{
    /// <summary>
    /// The activities (and datasets) this client can run. <see cref="ClientActivitySupport"/> is a
    /// hash of the list that the client sends with activity requests, so the server can tell which
    /// content the client has.
    /// </summary>
    public class ClientActivitiesSupported
    {
        public List<SupportedActivity> SupportedActivities { get; set; }

        /// <summary>
        /// A hash of the activities and their dataset numbers, in list order. It is computed the
        /// same way on every run (32-bit FNV-1a over the names and numbers).
        /// </summary>
        public int ClientActivitySupport
        {
            get
            {
                unchecked
                {
                    uint hash = 2166136261;
                    if (SupportedActivities == null)
                        return (int)hash;

                    foreach (var activity in SupportedActivities)
                    {
                        foreach (var c in activity.Activity ?? string.Empty)
                        {
                            hash = (hash ^ c) * 16777619;
                        }
                        hash = (hash ^ '|') * 16777619;
                        if (activity.SupportedDataSetNums == null)
                            continue;
                        foreach (var dataSetNum in activity.SupportedDataSetNums)
                        {
                            hash = (hash ^ (ushort)dataSetNum) * 16777619;
                        }
                    }
                    return (int)hash;
                }
            }
        }
    }
}
