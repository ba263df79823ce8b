using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml;
using Imagine.Activities;
using Imagine.Activities.AutomationClientMenu;
using Imagine.Automation.Interface;
using Imagine.Automation.Screenshot;
using QuaviTix;
using QuaviTix.Tasks;
using Imagine.Interface.Attributes;
using Imagine.Interface.Authorization;
using Imagine.Interface.Data;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Model;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using UnityEngine;
using Object = UnityEngine.Object;
using Activity = Imagine.Activities.Activity;
using Rect = UnityEngine.Rect;



namespace Imagine.Automation
{
	/// <summary>
	///     This is the main class that will automate the testing of

	///     the Imagine Server system.  It is mainly driven by the

	///     XML file that is parsed from the server.

	/// </summary>

	public class Automation : IAutomation
	{
		#region Constants

		private const string PORT = "Port";

		private const string TESTNAME = "TestName";

		private const string DATASET = "DataSet";

		private const string TESTCASEID = "TestCaseID";

		private const string PRODUCTMODEJOB = "Product";

		private const string LOGFILE = "LogFile";

		private const string SCRIPT = "Script";

		private const string DEFAULTPORT = "81";

		private const string JOBID = "JobID";

		private const string PASS = "Pass";

		private const string FAILED = "FAILED";

		private const string TEST = "Test";

		private const string DEFAULT = "default";

		// Platform Constants

		private const string UNITYWEB = "UnityWeb";

		private const string METRO = "Metro";

		private const string IOS = "iOS";

		private const string CHROMEBOOK = "Chromebook";

		private const string UNITYEDITOR = "UnityEditor";

		private const string ANDROID = "Android";

		private const string WINDOWS = "Windows";

		private const string OSX = "MAC";

		private const string WEBGL = "WebGL";

		#endregion



		#region Fields

		/// <summary>

		///     The _rest client factory

		/// </summary>

		private readonly IRestClientFactory _restClientFactory;

		/// <summary>

		///     Test flow verification

		/// </summary>

		public Dictionary<string, bool> _flow = new Dictionary<string, bool>();

		/// <summary>

		///     The _memory usage heap size

		/// </summary>

		private long _memoryUsageHeapSize;

		/// <summary>

		///     The _memory usage heap used

		/// </summary>

		private long _memoryUsageHeapUsed;

		/// <summary>

		///     The _test case identifier

		/// </summary>

		private int _testCaseID;

		/// <summary>

		///     The _product mode job

		/// </summary>

		private string _productModeJob;

		/// <summary>

		///     The _port

		/// </summary>

		private int _port = 81;

		/// <summary>

		///     The _job identifier

		/// </summary>

		private int _jobId;

		/// <summary>

		///     The _test type

		/// </summary>

		private TestTypes _testType;

		/// <summary>

		///     The _log file name

		/// </summary>

		private string _logFileName;

		public bool _timedOut;

		/// <summary>

		///     The _date time

		/// </summary>

		private readonly IDateTime _dateTime;

		/// <summary>

		///     The _automation activity started

		/// </summary>

		private DateTime _activityStarted;

		/// <summary>

		///     The _first let's go done

		/// </summary>

		private bool _firstLetsGoDone;

		/// <summary>

		///     The _connected

		/// </summary>

		private bool _connected;

		/// <summary>

		///     The _current activity

		/// </summary>

		private Activity _currentActivity;

		/// <summary>

		///     The _current data set

		/// </summary>

		private int _currentDataSet;

		/// <summary>

		///     The _expected activity

		/// </summary>

		private string _expectedActivity;

		/// <summary>

		///     The _expected data set

		/// </summary>

		private string _expectedDataset;

		/// <summary>

		///     The _logger

		/// </summary>

		private readonly AutomationTestLogger _logger;

		/// <summary>

		///     The _console logger

		/// </summary>

		private ILogger _consoleLogger;

		/// <summary>

		///     The _device utilites

		/// </summary>

		private readonly IDeviceUtilities _deviceUtilites;

		/// <summary>

		///     The _detector

		/// </summary>

		private readonly IAutomationDetector _detector;

		/// <summary>

		///     The _imagine preferences

		/// </summary>

		private readonly IPreferences _preferences;

		/// <summary>

		///     The _sequence data provider

		/// </summary>

		private readonly ISequenceDataProvider _sequenceDataProvider;

		/// <summary>

		///     The _scoring limiter

		/// </summary>

		private AutomationScoring _scoringLimiter;

		/// <summary>

		///     The _image compare callback

		/// </summary>

		private Action<string> _imageCompareCallback;

		/// <summary>

		///     The _text file compare callback

		/// </summary>

		private Action<string> _textFileCompareCallback;

		/// <summary>

		///     The _final report

		/// </summary>

		private bool _finalReport;

		/// <summary>

		///     The _previous state

		/// </summary>

		private int _previousState;

		/// <summary>

		///     The _sequence history

		/// </summary>

		private readonly List<string> _sequenceHistory = new List<string>();

		/// <summary>

		///     The _previous engine

		/// </summary>

		private string _previousEngine = String.Empty;

		/// <summary>

		///     The _sequence test mode

		/// </summary>

		private TestModes[] _sequenceTestMode = new TestModes[1];

		/// <summary>

		///     The _command list

		/// </summary>

		private Dictionary<string, object> _commandList;

		/// <summary>

		///     The _current test mode

		/// </summary>

		private string _currentTestMode = String.Empty;

		/// <summary>

		///     The _interrupter

		/// </summary>

		private IAutomationInterrupter _interrupter;

		/// <summary>

		///     The _activity timeout

		/// </summary>

		private int _activityTimeout = 30;

		/// <summary>

		///     The _passed

		/// </summary>

		private bool _passed = true;

		/// <summary>

		///     The _lets go called

		/// </summary>

		private bool _letsGoCalled;

		/// <summary>

		///     The _additional activity specific data

		/// </summary>

		private Dictionary<string, string> _additionalActivitySpecificData = new Dictionary<string, string>();

		/// <summary>

		///     The _HTTP count

		/// </summary>

		private int _httpCount;

		/// <summary>

		///     The _state

		/// </summary>

		private int _state;

		/// <summary>

		///     The _xml

		/// </summary>

		private string _xml = string.Empty;

		/// <summary>

		///     The _machine name

		/// </summary>

		private static string _machineName;

		/// <summary>

		///     The _test order

		/// </summary>

		private TestModes[] _testOrder;

		/// <summary>

		///     The _URL

		/// </summary>

		private string _url = string.Empty;

		/// <summary>

		///     The parent activity

		/// </summary>

		private readonly string ParentActivity = "AutomationClientMenu";

		#endregion

		#region Native Methods

		[DllImport("__Internal", EntryPoint = "mono_gc_get_used_size")]
		private static extern long mono_gc_get_used_size();

		[DllImport("__Internal", EntryPoint = "mono_gc_get_heap_size")]
		private static extern long mono_gc_get_heap_size();

		#endregion


		#region Constructors and Destructors

		/// <summary>

		///     Initializes a new instance of the <see cref="Automation" /> class.

		/// </summary>

		/// <param name="testLogger">The test logger.</param>

		/// <param name="log"></param>

		/// <param name="preferences">The imagine preferences.</param>

		/// <param name="datetime">The datetime.</param>

		/// <param name="controller">The controller.</param>

		/// <param name="rest">The rest.</param>

		/// <param name="deviceUtilities">The device utilities.</param>

		/// <param name="detector"></param>

		/// <param name="interrupter"></param>

		/// <param name="sequenceDataProvider"></param>

		public Automation(AutomationTestLogger testLogger, ILogger log, IPreferences preferences, IDateTime datetime,
			IAutomationControl controller, IRestClientFactory rest, IDeviceUtilities deviceUtilities,
			IAutomationDetector detector, IAutomationInterrupter interrupter, ISequenceDataProvider sequenceDataProvider)
		{
			_dateTime = datetime;
			_logger = testLogger;
			_consoleLogger = log;
			_preferences = preferences;
			Version = preferences.GetString("AppVersion");
			_deviceUtilites = deviceUtilities;
			_detector = detector;
			_restClientFactory = rest;
			_interrupter = interrupter;
			Controller = controller;
			TestPassed = true;
			Registered = AutomationRegistering.Unknown;
			_sequenceDataProvider = sequenceDataProvider;
			Lab = string.Empty;
		}
		#endregion

		#region Public Properties
		public bool IsActive { get; set; }

		/// <summary>
		///     Gets or sets the persistent automation data.
		/// </summary>
		/// <value>
		///     The persistent automation data.
		/// </value>
		public static Dictionary<string, string> PersistentAutomationData { get; set; }

