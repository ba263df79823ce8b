namespace Imagine.Activities.CombinacionDeSilabasIntroduccion
{
    public partial class CombinacionDeSilabasIntroduccion
    {
        /// <summary>
        /// Kinds of automation run, as test-type flags. A performance run is this activity's own
        /// custom test type, so it ignores any supplied script.
        /// </summary>
        public static class DataType
        {
            public const Imagine.Automation.TestTypes Performance = Imagine.Automation.TestTypes.Custom1;
        }
    }
}
