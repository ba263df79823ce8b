/*
 * Runs the inherited Test_MeetNewSounds automation unchanged for Marshallese; the subclass adds no
 * states, fields or logic, only attributes and a constructor that forwards its three dependencies
 * to the base.
 */
using Imagine.Activities.Test_MeetNewSounds;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_MeetNewSounds__Marshallese
{
    using AutomationModeAttribute = Imagine.Interface.Attributes.AutomationModeAttribute;

    /// <summary>
    /// With the next attribute, this registers the class in AllCorrect mode as a Marshallese
    /// language test.
    /// </summary>
    [AutomationActivityTestAttribute]
    [AutomationModeAttribute(TestModes.AllCorrect, QuaviTix.Language.Marshallese, isLanguageTest:true)]
    internal class Test_MeetNewSounds__Marshallese : Imagine.Activities.Test_MeetNewSounds.Test_MeetNewSounds
    {
        public Test_MeetNewSounds__Marshallese(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime)
            : base(dependencies, auto, dateTime)
        { }
    }
}