		/// <summary>
		/// Gets or sets the test case identifier.
		/// </summary>
		/// <value>
		/// The test case identifier.
		/// </value>
		public int TestCaseID
		{
			get { return _testCaseID; }
			set { _testCaseID = value; }
		}

		/// <summary>
		///     Gets or sets the product mode job.
		/// </summary>
		/// <value>
		///     The product mode job.
		/// </value>
		public string ProductModeJob
		{
			get { return _productModeJob; }
			set { _productModeJob = value; }
		}

		public string Lab { get; private set; }

		/// <summary>
		/// Gets or sets the type of the test.
		/// </summary>
		/// <value>
		/// The type of the test.
		/// </value>
		public TestTypes TestType
		{
			get { return _testType; }
			set { _testType = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether [timed out].
		/// </summary>
		/// <value>
		///   <c>true</c> if [timed out]; otherwise, <c>false</c>.
		/// </value>
		public bool TimedOut
		{
			get { return _timedOut; }
			set { _timedOut = value; }
		}

		/// <summary>
		/// Gets or sets the test started.
		/// </summary>
		/// <value>
		/// The test started.
		/// </value>
		public DateTime TestStarted { get; set; }

		/// <summary>
		/// Gets or sets the flow.
		/// </summary>
		/// <value>
		/// The flow.
		/// </value>
		public Dictionary<string, bool> Flow
		{
			get { return _flow; }
			set { _flow = value; }
		}

		/// <summary>
		/// Gets or sets the name of the log file.
		/// </summary>
		/// <value>
		/// The name of the log file.
		/// </value>
		public string LogFileName
		{
			get
			{
				if (string.IsNullOrEmpty(_logFileName))
					return string.Format("DebuggingLogFile-{0}", GetActivityName(_currentActivity));
				return _logFileName;
			}

			set
			{
				_logFileName = value;

				if (_logger != null)
					_logger.LogFileName = value;
			}
		}

		/// <summary>
		///     Gets or sets the port.
		/// </summary>
		/// <value>
		///     The port.
		/// </value>
		public int Port
		{
			get { return _port; }
			set { _port = value; }
		}

		/// <summary>
		///     Gets or sets the script.
		/// </summary>
		/// <value>
		///     The script.
		/// </value>
		public Dictionary<string, object> Script { get; set; }

		/// <summary>
		///     Gets or sets a value indicating whether [connected].
		/// </summary>
		/// <value>
		///     <c>true</c> if [connected]; otherwise, <c>false</c>.
		/// </value>
		private bool Connected
		{
			get { return _connected; }
			set
			{
				_connected = value;

				if (_logger == null)
					return;

				var imagineLogger = _logger as AutomationTestLogger;
				if (imagineLogger != null)
					imagineLogger.Connected = _connected;
			}
		}

		/// <summary>
		/// Gets a value indicating whether [test passed].
		/// </summary>
		/// <value>
		/// <c>true</c> if [test passed]; otherwise, <c>false</c>.
		/// </value>
		public bool TestPassed { get; set; }

		/// <summary>
		///     Gets or sets the previous engine.
		/// </summary>
		/// <value>
		///     The previous engine.
		/// </value>
		public string PreviousEngine
		{
			get { return _previousEngine; }
			set { _previousEngine = value; }
		}

		/// <summary>
		///     Gets or sets the test mode.
		/// </summary>
		/// <value>
		///     The test mode.
		/// </value>
		public TestModes[] SequenceTestMode
		{
			get { return _sequenceTestMode; }
			set { _sequenceTestMode = value; }
		}

		/// <summary>
		///     Gets or sets the activity timeout.
		/// </summary>
		/// <value>
		///     The activity timeout.
		/// </value>
		public int ActivityTimeout
		{
			get { return _activityTimeout; }
			set { _activityTimeout = value; }
		}

		/// <summary>
		///     Gets or sets a value indicating whether this <see cref="Automation" /> is passed.
		/// </summary>
		/// <value>
		///     <c>true</c> if passed; otherwise, <c>false</c>.
		/// </value>
		public bool Passed
		{
			get { return _passed; }
			set { _passed = value; }
		}

		/// <summary>
		///     Gets or sets a value indicating whether [end the test].
		/// </summary>
		/// <value>
		///     <c>true</c> if [end the test]; otherwise, <c>false</c>.
		/// </value>
		public static bool EndTheTest { get; set; }

		/// <summary>
		///     Gets or sets the end test.
		/// </summary>
		/// <value>
		///     The end test.
		/// </value>
		public bool EndTest
		{
			get { return EndTheTest; }
			set { EndTheTest = value; }
		}

		/// <summary>
		///     Gets or sets a value indicating whether this Automation is verbose.
		/// </summary>
		/// <value>
		///     <c>true</c> if verbose; otherwise, <c>false</c>.
		/// </value>
		public bool _verbose { get; set; }

		/// <summary>
		///     Gets or sets the controller.
		/// </summary>
		/// <value>
		///     The controller.
		/// </value>
		public IAutomationControl Controller { get; set; }

		/// <summary>
		///     Gets or sets the scoring limiter.
		/// </summary>
		/// <value>
		///     The scoring limiter.
		/// </value>
		public AutomationScoring ScoringLimiter
		{
			get { return _scoringLimiter; }
			set { _scoringLimiter = value; }
		}

		public AutomationRegistering Registered { get; private set; }

		/// <summary>
		///     Gets the rest service.
		/// </summary>
		/// <value>
		///     The rest service.
		/// </value>
		private string RestService
		{
			get { return "http://qa-automation1.testlab.example:" + Port + "/api"; }
		}

		/// <summary>
		///     Gets the get history.
		/// </summary>
		/// <value>
		///     The get history.
		/// </value>
		public List<string> GetHistory
		{
			get { return _sequenceHistory; }
		}

		/// <summary>
		///     Gets a value indicating whether this instance has job.
		/// </summary>
		/// <value>
		///     <c>true</c> if this instance has job; otherwise, <c>false</c>.
		/// </value>
		public bool HaveJob { get; set; }

		/// <summary>
		///     Gets a value indicating whether this instance has machine name.
		/// </summary>
		/// <value>
		///     <c>true</c> if this instance has machine name; otherwise, <c>false</c>.
		/// </value>
		public bool HaveMachineName { get; private set; }

		#region Memory Usage Methods

		/// <summary>
		///     Gets the memory heap size ss.
		/// </summary>
		/// <value>
		///     The memory heap size ss.
		/// </value>
		public long MemoryHeapSizeSS
		{
			get { return _memoryUsageHeapSize; }
		}

		/// <summary>
		///     Gets the memory heap used ss.
		/// </summary>
		/// <value>
		///     The memory heap used ss.
		/// </value>
		public long MemoryHeapUsedSS
		{
			get { return _memoryUsageHeapUsed; }
		}

		/// <summary>
		///     Gets the memory heap size.
		/// </summary>
		/// <value>
		///     The memory heap size.
		/// </value>
		public long MemoryHeapSize
		{
			get
			{
#if UNITY_EDITOR || UNITY_WEBGL || UNITY_STANDALONE_CHROMEBOOK
                return 0;
#else
                return mono_gc_get_heap_size();
#endif
			}
		}

		/// <summary>
		///     Gets the memory heap used.
		/// </summary>
		/// <value>
		///     The memory heap used.
		/// </value>
		public long MemoryHeapUsed
		{
			get
			{
#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IOS || UNITY_WEBGL || UNITY_STANDALONE_CHROMEBOOK
                return 0;
#else
                return mono_gc_get_used_size();
#endif
			}
		}

		/// <summary>
		///     Gets the memory change.
		/// </summary>
		/// <value>
		///     The memory change.
		/// </value>
		public long MemoryChange
		{
			get { return _memoryUsageHeapSize - mono_gc_get_used_size(); }
		}

		/// <summary>
		///     Gets the get memory change since snap shot.
		/// </summary>
		/// <value>
		///     The get memory change since snap shot.
		/// </value>
		public long GetMemoryChangeSinceSnapSot
		{
			get { return _memoryUsageHeapUsed - mono_gc_get_used_size(); }
		}

		/// <summary>
		///     Gets or sets a value indicating whether this instance is verbose.
		/// </summary>
		/// <value>
		///     <c>true</c> if this instance is verbose; otherwise, <c>false</c>.
		/// </value>
		public bool Verbose
		{
			get { return _verbose; }
			set
			{
				_verbose = value;
				Controller.Verbose = value;
			}
		}

		#endregion

		/// <summary>
		///     Gets or sets the XML.
		/// </summary>
		/// <value>
		///     The XML.
		/// </value>
		public string Xml
		{
			get { return _xml; }
			set { _xml = value; }
		}


		/// <summary>
		///     Gets or sets the state.
		/// </summary>
		/// <value>
		///     The state.
		/// </value>
		public int State
		{
			get { return _state; }
			set
			{
				_previousState = _state;
				_state = value;

				if (Verbose)
					Info(string.Format("Switching AutomationState from {1} to {0}", _state, _previousState));
			}
		}

		/// <summary>
		///     Gets the name of the machine.
		/// </summary>
		/// <value>
		///     The name of the machine.
		/// </value>
		public string MachineName
		{
			get
			{
				try
				{
					if (String.IsNullOrEmpty(_machineName))
						_machineName = SystemInfo.deviceName.Replace('.', '_');

					if (_machineName == "<unknown>" || _machineName == "n/a")
						_machineName = "unknown";
				}
				catch (Exception)
				{
					_machineName = "unknown";
				}

				return _machineName;
			}
		}

		/// <summary>
		///     Gets the operating system.
		/// </summary>
		/// <value>
		///     The operating system.
		/// </value>
		public string OperatingSystem
		{
			get
			{
				return Regex.Replace(SystemInfo.operatingSystem, "[^\\w\\.@-]", string.Empty);
			}
		}

		/// <summary>
		///     Gets the platform.
		/// </summary>
		/// <value>
		///     The platform.
		/// </value>
		public string Platform
		{
			get
			{
				try
				{
					switch (Application.platform)
					{
						case RuntimePlatform.WindowsWebPlayer:
						case RuntimePlatform.OSXWebPlayer:
							return UNITYWEB;

						case RuntimePlatform.OSXEditor:
						case RuntimePlatform.WindowsEditor:
							return UNITYEDITOR;

						case RuntimePlatform.Android:
							return ANDROID;

						case RuntimePlatform.IPhonePlayer:
							return IOS;

						case RuntimePlatform.NaCl:
							return CHROMEBOOK;
						case RuntimePlatform.MetroPlayerARM:
						case RuntimePlatform.MetroPlayerX64:
						case RuntimePlatform.MetroPlayerX86:
							return METRO;

						case RuntimePlatform.WindowsPlayer:
							return WINDOWS;

						case RuntimePlatform.OSXPlayer:
						case RuntimePlatform.OSXDashboardPlayer:
							return OSX;
						case RuntimePlatform.WebGLPlayer:
							return WEBGL;

						default:
							return string.Format("Undefined ({0})", Application.platform);
					}
				}
				catch
				{
				}

				return "Unknown";
			}
		}

		/// <summary>
		///     Gets the version.
		/// </summary>
		/// <value>
		///     The version.
		/// </value>
		public string Version { get; private set; }

		/// <summary>
		///     Gets a value indicating whether this instance is sequence mode.
		/// </summary>
		/// <value>
		///     <c>true</c> if this instance is sequence mode; otherwise, <c>false</c>.
		/// </value>
		public bool IsSequenceMode
		{
			get { return (TestType & TestTypes.SequenceMode) == TestTypes.SequenceMode ||
						 (TestType & TestTypes.SequenceModeSingleActivityMode) == TestTypes.SequenceModeSingleActivityMode; }
		}

		#endregion

		#region Public Methods and Operators


		/// <summary>
		///     Snap shots the memory.
		/// </summary>
		public void SnapshotMemory()
		{
#if UNITY_WIN || UNITY_METRO || UNITY_STANDALONE || UNITY_STANDALONE_OSX
			try
			{
				_memoryUsageHeapSize = mono_gc_get_heap_size();
				_memoryUsageHeapUsed = mono_gc_get_used_size();
				Info(string.Format("Memory snapshot: Heap Size ({0}) Heap Used ({1})", _memoryUsageHeapSize,
					_memoryUsageHeapUsed));
			}
			catch (Exception e)
			{
				Info(string.Format("Exception snapshotting memeory usage: {0}", e.Message));
			}
#endif
		}

		/// <summary>
		///     Gets the automation.
		/// </summary>
		/// <returns></returns>
		public string[] GetAutomation()
		{
			try
			{
				PersistentAutomationData = null;
				if (Xml == "The Internet connection appears to be offline.")
				{
					return new[] { string.Empty, string.Empty };
				}

				var testXML = new XmlDocument();
				testXML.LoadXml(Xml);

				if (testXML.GetElementsByTagName(TESTNAME).Count <= 0)
					return new[] { string.Empty, string.Empty };

				var activity = testXML.GetElementsByTagName(TESTNAME)[0].InnerText;
				var dataset = testXML.GetElementsByTagName(DATASET)[0].InnerText;
				var testCase = testXML.GetElementsByTagName(TESTCASEID)[0].InnerText;

				if (testXML.GetElementsByTagName(PRODUCTMODEJOB).Count > 0)
				{
					_productModeJob = testXML.GetElementsByTagName(PRODUCTMODEJOB)[0].InnerText;
				}

				if (string.IsNullOrEmpty(_productModeJob))
					_productModeJob = "English";

				var jobID = testXML.GetElementsByTagName(JOBID)[0].InnerText;

				Connected = true;
				TimedOut = false;

				if (!int.TryParse(testCase, out _testCaseID))
					TestCaseID = 0;
				if (!int.TryParse(jobID, out _jobId))
					_jobId = 0;

				var logFile = testXML.GetElementsByTagName(LOGFILE)[0].InnerText;
				LogFileName = logFile;
				var script = String.Empty;
				if (testXML.GetElementsByTagName(SCRIPT).Count > 0)
					script = testXML.GetElementsByTagName(SCRIPT)[0].InnerText;
				var port = DEFAULTPORT;

				if (string.IsNullOrEmpty(activity))
					return new[] { string.Empty, string.Empty };

				//Check if they have a script.

				if (!string.IsNullOrEmpty(script))
				{
					Info(string.Format("* script file = ({0})", script));
					Script = ParseScriptText(script);
				}
				else
				{
					Script = null;
				}

				Info(string.Format("Activity: {0} -- Dataset: {1} -- TestCaseID: {2} -- LogFile: {3} -- JobID: {4}", activity,
					dataset, TestCaseID, LogFileName, _jobId));
				Info(string.Format("MachineName: {1} -- Version: {0}", Version, MachineName));

				TestType = TestTypes.ConventionalMode;

				if (Script != null && Script.ContainsKey("TypeType"))
					if (Script["TypeType"].ToString().ToLower().Contains("student"))
						TestType = TestTypes.StudentAutomationPassthroughMode;

				EndTheTest = false;
				Passed = true;
				TestPassed = true;

				return new[] { activity, dataset };
			}
			catch (Exception e)
			{
				if (string.IsNullOrEmpty(Xml))
					_logger.LogToClient("XML: <EMPTY>", MachineName, true, true);
				else
					_logger.LogToClient("XML: " + Regex.Replace(Regex.Replace(Xml, "<", "{"), ">", "}"), MachineName, true, true);
				_logger.LogToClient(string.Format("Exception getting new job: {0}", e.Message), MachineName, true, true);
				_logger.LogToClient(e.StackTrace, MachineName, true, true);
				return new[] { string.Empty, string.Empty };
			}
		}

		/// <summary>
		///     Registers the device.
		/// </summary>
		public void RegisterDevice()
		{
			var url = Uri.EscapeUriString(string.Format("{0}/RegisterDevice/", RestService));

			var data = string.Format(
				"<Device xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><MACAddress>{0}</MACAddress><Name>{1}</Name><OperatingSystem>{3}</OperatingSystem><ClientVersion>{4}</ClientVersion><Platform>{2}</Platform></Device>",
				GetDeviceIdentifier(), MachineName, Platform, OperatingSystem, Version);
			var headers = new Dictionary<string, string>()
			{
				{"Content-Type", "application/xml; charset=utf-8"}
			};

			var restClient = _restClientFactory.Create(HttpVerb.POST, url, data, headers);
			_httpCount++;
			restClient.AddHeader("Accept", "application/xml");

			restClient.Execute().ContinueWith(RegisterDeviceDoneTask, TaskContinuationOptions.ExecuteSynchronously);
		}

		/// <summary>
		///     Registers the device done task.
		/// </summary>
		/// <param name="task">The task.</param>
		private void RegisterDeviceDoneTask(Task<RestResponse> task)
		{
			if (task.Result.IsSuccess)
			{
				var registerDoc = new XmlDocument();
				registerDoc.LoadXml(task.Result.Content);

				if (_machineName.ToLower() == "unknown")
					_machineName = registerDoc.GetElementsByTagName("Name")[0].InnerText;
				Lab = registerDoc.GetElementsByTagName("Lab").Count > 0 ? registerDoc.GetElementsByTagName("Lab")[0].InnerText : "Not Assigned to a Lab";
				Registered = registerDoc.GetElementsByTagName("Disabled")[0].InnerText.ToLower() == "true"
					? AutomationRegistering.Disabled
					: AutomationRegistering.Active;
			}
			else
				Registered = AutomationRegistering.Failed;
			_httpCount--;
		}


		/// <summary>
		///     Gets the name of the machine.
		/// </summary>
		/// <param name="platform">The platform.</param>
		public void GetMachineName(string platform)
		{
			var url = Uri.EscapeUriString(string.Format("{0}/GetMachineName/{1}", RestService, platform));

			var restClient = _restClientFactory.Create(HttpVerb.GET, url);
			_httpCount++;
			restClient.Execute().ContinueWith(GetMachineDoneTask, TaskContinuationOptions.ExecuteSynchronously);

			if (Verbose)
				_logger.Debug("GetMachineName");
		}

		/// <summary>
		///     Gets the device identifier.
		/// </summary>
		public string GetDeviceIdentifier()
		{
			var deviceIdentifier = _preferences.GetString("AutomationID");

			if (!String.IsNullOrEmpty(deviceIdentifier))
				return deviceIdentifier;

			try
			{
#if UNITY_EDITOR || UNITY_WEBGL || UNITY_STANDALONE_CHROMEBOOK
				deviceIdentifier = System.Guid.NewGuid().ToString();
#else
                deviceIdentifier = SystemInfo.deviceUniqueIdentifier;

                if (String.IsNullOrEmpty(deviceIdentifier) ||
                    deviceIdentifier.ToLower() == "na" ||
                    deviceIdentifier.ToLower() == "n/a")
                {
                    deviceIdentifier = System.Guid.NewGuid().ToString();
                }
#endif
			}
			catch
			{
				deviceIdentifier = System.Guid.NewGuid().ToString();
			}

			_preferences.SetString("AutomationID", deviceIdentifier);

			return deviceIdentifier;
		}

		/// <summary>
		///     Gets the machin done task.
		/// </summary>
		/// <param name="task">The task.</param>
		private void GetMachineDoneTask(Task<RestResponse> task)
		{
			HaveMachineName = true;

			if (task.Result.IsSuccess)
			{
				var doc = new XmlDocument();
				doc.LoadXml(task.Result.Content);
				_machineName = doc.GetElementsByTagName("Name")[0].InnerText;
			}
			else
				_machineName = task.Result.Content;
			_httpCount--;
		}

		/// <summary>
		///     Gets the name of the machine.
		/// </summary>
		/// <returns></returns>
		public string GetMachineName()
		{
			return _machineName;
		}

		/// <summary>
		///     Gets the automation script.
		/// </summary>
		public void GetAutomationScript()
		{
			HaveJob = false;
			Xml = string.Empty;
			var softwareVersion = Version;

			if (softwareVersion.Contains(" "))
			{
				var versionChunks = softwareVersion.Split(' ');
				softwareVersion = versionChunks[0];
			}

			var url =
				Uri.EscapeUriString(string.Format("{0}/GetTest/{3}/{1}/{2}/{4}/{5}", RestService, MachineName,
					OperatingSystem.Replace("/", "-").Replace("\\", "-"), Platform, softwareVersion, _dateTime.Now.ToString("yyyyMMddhhmmssnn")));

			_url = url;
			var restClient = _restClientFactory.Create(HttpVerb.GET, url);
			_httpCount++;
			restClient.Execute().ContinueWith(GetTestDoneTask, TaskContinuationOptions.ExecuteSynchronously);

			if (Verbose)
				_logger.Debug("GetAutomationScript");
		}

		/// <summary>
		///     Gets the test done task.
		/// </summary>
		/// <param name="task">The task.</param>
		private void GetTestDoneTask(Task<RestResponse> task)
		{
			Xml = task.Result.IsSuccess
				? task.Result.Content
				: string.Format("{0} : {1} : {2}", task.Result.ErrorDetails, task.Result.StatusCode, _url);
			HaveJob = true;
			_httpCount--;
		}

		/// <summary>
		///     Posts the final result.
		/// </summary>
		/// <param name="passed">if set to <c>true</c> [passed].</param>
		public void PostFinalResult(bool passed)
		{
			if (Controller != null && Controller.IsMouseButtonPressed(0))
				Controller.ReleaseMouseButton(0, false);

			if (TestPassed == false || passed == false)
			{
				TestPassed = false;
				passed = false;
			}

			if ((TestType & TestTypes.SequenceMode) == TestTypes.SequenceMode)
			{
				Info(_currentActivity.GetType() + "," + _currentActivity.DataSet + " " + (passed ? "Passed" : "Failed"));
				return;
			}

			if (Connected && !_finalReport)
			{
				_finalReport = true;
				if (passed)
				{
					Info("**** Automation Test Passed ****");
					if (Verbose)
						_logger.Debug("PostFinalResult Pass");
				}
				else
				{
					Error("**** Automation Test FAILED ****");
					if (Verbose)
						_logger.Debug("PostFinalResult FAIL");
				}
				if (IsTestDone)
				{
					var uri =
						Uri.EscapeUriString(string.Format("{0}/result/{1}/{2}", RestService, _jobId, passed ? PASS : FAILED));

					var data =
						string.Format(
							"<TestDone xmlns=\"http://tempuri.org/\"><jobID>{0}</jobid><content>{1}</content></TestDone>", _jobId,
							passed ? PASS : FAILED);

					var headers = new Dictionary<string, string>()
					{
						{"Content-Type", "application/xml; charset=utf-8"}
					};

					var restClient = _restClientFactory.Create(HttpVerb.POST, uri, data, headers);
					_httpCount++;
					restClient.AddHeader("Accept", "application/xml");

					restClient.Execute().ContinueWith(TestDoneTask, TaskContinuationOptions.ExecuteSynchronously);

					if (TestType == TestTypes.StudentAutomationPassthroughMode)
					{
						if (!_currentActivity.ToString().Contains(_expectedActivity))
						{
							EndTest = true;
							PersistentAutomationData = GetAutomationData();
						}
					}
					else
						TestType = TestTypes.None;
				}
				else
				{
					Info("Moving on to next test mode");
				}
			}
		}

		/// <summary>
		///     Verifies the scoring.
		/// </summary>
		/// <param name="passed">if set to <c>true</c> [passed].</param>
		/// <returns></returns>
		private bool VerifyScoring(bool passed)
		{
			bool outputPass = passed;

			if (_sequenceDataProvider != null)
			{
				var maseteryScoring = _sequenceDataProvider.MasteryScores;
				var percentageScoring = _sequenceDataProvider.PercentageScores;

				if ((_scoringLimiter & AutomationScoring.SkipMasteryScore) == AutomationScoring.SkipMasteryScore)
				{
					Info("Mastery Verification Disabled");
				}
				else if (maseteryScoring != null && maseteryScoring.Count > 0)
				{
					Info("Mastery Data");
					foreach (var score in maseteryScoring)
					{
						Info(score.Key + " - " + score.Value);
						if (TestMode == TestModes.AllCorrect)
						{
							if (score.Value == false)
							{
								Error(score.Key + " not mastered in all correct mode");
								outputPass = false;
							}
						}

						if (TestMode == TestModes.AllIncorrect)
						{
							if (score.Value == true)
							{
								Error(score.Key + " marked mastered in all incorrect mode");
								outputPass = false;
							}
						}
					}
				}
				else
				{
					Info("No Mastery Data");
				}

				if ((_scoringLimiter & AutomationScoring.SkipPercentageScore) == AutomationScoring.SkipPercentageScore)
				{
					Info("Percentage Scoring Disabled");
				}
				else if (percentageScoring != null && percentageScoring.Count > 0)
				{
					Info("Percentage Scores");

					foreach (var score in percentageScoring)
					{
						Info(score.Key + " - " + score.Value.NumCorrect + "/" + score.Value.NumPossible);

						if (TestMode == TestModes.AllCorrect)
						{
							if (score.Value.NumCorrect != score.Value.NumPossible)
							{
								Error("All Correct Mode did not have all the questions answered correct: " + score.Value.NumCorrect + " != " + score.Value.NumPossible);
								outputPass = false;
							}
						}

						int allInCorrectExpected = 0;
						if (TestMode == TestModes.AllIncorrect && (_scoringLimiter & AutomationScoring.SkipAllIncorrectNumCorrectScore) == AutomationScoring.SkipAllIncorrectNumCorrectScore)
						{
							Info("Half correct check for AllIncorrect mode Enabled");
							allInCorrectExpected = score.Value.NumPossible / 2;
						}

						if (TestMode == TestModes.AllIncorrect)
						{
							if (score.Value.NumCorrect != allInCorrectExpected)
							{
								Error("All Incorrect Mode had correct answers: " + score.Value.NumCorrect + " != " + allInCorrectExpected);
								outputPass = false;
							}
						}

						if (score.Value.Responses != null)
						{
							foreach (var resp in score.Value.Responses)
							{
								Info("Question: " + resp.QuestionNumber + " Attempt: " + resp.AttemptNumber + " Response: " + resp.Response);
							}
						}
						else
						{
							Info("No Responses.");
						}
					}
				}
				else
				{
					Info("No Percentage Scoring Data");
				}
			}
			else
			{
				Warning("No Sequence Data Provider:  Unable to verify scoring");
			}

			return outputPass;
		}

		/// <summary>
		///     Posts the done task.
		/// </summary>
		/// <param name="task">The task.</param>
		private void PostDoneTask(Task<RestResponse> task)
		{
			_httpCount--;
			if (!task.Result.IsSuccess)
				Error(string.Format("Error posting log data: {0}", task.Result.ErrorDetails));
			else if (Verbose)
				_logger.Debug(string.Format("Post done ({0})", task.Result.Content));
		}

		/// <summary>
		///     Tests the done task.
		/// </summary>
		/// <param name="task">The task.</param>
		private void TestDoneTask(Task<RestResponse> task)
		{
			_httpCount--;

			if (Connected)
				_logger.Debug(string.Format("Test Done ({0})", task.Result.Content));
		}

		/// <summary>
		///     Setups the automation.
		/// </summary>
		/// <param name="activity">The activity.</param>
		/// <param name="setupTimeOutEvent"></param>
		public void SetupAutomation(Activity activity, bool setupTimeOutEvent = true)
		{
			var activityName = activity.GetType().Name;

			if (activityName.Contains("__") && activity.ActivitySpecific != null && !activity.ActivitySpecific.ContainsKey("Mode"))
			{
				var mode = Regex.Split(activityName, "__")[1];

				switch (mode)
				{
					case "FindAWord":
						activity.ActivitySpecific.Add("Mode", "FindWord");
						break;
				}
			}

			_currentActivity = activity;
			_currentDataSet = activity.DataSet;
			_activityStarted = _dateTime.Now;
			IsActive = true;
			EndTest = false;

			if (_deviceUtilites != null)
				_deviceUtilites.PreventSleep();

			var activitySpecificData = string.Empty;
			if (activity != null && activity.ActivitySpecific != null)
			{
				foreach (var model in activity.ActivitySpecific)
					activitySpecificData += string.Format("({0},{1}) ", model.Key, model.Value);

				ParseAutomationData(activity.ActivitySpecific);
			}

			Info(string.Format("Seting up Activity: {0} - {1} - {2}", activity.GetType(), activity.DataSet, activitySpecificData));

			if(setupTimeOutEvent)
			{
				Info("Wiring up TimeOut Event");
				activity.TimeOutManager.TimedOut += TimeOutManager_TimedOut;
			}


			if ((TestType & TestTypes.StudentAutomationPassthroughMode) == TestTypes.StudentAutomationPassthroughMode)
			{
				if (PersistentAutomationData == null)
					PersistentAutomationData = GetAutomationData();

				if (activity.ActivitySpecific.ContainsKey(TEST) && activity.ActivitySpecific[TEST] == "end")
				{
					if (activity.ActivitySpecific.ContainsKey("FailureError"))
					{
						Error(activity.ActivitySpecific["FailureError"]);
						Passed = false;
						EndTest = true;
						PersistentAutomationData = null;
					}
				}
			}

			SetTestMode(activity.ActivitySpecific);

			if(_currentActivity != null && !_currentActivity.ToString().Contains("AutomationClientMenu")
				&& _currentActivity.ActivitySpecific != null && _currentActivity.ActivitySpecific.ContainsKey(TEST))
				_currentTestMode = _currentActivity.ActivitySpecific[TEST];

			if (MachineName.ToLower() != "unknown")
				LogSystemToClientDb();
		}

		public void LogSystemToClientDb()
		{
			if (_detector.IsGUIMode)
				_logger.LogToClientDb(MachineName, _currentActivity.ActivityName, _currentDataSet, TestMode.ToString(), Version,
					AutomationClientMenu.ActivitiesLaunched == 0, AutomationClientMenu.Manualmode, LogFileName,
					TestType.ToString(), logtohttp: true, logtounity: true);
		}

		/// <summary>
		/// Unwires the time out event.
		/// </summary>
		/// <param name="activity">The activity.</param>
		public void UnwireTimeOutEvent(Activity activity)
		{
			Info("Removing TimeOut Event");
			activity.TimeOutManager.TimedOut -= TimeOutManager_TimedOut;
		}

		/// <summary>
		///     Cleans up previous test.
		/// </summary>
		public void CleanUpPreviousTest(bool result = false)
		{
			if (result == false)
				Error("Activity Timed Out.  Ending");
			else
				Info("Activity Timed Out but Passing");
			PostFinalResult(result);
		}

		/// <summary>
		///     Times the out manager_ timed out.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="TimedOutEventArgs" /> instance containing the event data.</param>
		private void TimeOutManager_TimedOut(object sender, TimedOutEventArgs e)
		{
			_currentActivity.TimeOutManager.TimedOut -= TimeOutManager_TimedOut;
			Error("Activity Timed out: TimeOut Manager");
			Warning(string.Format("Activity State: {0}", _currentActivity.StateManager.State));
			Warning(string.Format("Activity Interaction: {0}", _currentActivity.StateManager.Interaction));
			Warning(string.Format("Automation State: {0}", State));
			Passed = false;
			TimedOut = true;
			EndTest = true;
			ExitTest();
		}

		/// <summary>
		///     Logs the memory.
		/// </summary>
		/// <param name="post">The post.</param>
		public void LogMemory(string post)
		{
		}

		/// <summary>
		///     Logs the activity error.
		/// </summary>
		/// <param name="e">The e.</param>
		/// <param name="state">The state.</param>
		/// <param name="interaction">The interaction.</param>
		public void LogActivityError(Exception e, int state, int interaction)
		{
			Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", state, interaction,
				e.Message));
			Error(e.StackTrace);
			Passed = false;
			EndTest = true;
		}

