using System;
using QuaviTix;
using UnityEngine;
using Imagine.Interface.Sprites;
using Imagine.Activities;
using System.Collections.Generic;
using Imagine.Interface.Attributes;
using Rect = UnityEngine.Rect;

namespace Imagine.Automation
{

    /// <summary>
    /// Interface for Imagine Automation Class
    /// </summary>
    public interface IAutomation
    {
        /// <summary>
        /// If automation is active
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// Id of the current test case
        /// </summary>
        int TestCaseID { get; set; }

        /// <summary>
        /// Job for the product mode
        /// </summary>
        string ProductModeJob { get; set; }

        /// <summary>
        /// Type of the current test
        /// </summary>
        TestTypes TestType { get; set; }

        /// <summary>
        /// If the test timed out
        /// </summary>
        bool TimedOut { get; set; }

        /// <summary>
        /// Time of test start
        /// </summary>
        DateTime TestStarted { get; set; }

        /// <summary>
        /// str[] for true or false
        /// First index is the state
        /// Second index is the interaction should be aswell, but we don't need to know the interaction in order so we just log it in order of appearance
        /// States marked as sequence gate use interaction 1 because there is only one interaction.
        /// </summary>
        Dictionary<String, bool> Flow { get; set; }

        /// <summary>
        /// Filename for logging the specific activity
        /// </summary>
        string LogFileName { get; set; }
        
        /// <summary>
        /// Data for each test case, more test cases can be added.
        /// data format is "<state_number>,<interaction_number>,<result(true/false)>"
        /// default the state/interation number is 0/0 
        /// </summary>
        Dictionary<String, object> Script { get; set; }
        
        /// <summary>
        /// Result of Test
        /// </summary>
        bool TestPassed { get; set; }
        
        /// <summary>
        /// If the application crashed from previous run
        /// </summary>
        string PreviousEngine { get; set; }

        /// <summary>
        /// Availible Test Modes
        /// </summary>
        TestModes[] SequenceTestMode { get; set; }
                
        /// <summary>
        /// Maximum time an automation state can take before it forces it's self into the next state or end sequence.
        /// </summary>
        int ActivityTimeout { get; set; }

        /// <summary>
        /// If the activity has passed.
        /// </summary>
        bool Passed { get; set; }
                
        /// <summary>
        /// End the test, the automation will stop running when it finds a state outside of the previous state.
        /// Used to end automation running early
        /// </summary>
        bool EndTest { get; set; }
        
        /// <summary>
        /// The controller 
        /// </summary>
        IAutomationControl Controller { get; set; }        
                
        /// <summary>
        /// History fo the current time in state and atempts
        /// </summary>
        List<string> GetHistory { get; }         
        
        /// <summary>
        /// The used heap size currently is 0 if snapshot is false
        /// </summary>
        long MemoryHeapSizeSS { get; }

       /// <summary>
       /// The memory that is used on the managed heap by the
       /// current process as of last garbage collection.
       /// </summary>
       long MemoryHeapUsedSS { get; }
        
        /// <summary>
        /// Has the automaton registered
        /// </summary>
        AutomationRegistering Registered { get; }
        
        /// <summary>
        /// Scoring limiter for faster testing
        /// </summary>
        AutomationScoring ScoringLimiter { get; set; }
        
        /// <summary>
        /// The used heap size of memory 
        /// </summary>
        long MemoryHeapSize { get; }

        /// <summary>
        /// The memory that is used on the managed heap by the
        /// current process as of last garbage collection.
        /// </summary>
        long MemoryHeapUsed { get; }

        /// <summary>
        /// How much has the memory usage changed in the time it has been on the activity
        /// </summary>
        long MemoryChange { get; }

        /// <summary>
        /// Change based on the last memory snap shot 
        /// </summary>
        long GetMemoryChangeSinceSnapSot { get; }
        
        /// <summary>
        /// Verbose logging during automation
        /// </summary>
        bool Verbose { get; set; }
        
        /// <summary>
        /// Xml representation of automation state
        /// </summary>
        string Xml { get; set; }
        
        /// <summary>
        /// Grab a screenshot of the current game view
        /// </summary>
        /// <param name="completeAction"></param>
        void TakeScreenshot(Action<byte[]> completeAction, Rect? rect = null);

        /// <summary>
        /// Snapshot the memory usage
        /// </summary>
        void SnapshotMemory();
        
        /// <summary>
        /// Get the available commands from the server
        /// </summary>
        /// <returns></returns>
        string[] GetAutomation();

        /// <summary>
        /// Current state the automation is in.
        /// </summary>
        int State { get; set; }
        
        /// <summary>
        /// Machine name
        /// </summary>
        string MachineName { get; }

        /// <summary>
        /// Operating  System of the device
        /// </summary>
        string OperatingSystem { get; }

        /// <summary>
        /// Platform of the device
        /// </summary>
        string Platform { get; }

        /// <summary>
        /// Version of the current code
        /// </summary>
        string Version { get; }

        /// <summary>
        /// If automaton is in sequence mode
        /// </summary>
        bool IsSequenceMode { get; }

        /// <summary>
        /// Test order for the automation.
        /// </summary>
        TestModes[] TestOrder { get; }

        /// <summary>
        /// Current test mode
        /// </summary>
        TestModes TestMode { get; }

        /// <summary>
        /// If we have a job for the automation or not.
        /// </summary>
        bool HaveJob { get; }

        /// <summary>
        /// If we have have a machine name assigned to us to pull from the database.
        /// </summary>
        bool HaveMachineName { get; }

        /// <summary>
        /// The Lab we are in to create the machine name.
        /// </summary>
        string Lab { get; }
        
