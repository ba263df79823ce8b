/*
 * Declares a cloud variant of the sequence test that passes its dependencies straight to the base
 * and adds no behaviour of its own, so it runs the same states; whether the cloud site code is
 * used is decided by the preferences at run time.
 */
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Framework.ServerCommunication;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.Test_Sequence__Cloud
{
    using Test_Sequence;

    [AutomationActivityTest]
    [ProductFeature(Product.GameOn)]
    public class Test_Sequence__Cloud : Test_Sequence
    {
        public Test_Sequence__Cloud(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IPreferences preferences, IServerCommunication serverCommunication, IActivityLoader activityLoader)
            : base(dependencies, auto, dateTime, preferences, serverCommunication, activityLoader)
        {
        }
    }
}
