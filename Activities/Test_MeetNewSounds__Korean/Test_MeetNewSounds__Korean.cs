/*
 * Runs the inherited Test_MeetNewSounds automation unchanged for Korean; the subclass adds no
 * states, fields or logic, only attributes and a constructor that forwards its three dependencies
 * to the base.
 */
using Imagine.Activities.Test_MeetNewSounds;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_MeetNewSounds__Korean
{
    using AutomationModeAttribute = Imagine.Interface.Attributes.AutomationModeAttribute;

    /// <summary>
    /// Selects AllCorrect mode and the Korean language, with the language-test flag set.
    /// </summary>
    [AutomationModeAttribute(TestModes.AllCorrect, QuaviTix.Language.Korean, isLanguageTest:true)]
    [AutomationActivityTestAttribute]
    internal class Test_MeetNewSounds__Korean : Imagine.Activities.Test_MeetNewSounds.Test_MeetNewSounds
    {
        public Test_MeetNewSounds__Korean(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime) : base(dependencies, auto, dateTime)
        { }
    }
}
