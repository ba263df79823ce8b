namespace Imagine.Activities.LexileTests
{
    public partial class LexileTests
    {
        /// <summary>
        /// Mouse buttons by number, as the automation controller takes them.
        /// </summary>
        public static class ImagineAutomationController
        {
            public const int MouseButtonLeft = 0;
        }
    }
}
