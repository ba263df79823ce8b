/*
 * Runs the inherited Test_MeetNewSounds automation unchanged for Brazilian Portuguese; the
 * subclass adds no states, fields or logic, only attributes and a constructor that forwards its
 * three dependencies to the base.
 */
using Imagine.Activities.Test_MeetNewSounds;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_MeetNewSounds__PortugueseBrazil
{
    using AutomationModeAttribute = Imagine.Interface.Attributes.AutomationModeAttribute;

    /// <summary>
    /// With the next attribute, this registers the class in AllCorrect mode as a PortugueseBrazil
    /// language test.
    /// </summary>
    [AutomationActivityTestAttribute]
    [AutomationModeAttribute(TestModes.AllCorrect, QuaviTix.Language.PortugueseBrazil, isLanguageTest:true)]
    internal class Test_MeetNewSounds__PortugueseBrazil : Imagine.Activities.Test_MeetNewSounds.Test_MeetNewSounds
    {
        public Test_MeetNewSounds__PortugueseBrazil(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime) : base(dependencies, auto, dateTime)
        { }
    }
}
