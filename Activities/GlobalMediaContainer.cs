/*
 * Holds the product-wide media set. DownloadGlobalMediaAndPrepareStubs asks the configurator for
 * the set and points the stub at it. It then starts an immediate load of each record with
 * non-negative priority, publishes the set in MediaSet and completes the returned task. Dispose
 * releases the set if one was published.
 */
using System;
using System.Linq;
using Imagine.Activities.Media;
using QuaviTix.Tasks;
using Imagine.Framework;
using Imagine.Interface.Enum;
using Imagine.Interface.Media;
using Imagine.Interface;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Imagine.Activities
{
    public class GlobalMediaContainer : IDisposable
    {
        private readonly MediaSetFactory _mediaSetFactory;
        protected readonly MediaElementLoaderFactory _mediaElementLoaderFactory;
        private readonly ProductConfigurator _configurator;
        private readonly Stub _stub;

        public GlobalMediaContainer(MediaSetFactory mediaSetFactory, MediaElementLoaderFactory mediaElementLoaderFactory,
            ProductConfigurator configurator, Stub stub)
        {
            _mediaSetFactory = mediaSetFactory;
            _mediaElementLoaderFactory = mediaElementLoaderFactory;
            _configurator = configurator;
            _stub = stub;
        }

        /// <summary>
        /// Stays null until a download finishes without an exception.
        /// </summary>
        public IMediaSet MediaSet { get; protected set; }

        public virtual Task<IMediaSet> DownloadGlobalMediaAndPrepareStubs()
        {
            var tcs = new TaskCompletionSource<IMediaSet>();

            // ExecuteSynchronously runs the continuation on the thread that completes the
            // configurator's task.
            _configurator.GetGlobalMediaSetForProduct(_mediaSetFactory).ContinueWith(task =>
            {
                try
                {
                    // task.Result rethrows a fetch failure; the catch below forwards it to the
                    // returned task instead of letting it escape.
                    var mediaSet = task.Result;

                    _stub.SetStubMediaReferences(mediaSet, _mediaElementLoaderFactory);

                    // This only filters; no ordering is applied. A record with priority -1 is
                    // skipped, while one with priority 0 is loaded now.
                    var sortedRecords = mediaSet.GetMediaRecords().Where(mr => mr.Priority >= 0);

                    foreach (var record in sortedRecords)
                    {
                        var loader = _mediaElementLoaderFactory.Create(record, MediaElementCreationFlags.LoadImmediately);
                        loader.Load();
                    }

                    // Published only after the stub is wired and all loads are started, so readers
                    // of MediaSet never see a set that was only half prepared.
                    MediaSet = mediaSet;
                }
                catch (Exception e)
                {
                    tcs.SetException(e);
                    return;
                }
                // Runs only when the try block finished, because the catch returns after faulting
                // the task.
                tcs.SetResult(MediaSet);
            }, TaskContinuationOptions.ExecuteSynchronously);

            return tcs.Task;
        }

        public void Dispose()
        {
            // Guards against Dispose before any successful download.
            if (MediaSet != null)
                MediaSet.Dispose();
        }
    }
}
