using System;

namespace Imagine.Interface.Attributes
{
    /// <summary>
    /// One test mode an automation test class supports. A class carries one attribute per mode.
    /// The mode can be limited to some datasets (<see cref="Datasets"/> null means every dataset),
    /// can set the student's first language for the run, and can be kept out of the GUI list of
    /// modes (<see cref="IsGUIMode"/> false).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class AutomationModeAttribute : Attribute
    {
        // doExecute, toTest, isDefault and isLanguageTest are accepted as the test classes pass
        // them; nothing reads them back.
        public AutomationModeAttribute(TestModes testMode, bool isGUIMode = true, bool doExecute = true, bool toTest = true, bool isDefault = false)
            : this(testMode, null, QuaviTix.Language.English, isGUIMode)
        {
        }

        public AutomationModeAttribute(TestModes testMode, QuaviTix.Language language, bool isGUIMode = true, bool isLanguageTest = false, bool toTest = true)
            : this(testMode, null, language, isGUIMode)
        {
        }

        public AutomationModeAttribute(TestModes testMode, int dataset, bool isGUIMode = true, bool toTest = true)
            : this(testMode, new[] { dataset }, QuaviTix.Language.English, isGUIMode)
        {
        }

        public AutomationModeAttribute(TestModes testMode, int dataset, QuaviTix.Language language, bool isGUIMode = true)
            : this(testMode, new[] { dataset }, language, isGUIMode)
        {
        }

        public AutomationModeAttribute(TestModes testMode, int[] datasets, bool isGUIMode = true)
            : this(testMode, datasets, QuaviTix.Language.English, isGUIMode)
        {
        }

        public AutomationModeAttribute(TestModes testMode, params int[] datasets)
            : this(testMode, datasets, QuaviTix.Language.English, true)
        {
        }

        public AutomationModeAttribute(TestModes testMode, int[] datasets, QuaviTix.Language language, bool isGUIMode)
        {
            TestMode = testMode;
            Datasets = datasets;
            Language = language;
            IsGUIMode = isGUIMode;
        }

        public TestModes TestMode { get; private set; }

        /// <summary>
        /// The datasets the mode applies to, or null for every dataset.
        /// </summary>
        public int[] Datasets { get; private set; }

        /// <summary>
        /// The student's first language for this mode.
        /// </summary>
        public QuaviTix.Language Language { get; private set; }

        /// <summary>
        /// Whether the mode is offered in the automation GUI.
        /// </summary>
        public bool IsGUIMode { get; private set; }
    }
}
