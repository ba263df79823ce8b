/*
 * Passes each network event on to every consumer in a list, so a single INetworkEvents reference
 * can feed several listeners. Each method loops over Consumers and forwards the same arguments
 * unchanged.
 */
using System.Collections.Generic;
using Imagine.Interface.Framework;

namespace Assets.Source.Framework
{
    /// <summary>
    /// INetworkEvents implementation which aggregates multiple event handlers
    ///
    /// </summary>
    class NetworkEventsAggregate : INetworkEvents
    {
        /// <summary>
        /// Public and mutable, so consumers can be added or removed after construction; events
        /// reach them in list order.
        /// </summary>
        public readonly List<INetworkEvents> Consumers = new List<INetworkEvents>();

        /// <summary>
        /// Create initial NetworkEventsAggregate with variable number of handlers.
        ///
        /// </summary>
        public NetworkEventsAggregate(params INetworkEvents[] eventHandlers) {
            // A call with no arguments starts with an empty list. The array's elements are copied
            // in, so later changes to the array do not affect Consumers.
            Consumers.AddRange(eventHandlers);
        }


        public void StartedFetching(string url, RequestInfo info)
        {
            // An exception thrown by one consumer ends the loop, so the consumers after it do not
            // receive that event.
            foreach (INetworkEvents consumer in Consumers) {
                consumer.StartedFetching(url, info);
            }
        }

        public void Success(string url)
        {
            foreach (INetworkEvents consumer in Consumers) {
                consumer.Success(url);
            }
        }

        public void Failure(string url)
        {
            foreach (INetworkEvents consumer in Consumers) {
                consumer.Failure(url);
            }
        }

        public void Retrying(string url)
        {
            foreach (INetworkEvents consumer in Consumers) {
                consumer.Retrying(url);
            }
        }
    }
}
