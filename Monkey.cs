/*
 * Declares a monkey's hunting-to-fed states and an interface for tween-in, tween-out and looping
 * animations.
 */
using UnityEngine;

public enum HungryMonkeyState
{
	Hunting,
	HasGem,
	Fed
}

public interface ITweenable
{
	void TweenIn();
	void TweenIn( float time, float delay=0 );
	void TweenOut();
	void TweenOut( float time, float delay=0 );
	void StartTweenLoop();
	void StartTweenLoop( float time );
	void StopTween();
}
