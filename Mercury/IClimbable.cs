/*
 * Something that can be climbed: whether it can be climbed right now, its climb path and its trunk
 * radius.
 */
using UnityEngine;

namespace Imagine.Mercury
{
	public interface IClimbable
	{
		bool CurrentlyClimbable { get; }
		IClimbPath ClimbPath { get; }
		float TrunkRadius { get; }
	}
}
