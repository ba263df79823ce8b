/*
 * Runs the base DiscoverSimilarSounds automation test in PathForward mode for Language.L11. The
 * constructor just forwards its dependencies, so all state handling comes from the base test.
 */
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Primitives;
using TestModes = Imagine.Interface.Attributes.TestModes;

namespace Imagine.Activities.Test_DiscoverSimilarSounds__Vietnamese
	{
		[AutomationActivityTest]
		[AutomationMode(TestModes.PathForward, Language.L11)]
		class Test_DiscoverSimilarSounds__Vietnamese : Test_DiscoverSimilarSounds.Test_DiscoverSimilarSounds
		{
		    public Test_DiscoverSimilarSounds__Vietnamese(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime) : base(dependencies, auto, dateTime)
		    { }
		}
	}
