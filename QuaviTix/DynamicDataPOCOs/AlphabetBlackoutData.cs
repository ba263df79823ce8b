using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs {

    public class AlphabetBlackoutData {

        /// <summary>
        /// TargetAndDistractors is not initialised here, so it stays null until assigned.
        /// </summary>
        public int Dataset {get; set;}

        public int ColorPattern {get; set;}

        //Each string+list are assumed to be a resultant word (the first item is the target)
        //e.g. {"boy", {"boy", "boys", "toy"}}
        public Dictionary<string, List<string>> TargetAndDistractors { get; set; }
    }
}
