/*
 * Runs one recorded-input test. RunTest seeds the student data, hands RecordedInput to the shared
 * ReplayableInput and waits for playback to end. InputComplete then runs every Assertion on this
 * GameObject and combines their results and messages. It logs the outcome and calls the callback
 * stored by RunTest.
 */
using System;
using UnityEngine;
using Zenject;
using QuaviTix.Extensions;


namespace Imagine.Mercury
{
	public class AutomatedTest : MonoBehaviour
	{
		public TextAsset RecordedInput;
		[Inject]
		ReplayableInput _replayableInput;
		[Inject]
		IStudentData _studentData;
		[Inject]
		Imagine.Interface.Framework.ILogger _logger;

		public int BoosterBits = 100000;
		public int Level = 100;

		public bool Passed
		{
			get;
			private set;
		}
		public string FailureMessage
		{
			get;
			private set;
		}
		public string Name
		{
			get
			{
				return gameObject.name;
			}
		}


		System.Action _completed;


		public void RunTest(System.Action completedCallback)
		{
			// With the default Level of 100, the second argument is 99 * 4000 = 396000.
			_studentData.OverwriteBoosterBitsAndXP(BoosterBits, (Level-1) * 4000);

			_completed = completedCallback;

			if (_replayableInput == null)
			{
				_logger.Info("Had to manually find ReplayableInput. Injection seems to be broken.");
				_replayableInput = GameObject.Find("AutomatedTestRunner").GetComponent<ReplayableInput>();
			}

			_replayableInput.EndOfPlaybackReached += InputComplete;
			_replayableInput.Play(RecordedInput);
		}

		void InputComplete()
		{
			// Unsubscribes first so that a later playback on the same ReplayableInput does not
			// rerun this test's assertions.
			_replayableInput.EndOfPlaybackReached -= InputComplete;

			Passed = true;

			var assertions = GetComponents<Assertion>();
			foreach (var assertion in assertions)
			{
				bool assertionPassed = assertion.Assert();
				if (!assertionPassed)
				{
					Passed = false;
					// Each failing assertion's text is appended, so this collects the failures of
					// all of them.
					FailureMessage += assertion.FailureMessage;
				}
			}

			if (!Passed)
			{
				_logger.Error(FailureMessage);
			}
			else
			{
				_logger.Info(gameObject.name + " passed.");
			}

			if (_completed != null)
			{
				_completed();
			}
		}
	}
}
