/*
 * Holds student data when there is no real student record. Every property starts at its default of
 * zero or false. Only the two tutorial flags and BananasLoaded keep values written to them. The
 * methods that would change progress ignore their arguments, so BoosterBits and XP stay zero, and
 * neither event is ever raised.
 */
using System;
using UnityEngine;
using Imagine.Interface.Event;

public class NoopStudentData : IStudentData 
{

	//---------------------------------------------
	//Public stuff

	public NoopStudentData (){}
	
	public int BoosterBits { get; private set; }
	public int Level { get; private set; }
	public float PercentageOfNextLevelCompleted { get; private set; }
	public float PercentageOfMuseumVisitCompleted { get; private set; }
	public int LevelUpThreshold { get; private set; }
	public int RewardsThreshold { get; private set; }
	public bool SuccessfullyDownloaded { get; private set; }
	public int XP { get; private set; }
	public bool EarnedRewardVisit { get; private set; }
	public bool StudentGainedLevel { get; private set; }
	public bool RewardSystemTutorialFinished { get; set; }
	public bool JungleHabitatTutorialFinished { get; set; }
	public int BananasLoaded { get; set; }

	/// <summary>
	/// Stays false, so this object reports itself as a student and not as a teacher or demo user.
	/// </summary>
	public bool IsTeacherOrDemoUser { get; private set; }

	//---------------------------------------------
	//Raise events

	public event EventHandler<SuccessArgs> OnDownloadComplete;
	public event Action OnBoosterBitsChanged;

	//---------------------------------------------

	public void ArrivedAtRewards() {}
	public void AddNewBoosterBits(int bitsToAdd){}
	public void RefundOldBoosterBits(int bitsToAdd){}
	public void RemoveBoosterBits(int bitsToRemove){}
	/// <summary>
	/// Both values are ignored, so later reads of BoosterBits and XP still return 0.
	/// </summary>
	public void OverwriteBoosterBitsAndXP(int boosterBits, int xp){}
	public void SaveChanges() {}
	public void Clear(){}
	public void Debug() {}
}
