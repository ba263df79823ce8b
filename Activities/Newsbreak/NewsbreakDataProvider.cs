using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Newsbreak
{
	/// <summary>
	/// Builds the question data for one Newsbreak dataset, plus a random set of titles from other
	/// datasets to show as more news.
	/// </summary>
	public class NewsbreakDataProvider
	{
    private readonly IDynamicDataProvider _dynamicDataProvider;
    
    public NewsbreakDataProvider(IDynamicDataProvider dynamicDataProvider)
    {
      _dynamicDataProvider = dynamicDataProvider;
     
    }

    /// <summary>
    /// The JSON is loaded only after the chained constructor has stored the provider, so the
    /// provider is ready before GetDatasetData runs.
    /// </summary>
    public NewsbreakDataProvider(string json, IDynamicDataProvider dynamicDataProvider) : this(dynamicDataProvider)
    {
      _dynamicDataProvider.LoadJson(json);
     
    }


    // Get the information for one data set by ID
    public NewsbreakDataPOCOs GetDatasetData(int dataset, IRandomFactory randomFactory, int numNewsItems)
    {
      // Datasets are looked up by the keys "1" through count, so the parsed top level is expected
      // to hold exactly those numeric keys.
      int count = ((Dictionary<string, object>)_dynamicDataProvider.ParsedObjects).Count;

      var dataset1 = _dynamicDataProvider.Get<Dictionary<string, object>>(dataset.ToString(CultureInfo.InvariantCulture));

      string articleTitle = Convert.ToString(dataset1["ArticleTitle"]);
      
      Dictionary<string, string> strings = new Dictionary<string, string>();

      // The shuffle makes the chosen other stories vary with the random factory.
      var items = Enumerable.Range(1, count).ToList();
      items.Shuffle(randomFactory);

      

      foreach (var item in items)
      {
        Dictionary<string, object> nextset1 = _dynamicDataProvider.Get<Dictionary<string, object>>(item.ToString(CultureInfo.InvariantCulture));
        string nextArticleTitle = Convert.ToString(nextset1["ArticleTitle"]);
        // Skips the current article's own title and repeated titles; the limit is checked only
        // after an add, so a numNewsItems of 0 or less still keeps one title.
        if (!nextArticleTitle.Equals(articleTitle) && !strings.ContainsKey(nextArticleTitle))
        {
          // Maps each title to the image key of the dataset it came from; for example, item 7
          // gives "ArticleImage7".
          strings[nextArticleTitle] = "ArticleImage" + item;
          if (strings.Count >= numNewsItems)
            break;
        }
      }

      // A missing field key makes the dictionary indexer throw KeyNotFoundException, while a null
      // value becomes an empty string.
      NewsbreakDataPOCOs pOCOs = new NewsbreakDataPOCOs()
      {
        Dataset = dataset,
        ArticleTitle = articleTitle,
        ArticleText = Convert.ToString(dataset1["ArticleText"]),
        ArticleByline = Convert.ToString(dataset1["ArticleByline"]),
        ArticlePublicationDate = Convert.ToString(dataset1["ArticlePublicationDate"]),
        PhotoCaption = Convert.ToString(dataset1["PhotoCaption"]),
        PairedTitle = Convert.ToString(dataset1["PairedTitle"]),
        PairedAuthor = Convert.ToString(dataset1["PairedAuthor"]),
        PairedText = Convert.ToString(dataset1["PairedText"]),
        QuestionPrompt = Convert.ToString(dataset1["QuestionPrompt"]),
        CorrectAnswer = Convert.ToString(dataset1["CorrectAnswer"]),
        Distractor1 = Convert.ToString(dataset1["Distractor1"]),
        Distractor2 = Convert.ToString(dataset1["Distractor2"]),
        Distractor3 = Convert.ToString(dataset1["Distractor3"]),
        RenewalDate = Convert.ToString(dataset1["RenewalDate"]),
        SkillName = Convert.ToString(dataset1["SkillName"]),
        MoreNewsStories = strings
      };

      

      return pOCOs;
    }

	    
  }
}
