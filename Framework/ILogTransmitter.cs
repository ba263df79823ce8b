/*
 * Contract for sending a batch of log entries as one asynchronous task, with ReadyToSend showing
 * whether sending can happen. The logging module binds CloudLogTransmitter or EngineLogTransmitter
 * to it, depending on cloud use.
 */
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.Tasks;
using Imagine.Framework.ServerCommunication;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Network;
using Imagine.Interface.Primitives;
using Imagine.Interface.WireEntities;
using HttpStatusCode = Imagine.Interface.Network.HttpStatusCode;
using Debug=UnityEngine.Debug;
using Task = QuaviTix.Tasks.Task;
using PostSendLogsResponse = Imagine.Services.RequestsAndResponses.PostSendLogsResponse;

namespace Imagine.Framework
{
    /// <summary>
    /// Describes an object that can handle log entries holistically.
    /// </summary>
    public interface ILogTransmitter
    {
        Task TransmitLogEntries(IEnumerable<LogEntry> logEntries);
        bool ReadyToSend { get; }
    }
}
