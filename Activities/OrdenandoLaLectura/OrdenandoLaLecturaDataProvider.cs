/*
 * Builds a typed dataset object, including its list of pages, from one dataset record held by the
 * dynamic data provider. The JSON constructor loads the data into the provider first, and
 * GetDatasetData can only read datasets that were loaded that way or earlier. GetNumPages does not
 * read the loaded data; it returns fixed counts.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Framework;

namespace Imagine.Activities.OrdenandoLaLectura
{
    public class OrdenandoLaLecturaDataProvider{
		
		private readonly IDynamicDataProvider _dynamicDataProvider;


		public OrdenandoLaLecturaDataProvider(IDynamicDataProvider dynamicDataProvider){
				_dynamicDataProvider = dynamicDataProvider;
		}

		public OrdenandoLaLecturaDataProvider(string json, IDynamicDataProvider dynamicDataProvider):this(dynamicDataProvider){
			_dynamicDataProvider.LoadJson(json);
		}
        public OrdenandoLaLecturaDatasetData GetDatasetData(int dataset)
        {

            var data = _dynamicDataProvider.GetDatasetJson(dataset);

            var temp = new OrdenandoLaLecturaDatasetData
            {
                DatasetNum = Convert.ToInt32(data["DatasetNum"]),
                BookType = (string)data["BookType"],
                FollowedByMultipleChoice = Convert.ToBoolean(data["FollowedByMultipleChoice"]),
                SkillName = (string)data["SkillName"],
                Pages =new List<OrdenandoLaLecturaPageData>()
            };
            

            // The Pages entry is converted to an array of dictionaries, one per page, and the page
            // order follows that array. The explicit cast throws InvalidCastException if the
            // provider returns any other type.
            var pagesArray = ((Dictionary<string, object>[])_dynamicDataProvider.ToArrayOfDictionaries(data["Pages"])).ToList();


            foreach (var p in pagesArray)
            {
                var page = new OrdenandoLaLecturaPageData()
                {
                    Audio = (string)p["Audio"],
                    Position = Convert.ToInt32(p["Position"]),
                };


                temp.Pages.Add(page);
            }


            return temp;
        }

        public int GetNumPages(int datasetNum)
        {
            // Fixed counts that do not depend on how many Pages the dataset holds: dataset 1 gives
            // 11, dataset 10 gives 12, and any other number (for example 3) gives 6.
            switch (datasetNum)
            {
                case 1:
                    return 11;
                case 10:
                    return 12;
                default:
                    return 6;
            }
        }
    }
}
