/*
 * Groups contraction entries, each pairing two base words with their contraction strings plus
 * dataset and skill labels; TheContractions stays null until assigned.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs{
    public class ContractionCreationDatasetData
    {
        public List<ContractPack> TheContractions;
    }

    public class ContractPack
    {
        public string Baseword1 { get; set; }
        public string Baseword2 { get; set; }
        public string Dataset { get; set; }
        public string Skill { get; set; }
        public List<string> Contraction { get; set; }

        public ContractPack() {}
    }
}
