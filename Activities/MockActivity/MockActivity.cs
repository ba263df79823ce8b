/*
 * An activity with no behaviour of its own, marked for automation activity tests.
 */
using Imagine.Interface.Attributes;

namespace Imagine.Activities.MockActivity
{
	[AutomationActivityTest]
    public class MockActivity : Activity
    {
        public MockActivity(ActivityDependencies dependencies)
            : base(dependencies)
        {
        }
    }
}
