namespace Imagine.Activities.CombinacionDeSilabasPractica
{
    public partial class CombinacionDeSilabasPractica
    {
        /// <summary>
        /// Mouse buttons by number, as the automation controller takes them.
        /// </summary>
        public static class DeviceButton
        {
            public const int FirstButton = 0;
        }
    }
}
