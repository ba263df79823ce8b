/*
 * Gathers end-of-session figures into an EoSData record. EoSNet builds the record on Awake from
 * the injected session data and elapsed session time, and GetData rebuilds it only when the field
 * is still null. EoSData holds the raw bit counts and derives each colour's share of TotalBits.
 */
using UnityEngine;
using Zenject;
using System;
using Imagine.Interface.Framework;

public class EoSData
{
	public bool UnitBased;

	public float MissionProgress;
	public float OldMissionProgress;
	public bool CompletedPrevMission;

	public TimeSpan Duration;

	public int TotalBits;
	public int GreenBits;
	public int YellowBits;
	public int RedBits;
	public int BlueBits;

	public int ActivitiesCompleted;
	public int WordsLearned;
	public int BooksRead;

	/// <summary>
	/// Share of all bits; e.g. 70 green bits out of 100 gives 0.7. A zero total returns 0 instead
	/// of dividing by zero.
	/// </summary>
	public float GreenPercent
	{
		get
		{
			if(TotalBits == 0) { return 0;}
			return (float)GreenBits / (float)TotalBits;
		}
	}
	public float YellowPercent
	{
		get
		{
			if (TotalBits == 0) { return 0; }
			return (float)YellowBits / (float)TotalBits;
		}
	}
	public float RedPercent
	{
		get
		{
			if (TotalBits == 0) { return 0; }
			return (float)RedBits / (float)TotalBits;
		}
	}
}

public class EoSNet : MonoBehaviour
{
	[Inject]
	public ISessionData _sessionData;
	[Inject]
	public ISessionTimes _sessionTime;

	public EoSData EndOfSessionData;

	public void Awake()
	{
		LoadData();
	}

	/// <summary>
	/// Rebuilds the record only if none exists yet; otherwise it returns the one built on Awake.
	/// </summary>
	public EoSData GetData()
	{
		if(EndOfSessionData == null)
		{
			LoadData();
		}

		return EndOfSessionData;
	}

	public void LoadData()
	{
		LoadFromSession();
	}

	private void LoadFromSession()
	{
		Debug.Log("Session data is " + _sessionData);
		var info = _sessionData.EndOfSessionInfo;

		// Both mission progress values are fixed numbers; every other count is copied from the
		// session info.
		EndOfSessionData = new EoSData
		{
			Duration = _sessionTime.SessionElapsedTime,
			GreenBits = info.GreenBits,
			YellowBits = info.YellowBits,
			RedBits = info.RedBits,
			BlueBits = info.BlueBits,
			OldMissionProgress = 0.15f,
			MissionProgress = 0.65f,
			TotalBits = info.TotalBits,
			UnitBased = true,
			ActivitiesCompleted = info.ActivitiesCompleted,
			WordsLearned = info.WordsLearned,
			BooksRead = info.BooksRead,
		};
	}

	/// <summary>
	/// Builds a fixed sample record without using the injected services. Its 70/20/10 split of 100
	/// bits gives shares of 0.7, 0.2 and 0.1.
	/// </summary>
	private void MockData()
	{
		EndOfSessionData = new EoSData
		{
			Duration = new TimeSpan(0, 27, 0),
			GreenBits = 70,
			YellowBits = 20,
			RedBits = 10,
			BlueBits = 2,
			OldMissionProgress = 0.15f,
			MissionProgress = 0.85f,
			TotalBits = 100,
			UnitBased = true,
			ActivitiesCompleted = 5,
			WordsLearned = 3,
			BooksRead = 5
		};
	}
}
