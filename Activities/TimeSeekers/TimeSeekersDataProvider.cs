/*
 * Fetches one entry from the "Datasets" list held by an injected dynamic data provider and trims
 * its two animated-text lists before returning it. Each list is cut at the first entry whose Audio
 * and Word are both null.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Imagine.Interface.Framework;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Activities.TimeSeekers
{
  public class TimeSeekersDataProvider
  {
    private readonly IDynamicDataProvider _dynamicDataProvider;

    public TimeSeekersDataProvider(IDynamicDataProvider dynamicDataProvider)
    {
      _dynamicDataProvider = dynamicDataProvider;
    }

    /// <summary>
    /// Loads the JSON into the shared provider right after the other constructor stores it, so
    /// later GetDatasetData calls read from that JSON.
    /// </summary>
    public TimeSeekersDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
      : this(dynamicDataProvider)
    {
      _dynamicDataProvider.LoadJson(json);
    }

    /// <summary>
    /// Gets the dataset data for the specified dataset.
    /// </summary>
    public TimeSeekersDatasetData GetDatasetData(int dataset)
    {
      var datasets = _dynamicDataProvider.Get<List<TimeSeekersDatasetData>>("Datasets");
      // Dataset numbers are 1-based: dataset 1 reads index 0.
      var datasetData = datasets[dataset - 1];
      if (datasetData.TextsToAnimate1 != null)
      {
        datasetData.TextsToAnimate1 = RemoveNullAnimatedTextPairs(datasetData.TextsToAnimate1);
      }
      if (datasetData.TextsToAnimate2 != null)
      {
        datasetData.TextsToAnimate2 = RemoveNullAnimatedTextPairs(datasetData.TextsToAnimate2);
      }
      return datasets[dataset - 1];
    }

    private List<TimeSeekersTextToAnimate> RemoveNullAnimatedTextPairs(
      IEnumerable<TimeSeekersTextToAnimate> animatedTexts)
    {
      // Reuses the input when it is already an array, and otherwise copies it once for the indexed
      // loop below.
      var castAsArray = animatedTexts as TimeSeekersTextToAnimate[] ??
                        animatedTexts.ToArray();
      for (var i = 0; i < castAsArray.Count(); i++)
      {
        var animatedText = castAsArray.ElementAt(i);
        if (animatedText.Audio == null && animatedText.Word == null)
        {
          // Everything from the first all-null pair on is dropped, so [A, B, (null, null), C]
          // yields [A, B] and C is lost even though it is filled.
          return castAsArray.Take(i).ToList();
        }
      }
      return castAsArray.ToList();
    }
  }
}
