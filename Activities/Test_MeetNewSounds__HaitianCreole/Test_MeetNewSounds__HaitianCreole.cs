/*
 * Reuses the inherited Test_MeetNewSounds test unchanged, tagged for System test mode with Haitian
 * Creole.
 */
#region

using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Primitives;

#endregion

namespace Imagine.Activities.Test_MeetNewSounds__HaitianCreole
{
    [AutomationActivityTest]
    [AutomationModeAttribute(TestModes.System, Language.HaitianCreole)]
    internal class Test_MeetNewSounds__HaitianCreole : Test_MeetNewSounds.Test_MeetNewSounds
    {
        /// <summary>
        /// Passes all three arguments to the base unchanged; with no overrides here, behavior
        /// changes belong in the base.
        /// </summary>
        public Test_MeetNewSounds__HaitianCreole(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime)
            : base(dependencies, auto, dateTime)
        {
        }
    }
}
