/*
 * Defines a two-way axis choice and the cannon game's states, including store and pause.
 */
using UnityEngine;

namespace Imagine.Mercury.MazelCannon
{
	public enum Direction
	{
		Horizontal,
		Vertical
	}

	public enum GameState
	{
		LaunchAngle,
		LaunchPower,
		Launched,
		Ended,
		Store,
		HighScoreCelebration,
		Unpause,
		Paused
	}
}
