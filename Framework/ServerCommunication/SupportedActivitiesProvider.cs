/*
 * Builds the list of activities this client can run from the activity name map and the IML file
 * list, and offers it as JSON and as a hash. Each activity in
 * ActivityNameMap.CompletedSequenceActivities is matched to its IML entry by class name and kept
 * only if that entry reports completed datasets. The hash is read from the built list's
 * ClientActivitySupport and cached after the first success, while the JSON is rebuilt on every
 * access. Exceptions inside the continuations become faults on the returned task.
 */
using System;
using System.Linq;
using Imagine.Interface.Framework;
using QuaviTix.Tasks;
using System.Collections.Generic;
using Imagine.Interface.Media;
using Imagine.Interface.WireEntities.SupportedActivities;

namespace Imagine.Framework.ServerCommunication
{
    public class SupportedActivitiesProvider : ISupportedActivitiesProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;
        private readonly IImlFileList _imlFileList;

        /// <summary>
        /// Zero means not yet computed, so a computed hash of 0 is never cached and is recomputed
        /// on each access.
        /// </summary>
        private int _supportedActivitiesHash;

        public SupportedActivitiesProvider(IDynamicDataProvider dynamicDataProvider, IImlFileList imlFileList)
        {
            _dynamicDataProvider = dynamicDataProvider;
            _imlFileList = imlFileList;
        }

        public Task<int> SupportedActivitiesHash
        {
            get
            {
                var tcs = new TaskCompletionSource<int>();

                // Calls made before the first computation finishes each start their own build.
                if (_supportedActivitiesHash == 0)
                {
                    ClientActivitiesSupported.ContinueWith(x => {
                        try
                        {
                        // x.Result throws if the list task faulted; the catch turns that into a
                        // fault on the returned task.
                        _supportedActivitiesHash = x.Result.ClientActivitySupport;
                        tcs.SetResult(_supportedActivitiesHash);
                        }
                        catch (Exception e)
                        {
                            tcs.SetException(e);
                        }
                    });
                }
                else
                {
                    tcs.SetResult(_supportedActivitiesHash);
                }

                return tcs.Task;
            }
        }

        /// <summary>
        /// Builds a new list on each access. An activity is listed only when its IML entry has at
        /// least one completed dataset. If the file list task fails, this task faults.
        /// </summary>
        protected Task<ClientActivitiesSupported> ClientActivitiesSupported
        {
            get
            {
                var task = new TaskCompletionSource<ClientActivitiesSupported>();

                _imlFileList.GetIMLFileList(null).ContinueWith(x =>
                {
                    try
                    {
                    // Reading the result throws if the file list task faulted, which faults the
                    // returned task through the catch below.
                    var imlPaths = x.Result;

                    var supportedActivities = new List<SupportedActivity>();
                    foreach (var activity in ActivityNameMap.CompletedSequenceActivities)
                    {
                        var newSupportedActivity = new SupportedActivity
                        {
                            ActivityDescription = activity.ClassName,
                            Activity = activity.SequenceName
                        };

                        // SingleOrDefault throws if two IML entries share a class name, and that
                        // also faults the task.
                        var imlPath = imlPaths.SingleOrDefault(iml => iml.ActivityName == activity.ClassName);
                        // Without a matching IML entry, SupportedDataSetNums stays null, so the
                        // check below drops the activity.
                        if (imlPath != null)
                        {
                            newSupportedActivity.SupportedDataSetNums = imlPath.CompletedDatasets.ToArray();
                        }

                        if (newSupportedActivity.SupportedDataSetNums != null && newSupportedActivity.SupportedDataSetNums.Length > 0)
                        {
                            supportedActivities.Add(newSupportedActivity);
                        }
                    }

                    // Activities keep the order of CompletedSequenceActivities.
                    var clientActivitiesSupported = new ClientActivitiesSupported();
                    clientActivitiesSupported.SupportedActivities = supportedActivities;

                    task.SetResult(clientActivitiesSupported);
                    }
                    catch (Exception e)
                    {
                        task.SetException(e);
                    }
                });

                return task.Task;
            }
        }

        public Task<string> ClientActivitiesSupportedJson
        {
            get
            {
                // Serialization runs only when the list was built successfully.
                return ClientActivitiesSupported.ContinueWith(x =>
                {
                    return _dynamicDataProvider.GetJson(x.Result);
                }, TaskContinuationOptions.OnlyOnRanToCompletion
                );
            }
        }
    }
}
