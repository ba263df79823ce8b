/*
 * Runs every AutomatedTest in the scene one after another, reloading the activity between tests,
 * and posts one overall result. Progress is kept in static fields so it carries over to the runner
 * created after a reload, while the per-instance counters start over. Update waits 30 frames,
 * collects the test names on the first pass, starts the test at _testIndex and enforces a time
 * limit. After the last test it posts the result through _automation.
 */
using System;
using UnityEngine;
using Zenject;
using QuaviTix.Extensions;

namespace Imagine.Mercury
{
	public class AutomatedTestRunner : MonoBehaviour 
	{
		[Inject]
		Imagine.Activities.Activity _activity;
		[Inject]
		Imagine.Interface.Framework.IApplication _application;
		[Inject]
		Imagine.Interface.Framework.ILogger _logger;
		[Inject]
		Imagine.Automation.IAutomation _automation;

		AutomatedTest currentTest;

		/// <summary>
		/// Static state shared by runner instances: the collected names, the index of the next
		/// test, and the accumulated pass flag and message.
		/// </summary>
		static bool _runnerStarted = false;

		static bool _allTestsPassed = true;
		static string _failureMessage = String.Empty;

		static bool _runningAllTests = false;
		static bool _allTestsFinished = false;
		static bool _resultsPosted = false;
		static string[] _testNames;
		static int _testIndex;
		bool _nextTestStarted = false;
		int _frameCount = 0;
		float _testTimer = 0;
		int _waitForFrames = 30;
		/// <summary>
		/// Seconds a single test may run before it is failed; _testTimer only starts over with a
		/// new runner instance.
		/// </summary>
		float MAX_TEST_TIME = 95f;

		public void Update()
		{
			_frameCount++;

			if(_runningAllTests)
			{
				_testTimer += Time.deltaTime;

				if(_testTimer > MAX_TEST_TIME)
				{
					_allTestsPassed = false;
					_failureMessage += currentTest.Name + " failed due to timeout.";

					AdvanceTest();
				}
			}

			if(_runnerStarted == false && _nextTestStarted == false)
			{
				if(_frameCount > _waitForFrames)
				{
					_runnerStarted = true;
					// RunAllTests sets _runningAllTests, so the block below starts the first test
					// in this same frame.
					RunAllTests();
				}
            }

			if(_runningAllTests && _nextTestStarted == false)
			{
				if(_frameCount > _waitForFrames)
				{
					_nextTestStarted = true;
					// Tests are looked up again by name because a reload creates new objects; if
					// two tests share a name, GameObject.Find decides which one runs.
					currentTest = GameObject.Find(_testNames[_testIndex]).GetComponent<AutomatedTest>();
					currentTest.RunTest(TestCompleted);
				}
			}

			if(_allTestsFinished && _resultsPosted == false)
			{
				_resultsPosted = true;
				_logger.Info("Final result posted");

				if (_allTestsPassed == false)
				{
					_logger.Error(_failureMessage);
				}

				_automation.PostFinalResult(_allTestsPassed);
			}
			else if (_allTestsFinished && _resultsPosted)
			{
				// Runs on every frame after the one on which the result was posted.
				_automation.AutomationLetsGo(_activity);
			}
		}

		public void RunAllTests()
		{
			// Tests run in whatever order FindObjectsOfType returns them.
			AutomatedTest[] tests = GameObject.FindObjectsOfType<AutomatedTest>();
			_testNames = new string[tests.Length];
			for(int i = 0; i < tests.Length; i++)
			{
				_testNames[i] = tests[i].gameObject.name;
			}

			_testIndex = 0;

			_runningAllTests = true;
		}

		void TestCompleted()
		{
			if (currentTest.Passed == false)
			{
				_allTestsPassed = false;
				_failureMessage += currentTest.FailureMessage;
			}

			AdvanceTest();
		}

		void AdvanceTest()
		{
			_testIndex++;
			if(_testIndex < _testNames.Length)
			{
				// More tests remain: this activity is set as the next one and loaded again, and
				// the new runner continues from the updated _testIndex.
				Imagine.Interface.Static.Persistent.NextActivity = _activity.ActivityName;
				_application.Load();
			}
			else
			{
				_allTestsFinished = true;
				_automation.SetupAutomation(_activity, true);
				_logger.Debug("All tests for " + _activity.ActivityName + " have completed.");

				_runningAllTests = false;
				_runnerStarted = false;
				_testIndex = 0;
			}
		}

		public void FailDueToException(string message, string stacktrace)
		{
			_allTestsPassed = false;

			// Only unique exceptions are collected.
			if (_failureMessage.Contains(stacktrace) == false)
			{
				// An exception whose stack trace is already in the message is not added again, but
				// the overall result is still marked as failed.
				_failureMessage += "Failed due to Exception: \n" + message + "\n" + stacktrace;
			}
		}
	}
}
