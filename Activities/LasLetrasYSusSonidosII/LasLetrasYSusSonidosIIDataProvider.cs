/*
 * Derives the second activity's provider from the first one's without changing any behavior.
 */
using Imagine.Activities.LasLetrasYSusSonidos;
using Imagine.Interface.Framework;

namespace Imagine.Activities.LasLetrasYSusSonidosII
{
    public class LasLetrasYSusSonidosIIDataProvider : LasLetrasYSusSonidosDataProvider
    {
        public LasLetrasYSusSonidosIIDataProvider(IDynamicDataProvider dynamicDataProvider) : base(dynamicDataProvider)
        {
        }
    }
}
