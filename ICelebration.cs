/*
 * Contract for objects that run a celebration and report whether it is still running.
 */
using UnityEngine;


public interface ICelebration
{
	void DoCelebration();
	bool IsCelebrating { get; }
}
