/*
 * Builds the page objects for both stories of a data set, making one page per layout entry that
 * GetCoordinateData returns for that set.
 */
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Activities.MyKindOfArt
{
    public class MyKindOfArt_Book
    {
        public List<MyKindOfArt_Page> Story1Pages { get; set; }
        public List<MyKindOfArt_Page> Story2Pages { get; set; }

        public MyKindOfArt_Book(Activity activity, int dataset, MyKindOfArtDatasetData datasetData)
        {
            var pageData = MyKindOfArtData.GetCoordinateData(dataset);
            
            Story1Pages = new List<MyKindOfArt_Page>();
            // Page numbers are 1-based, running from 1 to the story's page count; set 2 story 1
            // gets pages 1, 2 and 3.
            for(var i = 1; i <= pageData[0].Pages.Count; i++)
            {
                Story1Pages.Add(new MyKindOfArt_Page(activity, dataset, 1, i, datasetData));
            }

            Story2Pages = new List<MyKindOfArt_Page>();
            for (var i = 1; i <= pageData[1].Pages.Count; i++)
            {
                Story2Pages.Add(new MyKindOfArt_Page(activity, dataset, 2, i, datasetData));
            }
        }
    }
}
