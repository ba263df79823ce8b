/*
 * Reads the list stored under "TheList" from an IDynamicDataProvider and returns the questions of
 * one dataset. The JSON constructor loads its text into the provider first.
 */
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;
using UnityEngine;

namespace Imagine.Activities.VocabDash
{
    public class VocabDashDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public VocabDashDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        public VocabDashDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public List<VocabDashQuestion> GetDatasetData(int dataSet)
        {
            var questions = new List<VocabDashQuestion>();

            var TheList = _dynamicDataProvider.Get<List<VocabDashQuestion>>("TheList");

            for (int i = 0; i < TheList.Count; i++)
            {
                // Dataset is a string, so the int is matched by its decimal text: 3 matches "3"
                // but not "03".
                if(TheList[i].Dataset == dataSet.ToString())
                {
                    // Word lists are copied into new lists, so editing a returned question leaves
                    // the provider's entries untouched. If nothing matches, the result is an empty
                    // list.
                    List<string> ts = new List<string>();
                    for(int j = 0; j<TheList[i].WordList.Count; j++)
                    {
                        ts.Add(TheList[i].WordList[j]);
                    }
                    questions.Add(new VocabDashQuestion(){WordList = ts, Question = TheList[i].Question, Dataset = TheList[i].Dataset, Skill = TheList[i].Skill});
                }
            }
            return questions;
        }		
    }
}