		/// <summary>
		///     Logs the automation error.
		/// </summary>
		/// <param name="e">The e.</param>
		/// <param name="state">The state.</param>
		/// <param name="interaction">The interaction.</param>
		public void LogAutomationError(Exception e, int state, int interaction)
		{
			Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", state, interaction,
				e.Message, State));
			Error(e.StackTrace);
			Passed = false;
			EndTest = true;
		}

		/// <summary>
		///     Images the compare done task.
		/// </summary>
		/// <param name="task">The task.</param>
		private void ImageCompareDoneTask(Task<RestResponse> task)
		{
			string message;

			if (task.Result.IsSuccess && !string.IsNullOrEmpty(task.Result.Content))
			{
				var data = System.Text.Encoding.UTF8.GetBytes(task.Result.Content);
				var ms = new MemoryStream(data);

				using (var reader = new BsonReader(ms))
				{
					var serializer = new JsonSerializer();
					var response = serializer.Deserialize<CompareImageResponse>(reader);
					message = response.Value;
				}

				Info(string.Format("ImageCompareDone {0}", message));
			}
			else
			{
				message = string.Format("Status Code: {0} Error: {1}", task.Result.StatusCode, task.Result.ErrorDetails);
			}

			if (_imageCompareCallback != null)
				_imageCompareCallback(message);
			_httpCount--;
		}

		/// <summary>
		///     Compares the image.
		/// </summary>
		/// <param name="image">Byte array of the image png.</param>
		/// <param name="expectedList">Possible good image files that the result can be compared to</param>
		/// <param name="activity">Activity to store image</param>
		/// <param name="dataset">Dataset to store image</param>
		/// <param name="customProcessor">
		///     The custom processor.  If null, it uses the default google compare autoChecker.htm.
		///     Otherwise, it points to custom function.
		/// </param>
		/// <param name="colortolerance">The color tolerance.</param>
		/// <param name="pixeltolerance">The pixeltolerance.</param>
		public void CompareImage(byte[] image, List<string> expectedList, string activity, int dataset,
			Action<string> customProcessor = null, int colortolerance = 5, float pixeltolerance = 0)
		{
			if (!_detector.IsGUIMode)
			{
				_logger.Info("Not GUIMode.  Screenshots Disabled.");
				if (customProcessor != null)
					customProcessor("Screenshots Disabled");
				return;
			}

			if (_preferences.GetBoolean("LogOnScreen"))
			{
				_logger.Info("OnScreenLogger Enabled.  Screenshots Disabled.");
				if (customProcessor != null)
					customProcessor("Screenshots Disabled");
				return;
			}

			if (Connected)
			{
				_imageCompareCallback = customProcessor;

				string expected = string.Empty;

				if (expectedList.Any())
				{
					expected = expectedList.Aggregate(expected,
						(current, exp) => current + (exp + ","));

					expected = expected.Substring(0, expected.Length - 1);
				}

				var imageCompare = new CompareImageModel
				{
					Activity = activity,
					ColorTolerance = colortolerance,
					Dataset = dataset,
					Expected = expected,
					Image = string.Empty,
					ImageBytes = image,
					PixelTolerance = pixeltolerance,
					Platform = Platform,
					Type = "image"
				};

				// put the compare object into a bson stream and post it.
				var ms = new MemoryStream();

				using (var bsonWriter = new BsonWriter(ms))
				{
					var serializer = new JsonSerializer();
					serializer.Serialize(bsonWriter, imageCompare);
				}

				var headers = new Dictionary<string, string>()
				{
					{"Content-Type", "application/bson"},
					{"Accept", "application/bson"}
				};

				var uri = Uri.EscapeUriString(string.Format("{0}/CompareImage", RestService));

				var restClient = _restClientFactory.Create(HttpVerb.POST, uri, ms.ToArray(), headers);
				_httpCount++;

				restClient.Execute().ContinueWith(ImageCompareDoneTask, TaskContinuationOptions.ExecuteSynchronously);

				if (Verbose)
					_logger.Debug("CompareImage Posted");
			}
			else
			{
				if (customProcessor != null)
					customProcessor("Not Connected to Automation Server");
			}
		}



		/// <summary>
		/// Takes the screenshot.
		/// </summary>
		/// <param name="completeAction">The complete action.</param>
		/// <param name="rect">The rect.</param>
		public void TakeScreenshot(Action<byte[]> completeAction, Rect? rect = null)
		{
			if (!_detector.IsGUIMode)
			{
				completeAction(null);
				return;
			}

			TakeScreenshotWithUnity(completeAction, rect);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Takes the screenshot with unity.
		/// </summary>
		/// <param name="completeAction">The complete action.</param>
		/// <param name="rect">The rect.</param>
		private void TakeScreenshotWithUnity(Action<byte[]> completeAction, Rect? rect = null)
		{
			if (Verbose)
				Info("Setting up to take screenshot");

			var screenshot = new AutomationScreenshot();
			screenshot.ScreenshotCompleted += ss_ScreenshotCompleted;
			screenshot.TakeScreenshot(completeAction, rect);
		}

		/// <summary>
		///     Gets the name of the activity.
		/// </summary>
		/// <param name="activity">The activity.</param>
		/// <returns></returns>
		private string GetActivityName(Activity activity)
		{
			if (activity == null)
				return "null";
			var active = activity.ToString();
			var t = active.Split('.');
			if (t.Length > 1)
				return t[t.Length - 1];

			return activity.GetType().ToString();
		}

		/// <summary>
		///     Cleans up.
		/// </summary>
		public void ClearCurrentActivity()
		{
			if (_currentActivity != null)
				_currentActivity.Dispose();

			_currentActivity = null;
		}

		public void TakeAndUploadFailureScreenshot()
		{
		}

		/// <summary>
		/// Handles the ScreenshotCompleted event of the ss control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="ScreenshotEventArgs"/> instance containing the event data.</param>
		private void ss_ScreenshotCompleted(object sender, ScreenshotEventArgs e)
		{
			if (Verbose)
				Info("Cleaning up screenshot in Automation.cs");
			var ssProcess = e.ScreenshotObject as AutomationScreenshotProcess;
			if (ssProcess != null)
				ssProcess.ScreenshotCompleted -= ss_ScreenshotCompleted;
		}
		#endregion


		#region Properties

		/// <summary>
		///     Gets the test order.
		/// </summary>
		/// <value>
		///     The test order.
		/// </value>
		public TestModes[] TestOrder
		{
			get { return _testOrder; }
			private set
			{
				_testOrder = (TestType & TestTypes.SequenceMode) == TestTypes.SequenceMode ? SequenceTestMode : value;
			}
		}

		/// <summary>
		///     Gets or sets the test mode.
		/// </summary>
		/// <value>
		///     The test mode.
		/// </value>
		public TestModes TestMode { get; set; }

		/// <summary>
		///     Gets a value indicating whether this instance is test done.
		/// </summary>
		/// <value>
		///     <c>true</c> if this instance is test done; otherwise, <c>false</c>.
		/// </value>
		private bool IsTestDone
		{
			get
			{
				if (TestOrder == null)
					return true;

				return TestOrder[TestOrder.Length - 1] == TestMode;
			}
		}

		#endregion

		#region Private Methods and Operators

		/// <summary>
		///     Sets the test mode.
		/// </summary>
		/// <param name="testMode">The test mode.</param>
		private void SetTestMode(Dictionary<string, string> testMode)
		{
			// No matter what the case, set the availble test modes that
			// this game has available.


			var availableTestModes = new List<TestModes>();
			var activityModes =
				_currentActivity.GetType().GetCustomAttributes(typeof(AutomationModeAttribute), false).Cast<AutomationModeAttribute>();

			if (activityModes.Any())
			{
				foreach (var activityMode in activityModes)
				{
					if (activityMode.Datasets == null || activityMode.Datasets.Contains(_currentDataSet))
					{
						if (activityMode.IsGUIMode)
						{
							availableTestModes.Add(activityMode.TestMode);
						}
					}
				}
			}

			availableTestModes.Sort();

			if (availableTestModes.Count == 0)
				availableTestModes.Add(TestModes.AllCorrect);

			_testOrder = availableTestModes.ToArray();

			// if this is sequence/client server mode, we should have a SequenceTestMode
			// If so, we set the mode to the sequence mode based on TestType.
			if ((TestType & TestTypes.SequenceMode) == TestTypes.SequenceMode)
			{
				TestMode = SequenceTestMode != null
					? SequenceTestMode[0]
					: TestOrder != null ? TestOrder[0] : TestModes.SequenceSigleActivity;
				TestOrder = new[] { TestMode };
			}
			else if ((TestType & TestTypes.StudentAutomationPassthroughMode) == TestTypes.StudentAutomationPassthroughMode)
			{
				TestMode = TestModes.AllCorrect;
				if (Script.ContainsKey("mode"))
				{
					TestMode = (TestModes)Enum.Parse(typeof(TestModes), Script["mode"].ToString());
				}
				TestOrder = new[] { TestMode };
			}
			else
			{
				TestMode = TestOrder != null ? TestOrder[0] : TestModes.SequenceSigleActivity;
				// "end" names no mode: it marks a sequence test's return leg, as the loader reads it.
				if (testMode != null && testMode.ContainsKey(TEST) && testMode[TEST] != "end")
					TestMode = (TestModes)Enum.Parse(typeof(TestModes), testMode[TEST]);
			}
			
			Info(string.Format("Setting TestMode to {0}.", TestMode.ToString() ?? "NotSet"));
		}

		/// <summary>
		///     Determines whether [is there more to run].
		/// </summary>
		/// <returns>
		///     <c>true</c> if [is there more to run]; otherwise, <c>false</c>.
		/// </returns>
		private bool IsThereMoreToRun()
		{
			if (TestOrder != null && TestMode != TestOrder[TestOrder.Length - 1])
				return true;

			return false;
		}

		/// <summary>
		///     Automations the get next activity.
		/// </summary>
		/// <returns></returns>
		private string AutomationGetNextActivity()
		{
			var nextActivity = string.Empty;

			if (IsThereMoreToRun() && !TimedOut)
			{
				nextActivity = GetActivityName(_currentActivity);
				if (_currentActivity.ActivitySpecific.ContainsKey("Auto-FastMode"))
				{
					SetActivitySpecificData("Auto-FastMode", _currentActivity.ActivitySpecific["Auto-FastMode"]);
				}
			}
			else
			{
				if ((TestType & TestTypes.SequenceMode) != TestTypes.SequenceMode)
					nextActivity = ParentActivity;
				else
				{
					_additionalActivitySpecificData[TEST] = "end";
					nextActivity = "Test_Sequence";
				}
			}

			Info(string.Format("Test is complete.  Running {0}", nextActivity));

			return nextActivity;
		}

		/// <summary>
		///     Gets the next dataset.
		/// </summary>
		/// <returns></returns>
		private int GetNextDataset()
		{
			if (IsThereMoreToRun())
				return _currentActivity.DataSet;
			return 0;
		}

		/// <summary>
		///     Sets the activity specific data.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		public void SetActivitySpecificData(string key, string value)
		{
			if (_additionalActivitySpecificData.ContainsKey(key))
			{
				_additionalActivitySpecificData[key] = value;
			}
			else
			{
				_additionalActivitySpecificData.Add(key, value);
			}
		}

		/// <summary>
		///     Gets the next activity specific.
		/// </summary>
		/// <returns></returns>
		private Dictionary<string, string> GetNextActivitySpecific()
		{
			var outData = GetAutomationData();

			if (IsThereMoreToRun() && !TimedOut)
			{
				for (var index = 0; index < TestOrder.Length; index++)
				{
					if (TestOrder[index] == TestMode)
					{
						Info(string.Format("Running: {0}-{1} ({2},{3})", GetActivityName(_currentActivity),
							_currentActivity.DataSet, TEST, TestOrder[index + 1]));
						outData[TEST] = TestOrder[index + 1].ToString();
						if (_additionalActivitySpecificData.Count > 0)
						{
							foreach (var additional in _additionalActivitySpecificData)
								outData.Add(additional.Key, additional.Value);
							_additionalActivitySpecificData.Clear();
						}

						if (TestOrder[index + 1] == TestModes.PreContains || TestOrder[index + 1] == TestModes.PreEndsWith)
							outData.Add("Segment", "Pre");
						else if (TestOrder[index + 1] == TestModes.MidContains || TestOrder[index + 1] == TestModes.MidEndsWith)
							outData.Add("Segment", "Mid");
						else if (TestOrder[index + 1] == TestModes.PostContains || TestOrder[index + 1] == TestModes.PostEndsWith)
							outData.Add("Segment", "End");

						return outData;
					}
				}
			}

			if (_additionalActivitySpecificData.ContainsKey(TEST) && _additionalActivitySpecificData[TEST].Equals("end"))
			{
				_additionalActivitySpecificData.Clear();
				outData[TEST] = "end";
				return outData;
			}

			outData.Add("previous", string.Format("{0},{1},{3} {2}", GetActivityName(_currentActivity), _currentActivity.DataSet,
				TestPassed ? "Passed" : "Failed", TestMode));

			return outData;
		}
		#endregion

		#region Script Methods

		/// <summary>
		///     Parses the script text.
		/// </summary>
		/// <param name="script">The script.</param>
		/// <returns></returns>
		public Dictionary<string, object> ParseScriptText(string script)
		{
			_commandList = new Dictionary<string, object>();
			if (Verbose)
				_logger.Debug(string.Format("Parsing Script file"));

			foreach (var currentCommand in Regex.Split(script, "\r\n"))
			{
				if (!currentCommand.Contains("="))
					continue;

				var splitCommand = Regex.Split(currentCommand, "=");

				if (_commandList.ContainsKey(splitCommand[0]))
				{
					_commandList[splitCommand[0]] = splitCommand[1];
					if (Verbose)
						Info(string.Format("Updating {0} to {1} in command dictionary", splitCommand[0], splitCommand[1]));
				}
				else
				{
					_commandList.Add(splitCommand[0], splitCommand[1]);
					if (Verbose)
						Info(string.Format("Adding {0} {1} to command dictionary", splitCommand[0], splitCommand[1]));
				}
			}

			return _commandList;
		}

		/// <summary>
		///     Gets the answer.
		/// </summary>
		/// <param name="str">The string.</param>
		/// <returns></returns>
		public bool GetAnswer(string str)
		{
			if (Script.ContainsKey(str))
				return bool.Parse(Script[str].ToString());
			if (Verbose)
				_logger.Debug("Command not found.  Returning default answer.");
			if (Script.ContainsKey(DEFAULT))
				return bool.Parse(Script[DEFAULT].ToString());
			return true;
		}

		/// <summary>
		///     Checks to end activity.
		/// </summary>
		/// <returns></returns>
		public bool CheckToEndActivity()
		{
			// Fail test, if activity takes more than 30 minutes to run, or is otherwise stuck.
			if (_activityStarted.AddMinutes(ActivityTimeout) <= _dateTime.Now)
			{
				var currentMin = (int)(_dateTime.Now - _activityStarted).TotalMinutes;
				_logger.Error("Activity has been running for " + currentMin + " minutes.  Timed Out.");
				EndTest = true;
			}

			// Add check to make sure http is not in progress - let http finish first
			if (!IsHTTPProcessing && EndTest && !_finalReport)
			{
				PostFinalResult(Passed);
			}

			if (_letsGoCalled)
				return false;

			return EndTest;
		}

		/// <summary>
		///     Exits the test.
		/// </summary>
		private void ExitTest()
		{
			if (!_letsGoCalled)
			{
				Controller.DisableAutomation();


				if (_interrupter != null)
				{
					_interrupter.Dispose();
					_interrupter = null;
				}

				if (PersistentAutomationData != null)
				{
					PersistentAutomationData = GetNextActivitySpecific();
				}

				EndTheTest = true;

				_currentActivity.LetsGo(AutomationGetNextActivity(), GetNextDataset(), GetNextActivitySpecific());
                _letsGoCalled = true;
			}
		}

		/// <summary>
		///     Lets the go.
		/// </summary>
		public void LetsGo()
		{
			if (!_letsGoCalled)
			{
				_letsGoCalled = true;
				_currentActivity.LetsGo();
			}
		}

		/// <summary>
		///     Automations the lets go.
		/// </summary>
		/// <param name="activity">The activity.</param>
		public void AutomationLetsGo(Activity activity)
		{
			if (activity.RewardManager.NeedToDisplayRewards && !_firstLetsGoDone)
			{
				if (!IsHTTPProcessing)
					if (activity.NavBar.IsButtonEnabled(NavBarButton.LetsGo))
						if (!_firstLetsGoDone)
							if (activity.NavBar.GetButtonSprite(NavBarButton.LetsGo).ScreenLocation.X < 750 &&
							    !Controller.IsMouseButtonPressed(0))
							{
								Controller.ClickOnSprite(activity.NavBar.GetButtonSprite(NavBarButton.LetsGo));
							}
							else
							{
								if (Controller.IsMouseButtonPressed(0))
								{
									_firstLetsGoDone = true;
									Controller.ReleaseMouseButton(0, true);
								}
							}
			}
			else
			{
				var currentActivity = GetActivityName(activity);

				if (currentActivity.ToLower() == "test_preandplacementtest")
				{
					ExitTest();
				}

				if (!IsHTTPProcessing)
				{
					if (_firstLetsGoDone && activity.NavBar.IsButtonEnabled(NavBarButton.LetsGo) && !activity.RewardManager.NeedToDisplayRewards)
					{
						LetsGo(activity);
					}
					else if (!_firstLetsGoDone)
					{
						LetsGo(activity);
					}
				}
			}
		}

		/// <summary>
		///     Lets the go.
		/// </summary>
		/// <param name="activity">The activity.</param>
		public void LetsGo(Activity activity)
		{
			if (_logger != null && !IsHTTPProcessing)
				ExitTest();
			else if (activity != null)
			{
				if (activity.StateManager != null)
				{
					activity.StateManager.RepeatInteraction();
				}
			}
		}

		/// <summary>
		///     Gets a value indicating whether this instance is HTTP processing.
		/// </summary>
		/// <value>
		///     <c>true</c> if this instance is HTTP processing; otherwise, <c>false</c>.
		/// </value>
		public bool IsHTTPProcessing
		{
			get { return !((_httpCount == 0) && _logger.IsLoggingDone); }
		}

		public void PreviousState()
		{
			var savedState = State;
			State = _previousState;
			_previousState = savedState;
		}

		/// <summary>
		///     Gets the automation data.
		/// </summary>
		/// <returns></returns>
		public Dictionary<string, string> GetAutomationData()
		{
			var outData = new Dictionary<string, string>
			{
				{"auto-memory1", _memoryUsageHeapSize.ToString()},
				{"auto-memory2", _memoryUsageHeapUsed.ToString()},
				{"auto-testcaseid", TestCaseID.ToString()},
				{"auto-jobid", _jobId.ToString()},
				{"auto-logfile", _logFileName},
				{"auto-timedout", TimedOut.ToString()},
				{"auto-teststarted", TestStarted.ToString()},
				{"auto-port", Port.ToString()},
				{"auto-connected", Connected.ToString()},
				{"auto-testpassed", TestPassed.ToString()},
				{"auto-preengine", PreviousEngine},
				{"auto-testtype", TestType.ToString()},
			};

			if (!string.IsNullOrEmpty(_currentTestMode))
				outData[TEST] = _currentTestMode;

			if (Script != null)
			{
				var index = 0;
				foreach (var script in Script)
				{
					outData.Add(string.Format("auto-script{0}", index), string.Format("{0}={1}", script.Key, script.Value));
					index++;
				}
			}

			if (SequenceTestMode != null)
			{
				for (var index = 0; index < SequenceTestMode.Length; index++)
				{
					outData.Add(string.Format("auto-testmode{0}", index), SequenceTestMode[index].ToString());
				}

				for (var index = 0; index <= _sequenceHistory.Count; index++)
				{
					outData.Add(string.Format("auto-history{0}", index),
						index == _sequenceHistory.Count
							? string.Format("{0},{1},{2}", GetActivityName(_currentActivity), _currentDataSet, TestMode)
							: _sequenceHistory[index]);
				}
			}

			return outData;
		}

		/// <summary>
		///     Parses the automation data.
		/// </summary>
		/// <param name="activitySpecific">The activity specific.</param>
		private void ParseAutomationData(Dictionary<string, string> activitySpecific)
		{
			if (Script != null)
			{
				Script.Clear();
			}

			var localTestModes = new List<TestModes>();

			foreach (var data in activitySpecific)
			{
				if (data.Key.StartsWith("auto-"))
				{
					switch (data.Key)
					{
						case "auto-memory1":
							_memoryUsageHeapSize = long.Parse(data.Value);
							continue;

						case "auto-memory2":
							_memoryUsageHeapUsed = long.Parse(data.Value);
							continue;
						case "auto-jobid":
							_jobId = int.Parse(data.Value);
							continue;
						case "auto-testcaseid":
							TestCaseID = int.Parse(data.Value);
							continue;
						case "auto-logfile":
							_logFileName = data.Value;
							continue;
						case "auto-timedout":
							TimedOut = bool.Parse(data.Value);
							continue;
						case "auto-teststarted":
							TestStarted = DateTime.Parse(data.Value);
							continue;
						case "auto-port":
							Port = int.Parse(data.Value);
							continue;
						case "auto-connected":
							Connected = bool.Parse(data.Value);
							continue;
						case "auto-testpassed":
							TestPassed = bool.Parse(data.Value);
							continue;
						case "auto-preengine":
							PreviousEngine = data.Value;
							continue;
						case "auto-testtype":
							TestType = (TestTypes)Enum.Parse(typeof(TestTypes), data.Value);
							continue;
					}
					if (data.Key.Contains("auto-history"))
						_sequenceHistory.Add(data.Value);
					else if (data.Key.Contains("script"))
					{
						if (Script == null)
							Script = new Dictionary<string, object>();
						var v = Regex.Split(data.Value, "=");

						Script.Add(v[0], v[1]);

						if (data.Value.StartsWith("ExpectedActivity="))
						{
							_expectedActivity = data.Value.Substring(17);
						}
						if (data.Value.StartsWith("ExpectedDataset="))
						{
							_expectedDataset = data.Value.Substring(16);
						}
					}
					else if (data.Key.Contains("testmode"))
						localTestModes.Add((TestModes)Enum.Parse(typeof(TestModes), data.Value));
					else
					{
						Warning(string.Format("Unknown automation entry: {0} {1}", data.Key, data.Value));
						continue;
					}
				}
				if (localTestModes.Count > 0)
				{
					SequenceTestMode = localTestModes.ToArray();

					if (localTestModes.Count == 1)
						TestMode = localTestModes[0];
				}
			}
		}

		/// <summary>
		///     Verifies the flow.
		/// </summary>
		/// <param name="state">The state.</param>
		/// <param name="interaction">The interaction.</param>
		public bool VerifyFlow(int state, int interaction)
		{
			bool returnValue = true;
			var key = string.Format("{0}.{1}", state, interaction);

			if (Flow.ContainsKey(key))
			{
				Flow[key] = true;
			}
			else
			{
				returnValue = false;
				Error(string.Format("Unexpected State.Interation: {0} in mode: {1}", key, TestMode));
			}
			return returnValue;
		}

		/// <summary>
		///     Verifies the flow at end.
		/// </summary>
		/// <param name="passed">if set to <c>true</c> [passed].</param>
		/// <returns></returns>
		public bool VerifyFlowAtEnd(bool passed)
		{
			bool outputPass = passed;
			Info("State Flow Validation");
			foreach (var v in Flow)
			{
				if (!v.Value)
				{
					Error(string.Format("Missed state: {0} in mode: {1}", v.Key, TestMode));
					outputPass = false;
				}
				else
				{
					Info(string.Format("Flow: {0} Mode: {1} True = Good", v.Key, TestMode));
				}
			}

			outputPass = VerifyScoring(outputPass);

			return outputPass;
		}

		#endregion

		#region Text Locations
		/// <summary>
		///     Gets the center of the first word of the given occurrence of textToFind, relative to
		///     the text. (-1, -1) when the text is not found.
		/// </summary>
		public Point GetCenterOfFirstWordWithin(IText mainText, string textToFind, int occurrence = 1)
		{
			// Phrases carry their punctuation (e.g. "open,"), which the layout keeps as words of
			// its own, so the punctuation is matched too.
			var words = mainText.GetOccurrencesForWordsInPhrase(textToFind, occurrence, true);
			if (words == null || words.Count == 0)
				return new Point(-1, -1);
			return GetCenterOfWord(mainText, words[0]);
		}

		/// <summary>
		///     Gets the center of the last word of the given occurrence of textToFind, relative to
		///     the text. (-1, -1) when the text is not found.
		/// </summary>
		public Point GetCenterOfLastWordWithin(IText mainText, string textToFind, int occurrence = 1)
		{
			var words = mainText.GetOccurrencesForWordsInPhrase(textToFind, occurrence, true);
			if (words == null || words.Count == 0)
				return new Point(-1, -1);
			return GetCenterOfWord(mainText, words[words.Count - 1]);
		}

		private static Point GetCenterOfWord(IText mainText, WordOccurrence word)
		{
			// Word occurrences are counted in lower case, so the text is searched ignoring case.
			var rects = mainText.GetTextRects(word.Word, word.Occurrence, 0, true);
			if (rects == null || rects.Length == 0)
				return new Point(-1, -1);
			return rects[0].Center;
		}
		#endregion

		#region logging voids
		/// <summary>
		///     Logs an informational message from a test.
		/// </summary>
		/// <param name="message">The message.</param>
		public void AutomationInfo(string message)
		{
			Info(message);
		}

		/// <summary>
		///     Infoes the specified message.
		/// </summary>
		/// <param name="message">The message.</param>
		private void Info(string message)
		{
			if (_detector.IsGUIMode && Platform.ToLower() != "unityeditor")
			{
				_logger.Info(message);
			}
			_consoleLogger.Info(message);
		}

		/// <summary>
		///     Errors the specified message.
		/// </summary>
		/// <param name="message">The message.</param>
		private void Error(string message)
		{
			if (_detector.IsGUIMode && Platform.ToLower() != "unityeditor")
			{
				_logger.Error(message);
			}
			_consoleLogger.Error(message);
		}

		/// <summary>
		///     Warnings the specified message.
		/// </summary>
		/// <param name="message">The message.</param>
		private void Warning(string message)
		{
			if (_detector.IsGUIMode && Platform.ToLower() != "unityeditor")
			{
				_logger.Warning(message);
			}
			_consoleLogger.Warning(message);
		}
		#endregion

		public void EmptyAutomationState(Action activityCall, int state, int interaction)
		{
			if (CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{

				try
				{
					activityCall();
				}
				catch (Exception e)
				{
					LogActivityError(e, state, interaction);
				}

				switch (interaction)
				{
					case 0:
						VerifyFlow(state, 0);
						break;
				}
			}
			catch (Exception e)
			{
				LogAutomationError(e, state, interaction);
			}
		}
	}
}
