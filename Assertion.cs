/*
 * Checks a named scene object against the conditions selected in AssertionType: active, not
 * active, position and rotation. Assert looks the subject up once by name and stores it in a
 * shared field. It then runs each check in turn against that reference. Every failing check clears
 * the pass flag and appends a line to FailureMessage through AssertionFailed, so Assert returns
 * false if any check failed.
 */
using System;
using UnityEngine;

public class Assertion : MonoBehaviour
{
	#region Public Data Members

	[HideInInspector]
	public AssertionType AssertionType;
	[HideInInspector]
	public string TestSubject;

	[HideInInspector]
	public Vector3 ExactPosition;
	[HideInInspector]
	public string ComparisonGameObjectPosition;
	[HideInInspector]
	public MatchType PositionMatchType;

	[HideInInspector]
	public Vector3 ExactRotation;
	[HideInInspector]
	public string ComparisonGameObjectRotation;
	[HideInInspector]
	public MatchType RotationMatchType;

	/// <summary>
	/// Reset to true at the start of each Assert call and cleared by AssertionFailed, so it
	/// reflects only the most recent call.
	/// </summary>
	private bool _passed;
	[HideInInspector]
	public string Key;

	/// <summary>
	/// Appended to by each failure and never cleared here, so messages from earlier Assert calls
	/// stay in the text.
	/// </summary>
	public string FailureMessage
	{
		get;
		private set;
	}

	#endregion

	#region Public Methods

	public bool Assert()
	{
		_passed = true;

		// GameObject.Find only returns active objects, so an inactive subject comes back null; the
		// IsActive check fails on that and the IsNotActive check passes.
		_testSubjectGO = GameObject.Find(TestSubject);

		DoIsActiveAssertion();
		DoIsNotActiveAssertion();
		DoPositionAssertion();
		DoRotationAssetion();

		return _passed;
	}

	#endregion

	#region Private Methods

	private void DoIsActiveAssertion()
	{
		if (!IsAsserting(AssertionType.IsActive))
		{
			return;
		}

		// Null counts as not active, so a subject that cannot be found fails this check.
		if(_testSubjectGO == null || _testSubjectGO.activeInHierarchy == false)
		{
			AssertionFailed(AssertionType.IsActive);
			return;
		}
	}

	private void DoIsNotActiveAssertion()
	{
		if (!IsAsserting(AssertionType.IsNotActive))
		{
			return;
		}

		if (_testSubjectGO != null && _testSubjectGO.activeInHierarchy)
		{
			AssertionFailed(AssertionType.IsNotActive);
			return;
		}
	}

	private void DoPositionAssertion()
	{
		if (!IsAsserting(AssertionType.Position))
		{
			return;
		}

		// Any MatchType other than the two handled below leaves the target at Vector3.zero with an
		// empty message.
		Vector3 matchPosition = Vector3.zero;
		string failureMessage = string.Empty;

		if (PositionMatchType == MatchType.CompareToGameObject)
		{
			GameObject matchTestSubjectGO = GameObject.Find(ComparisonGameObjectPosition);
			// The comparison object is looked up before the subject is checked, so when both are
			// missing only the comparison failure is reported.
			if (matchTestSubjectGO == null)
			{
				AssertionFailed(AssertionType.Position, "Couldn't find Comparison Game Object " + ComparisonGameObjectPosition);
				return;
			}

			matchPosition = matchTestSubjectGO.transform.position;
			failureMessage = "Postion did not match that of Comparison Game Object " + ComparisonGameObjectPosition;
		}
		else if (PositionMatchType == MatchType.Exact)
		{
			matchPosition = ExactPosition;
			failureMessage = "Postion did not match specifed position of " + ExactPosition;
		}

		if (_testSubjectGO == null)
		{
			AssertionFailed(AssertionType.Position, "Couldn't find Test Subject " + TestSubject);
			return;
		}

		// Distance tolerance of 0.01 units: a subject at (1, 0, 0.005) matches a target at (1, 0,
		// 0), but one at (1, 0, 0.02) does not.
		if ((matchPosition - _testSubjectGO.transform.position).magnitude > 0.01f)
		{
			AssertionFailed(AssertionType.Position, failureMessage);
			return;
		}
	}

	private void DoRotationAssetion()
	{
		if (!IsAsserting(AssertionType.Rotation))
		{
			return;
		}

		Vector3 matchRotation = Vector3.zero;
		string failureMessage = string.Empty;

		if (RotationMatchType == MatchType.CompareToGameObject)
		{
			GameObject ComparisonGameObject = GameObject.Find(ComparisonGameObjectRotation);
			if (ComparisonGameObject == null)
			{
				AssertionFailed(AssertionType.Rotation, "Couldn't find Comparison Game Object " + ComparisonGameObjectRotation);
				return;
			}

			matchRotation = ComparisonGameObject.transform.rotation.eulerAngles;
			failureMessage = "Rotation did not match that of Comparison Game Object " + ComparisonGameObjectRotation;
		}
		else if (RotationMatchType == MatchType.Exact)
		{
			matchRotation = ExactRotation;
			failureMessage = "Rotation did not match specifed rotation of " + ExactRotation;
		}

		if (_testSubjectGO == null)
		{
			AssertionFailed(AssertionType.Rotation, "Couldn't find Test Subject " + TestSubject);
			return;
		}

		// Compares the Euler angle triples component by component as a vector, using the same 0.01
		// tolerance as positions.
		if ((matchRotation - _testSubjectGO.transform.rotation.eulerAngles).magnitude > 0.01f)
		{
			AssertionFailed(AssertionType.Rotation, failureMessage);
			return;
		}
	}

	private void AssertionFailed(AssertionType type, string message = "")
	{
		// Each line holds this object's name, the words "failed assertion:", the subject name, the
		// type and the message, and ends with a newline so several failures read as separate
		// lines.
		FailureMessage += gameObject.name + " failed assertion: " + TestSubject + " " + type + ". " + message + "\n";
		_passed = false;
	}

	#endregion

	#region Public Utility Methods

	public bool IsAsserting(AssertionType assertionType)
	{
		// Treats AssertionType as a bit set and returns true only when every bit of assertionType
		// is set; with IsActive and Position selected, IsAsserting(Position) is true and
		// IsAsserting(Rotation) is false.
		return (AssertionType & assertionType) == assertionType;
	}

	#endregion

	/// <summary>
	/// Set by Assert and read by every check, so the checks rely on Assert having done the lookup
	/// first.
	/// </summary>
	private GameObject _testSubjectGO;
}
