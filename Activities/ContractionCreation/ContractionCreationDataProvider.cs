/*
 * Returns the contraction records for one dataset, taken from an IDynamicDataProvider. The second
 * constructor first loads JSON into the provider. GetDatasetData then reads the "TheContractions"
 * list on every call and keeps the records whose Dataset text matches the number it is given.
 */
using System.Collections.Generic;
using Imagine.Interface.Framework;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Activities.ContractionCreation
{
    public class ContractionCreationDataProvider
    {
        private readonly IDynamicDataProvider _dynamicDataProvider;

        public ContractionCreationDataProvider(IDynamicDataProvider dynamicDataProvider)
        {
            _dynamicDataProvider = dynamicDataProvider;
        }

        /// <summary>
        /// The chained constructor sets the provider field first, so LoadJson runs on an assigned
        /// provider.
        /// </summary>
        public ContractionCreationDataProvider(string json, IDynamicDataProvider dynamicDataProvider)
            : this(dynamicDataProvider)
        {
            _dynamicDataProvider.LoadJson(json);
        }

        public List<ContractPack> GetDatasetData(int dataSet)
        {
            List<ContractPack> theContractions = new List<ContractPack>();
            
            List<ContractPack> _theContractions = _dynamicDataProvider.Get<List<ContractPack>>("TheContractions");

            for (int i = 0; i < _theContractions.Count; i++)
            {
                // This compares text, so dataset 3 matches "3" but not "03".
                if (_theContractions[i].Dataset == dataSet.ToString())
                {
                    // Each match gets a new Contraction list, so changes to a returned record's
                    // list do not touch the provider's list.
                    List<string> _cons = new List<string>();
                    for (int j = 0; j < _theContractions[i].Contraction.Count; j++)
                    {
                        _cons.Add(_theContractions[i].Contraction[j]);
                    }

                    theContractions.Add(new ContractPack()
                    {
                        Contraction = _cons,
                        Baseword1 = _theContractions[i].Baseword1,
                        Baseword2 = _theContractions[i].Baseword2,
                        Dataset = _theContractions[i].Dataset,
                        Skill = _theContractions[i].Skill
                    });
                }
            }

            // If no record matches, the list is empty.
            return theContractions;
        }
    }
}