        /// <summary>
        /// Sets the machine id
        /// </summary>
        /// <param name="platform"></param>
        void GetMachineName(string platform);

        /// <summary>
        /// Gets the current machine name
        /// </summary>
        /// <returns></returns>
        string GetMachineName();

        /// <summary>
        /// Gets the automation script
        /// </summary>
        void GetAutomationScript();

        /// <summary>
        /// Reports the overall outcome of the test. TestPassed and Passed hold results separately,
        /// so implementations decide which one this reflects.
        /// </summary>
        void PostFinalResult(bool pass);

        /// <summary>
        /// Prepares automation for an activity. The timeout event is wired by default; pass false
        /// when the caller manages timing itself, and pair a wired event with UnwireTimeOutEvent.
        /// </summary>
        void SetupAutomation(Activity activity, bool setupTimeOutEvent = true);

        /// <summary>
        /// Counterpart to SetupAutomation with setupTimeOutEvent true. Call it for the same
        /// activity so the timeout handler does not outlive it.
        /// </summary>
        void UnwireTimeOutEvent(Activity activity);

        /// <summary>
        /// Clears state left by an earlier test. The result defaults to false, so a cleanup that is
        /// not told otherwise records the earlier test as not passed.
        /// </summary>
        void CleanUpPreviousTest(bool result = false);

        /// <summary>
        /// Writes a memory entry tagged with the given text, alongside the heap figures exposed by
        /// this interface.
        /// </summary>
        void LogMemory(string post);

        /// <summary>
        /// Compares a captured image against a list of expected entries for one activity and
        /// dataset. Colour tolerance defaults to 5 and pixel tolerance to 0, so by default every
        /// pixel must be within that colour tolerance. customProcessor, when given, receives a
        /// string result.
        /// </summary>
        void CompareImage(byte[] image, List<string> expectedList, string activity, int dataset, Action<string> customProcessor = null, int coloertolerance = 5, float pixeltolerance = 0f);

        /// <summary>
        /// Captures the screen and sends it on when a test fails, so only call it on a failure
        /// path.
        /// </summary>
        void TakeAndUploadFailureScreenshot();

        /// <summary>
        /// Stores a key/value pair tied to the current activity, separate from Script and Flow.
        /// </summary>
        void SetActivitySpecificData(string key, string value);

        /// <summary>
        /// Verifies the state is correct
        /// </summary>
        /// <returns>True if we are in the correct state.</returns>
        bool GetAnswer(string str);

        /// <summary>
        /// Returns whether the running activity should now end, for example when EndTest or a
        /// timeout applies.
        /// </summary>
        bool CheckToEndActivity();

        /// <summary>
        /// Starts automation for the given activity. AutomationLetsGo takes the same argument, so
        /// use the one the call site expects.
        /// </summary>
        void LetsGo(Activity activity);

        /// <summary>
        /// True while an HTTP request is in flight. Callers that post results or fetch scripts
        /// should wait for this to clear.
        /// </summary>
        bool IsHTTPProcessing { get; }

        /// <summary>
        /// Steps State back by one state.
        /// </summary>
        void PreviousState();

        /// <summary>
        /// Returns the automation data as string pairs, unlike Script, which holds object values.
        /// </summary>
        Dictionary<String, string> GetAutomationData();

        /// <summary>
        /// Checks one state/interaction pair against Flow. VerifyFlowAtEnd checks the whole flow
        /// once the final pass/fail is known.
        /// </summary>
        bool VerifyFlow(int state, int interaction);
        bool VerifyFlowAtEnd(bool passed);


        /// <summary>
        /// Logs an informational automation message, as opposed to the error loggers below.
        /// </summary>
        void AutomationInfo(string message);


        /// <summary>
        /// Drops the reference to the current activity, so later calls must not assume one is set.
        /// </summary>
        void ClearCurrentActivity();


        /// <summary>
        /// Alternate entry point to LetsGo that takes the same activity argument.
        /// </summary>
        void AutomationLetsGo(Activity activity);


        /// <summary>
        /// Returns the identifier used for RegisterDevice and for matching this device to its
        /// records.
        /// </summary>
        string GetDeviceIdentifier();

        /// <summary>
        /// Registers this device. Registration status is exposed through Registered.
        /// </summary>
        void RegisterDevice();

        /// <summary>
        /// Sends system details such as OperatingSystem, Platform and MachineName to the client
        /// database.
        /// </summary>
        void LogSystemToClientDb();

        /// <summary>
        /// Turns script text into the same dictionary shape as the Script property.
        /// </summary>
        Dictionary<string, object> ParseScriptText(string script);


        /// <summary>
        /// Handler for a state/interaction pair that has no scripted work. The activity callback is
        /// still passed in so the flow can carry on.
        /// </summary>
        void EmptyAutomationState(Action activityCall, int state, int interaction);

        /// <summary>
        /// Error raised inside the activity itself, kept separate from LogAutomationError so
        /// failures can be told apart by source.
        /// </summary>
        void LogActivityError(Exception e, int state, int interaction);

        /// <summary>
        /// Error raised by the automation code rather than the activity under test.
        /// </summary>
        void LogAutomationError(Exception e, int state, int interaction);

        /// <summary>
        /// occurrence counts from 1, so the default of 1 targets the first match of textToFind.
        /// </summary>
        Point GetCenterOfFirstWordWithin(IText mainText, string textToFind, int occurrence = 1);

        /// <summary>
        /// Same as GetCenterOfFirstWordWithin, but it centres on the last word of the matched text.
        /// occurrence also counts from 1.
        /// </summary>
        Point GetCenterOfLastWordWithin(IText mainText, string textToFind, int occurrence = 1);

    
    }


}
