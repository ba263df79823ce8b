/*
 * Checks DynamicDataProvider against the shipped MatchItUp JSON and against inline JSON. Provider
 * locates the Resources folder, points Player.ResourcesPath at it and builds a provider over a
 * UnityResourceLoader. Each test loads JSON before asking for a dataset, and the second test
 * reloads, so a lookup sees the JSON loaded last.
 */
using System;
using System.IO;
using System.Linq;
using Imagine.Activities;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using UnityEngine;
using Xunit;

namespace Imagine.Activities.Tests.Core
{
    /// <summary>
    /// An activity's dynamic data: the JSON text asset in Resources, read through the resource
    /// loader, and one dataset picked out of it.
    /// </summary>
    // The engine stand-in's state (preferences, scenes, time) is one per process.
    [Collection("Engine stand-in")]
    public class DynamicDataTests
    {
        private static DynamicDataProvider Provider()
        {
            // Walks up from the test binaries' folder one parent at a time until a folder holding
            // Resources is found. TrimEnd drops a trailing separator, since GetDirectoryName would
            // otherwise return the same folder again.
            var root = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "Resources")))
            {
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }
            // This is set before the loader is created, so resource loads resolve under the folder
            // just found.
            Player.ResourcesPath = Path.Combine(root, "Resources");
            return new DynamicDataProvider(new UnityResourceLoader(new UnityComponentProvider()), new LoggerProxy(LogLevel.Trace));
        }

        [Fact]
        public void MatchItUpReadsItsDatasetFromTheShippedData()
        {
            var provider = Provider();
            provider.LoadJsonFile("DynamicData/MatchItUp.json");

            var data = new MatchItUpDataProvider(provider).GetDatasetData(1);

            Assert.Equal(1, data.Dataset);
            Assert.Equal(3, data.Grade);
            // Dataset 1 drops its last word.
            Assert.Equal(new[] { "predict", "observe", "compare" }, data.Words.Select(w => w.Word));
            Assert.Equal(3, data.Words[0].WordExamples.Count);
            Assert.Equal("Vocab_observe", data.Words[1].WordSkillName);
        }

        [Fact]
        public void DatasetIsFoundUnderEachOfItsKeyNamesAndMustBeUnique()
        {
            var provider = Provider();
            provider.LoadJson("{\"datasetInfos\":[{\"DS\":1,\"Name\":\"a\"},{\"DS\":2,\"Name\":\"b\"}]}");
            // DS counts as a dataset key, just as Dataset does below.
            Assert.Equal("b", provider.GetDatasetJson(2)["Name"]);

            provider.LoadJson("{\"Datasets\":[{\"Dataset\":1},{\"Dataset\":1}]}");
            // Two datasets numbered 1 throw, and so does a number with no dataset, both as
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => provider.GetDatasetJson(1));
            Assert.Throws<InvalidOperationException>(() => provider.GetDatasetJson(5));
        }
    }
}
