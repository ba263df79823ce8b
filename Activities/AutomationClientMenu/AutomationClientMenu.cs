using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;

namespace Imagine.Activities.AutomationClientMenu
{
	/// <summary>
	/// The automation client's home: it registers the device with the QA server, asks it for the
	/// machine's name and for the next test, and loads that test with the automation's data (job,
	/// log file, test type). The test posts its result and logs itself and comes back here at its
	/// end, and the menu asks for the next one.
	/// ActivitiesLaunched counts the activities the menu has launched this session (0 until the
	/// first one), so the automation can tell the first run when it logs the system to the client
	/// database. Manualmode is true when tests are run by hand from the menu, as the sequence test
	/// sets for a watchdog run.
	/// </summary>
	[ProductFeature(Product.All)]
	[AutomationActivityTest]
	public class AutomationClientMenu : Activity
	{
		public static int ActivitiesLaunched;

		public static bool Manualmode;

		/// <summary>
		/// How long to wait before asking the QA server again when it has no test or did not
		/// register the device.
		/// </summary>
		private const int RetryMilliseconds = 5000;

		private readonly IAutomation _automation;

		public AutomationClientMenu(ActivityDependencies dependencies, IAutomation automation)
			: base(dependencies)
		{
			_automation = automation;
			_automation.SetupAutomation(this, false);
		}

		[State(1)]
		public void RegisterDevice()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_automation.RegisterDevice();
					break;
				case 1:
					if (_automation.Registered == AutomationRegistering.Unknown)
					{
						StateManager.RepeatInteraction();
					}
					else if (_automation.Registered == AutomationRegistering.Active)
					{
						StateManager.GoToNextState();
					}
					else
					{
						LoggingManager.Warning("Device registration " + _automation.Registered + "; registering again");
						StateManager.WaitFor(Delay(RetryMilliseconds));
					}
					break;
				default:
					StateManager.GoToInteraction(0);
					break;
			}
		}

		[State(2)]
		public void GetMachineName()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_automation.GetMachineName(_automation.Platform);
					break;
				default:
					if (_automation.HaveMachineName)
					{
						StateManager.GoToNextState();
					}
					else
					{
						StateManager.RepeatInteraction();
					}
					break;
			}
		}

		[State(3)]
		public void RunNextTest()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_automation.GetAutomationScript();
					break;
				case 1:
					if (!_automation.HaveJob)
					{
						StateManager.RepeatInteraction();
						break;
					}
					var test = _automation.GetAutomation();
					if (string.IsNullOrEmpty(test[0]))
					{
						LoggingManager.Info("No test to run; asking again");
						StateManager.WaitFor(Delay(RetryMilliseconds));
						break;
					}
					ActivitiesLaunched++;
					LetsGo(test[0], int.Parse(test[1]), _automation.GetAutomationData());
					break;
				case 2:
					StateManager.GoToInteraction(0);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
	}
}
