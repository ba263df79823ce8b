namespace Imagine.Activities.OrdenandoLaLectura
{
    public partial class OrdenandoLaLectura
    {
        /// <summary>
        /// Kinds of automation run, as test-type flags. A cognitive-reading run is this activity's
        /// own custom test type, so it ignores any supplied script.
        /// </summary>
        public static class AutomationType
        {
            public const Imagine.Automation.TestTypes CognitiveReading = Imagine.Automation.TestTypes.Custom1;
        }
    }
}
