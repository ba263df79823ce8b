using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of CoolCars.
    /// </summary>
    public class CoolCarsDataset
    {
        public int DatasetNumber { get; set; }
        public List<CoolCarsQuestion> Questions { get; set; } = new List<CoolCarsQuestion>();
    }
}
