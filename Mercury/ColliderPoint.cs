/*
 * Chooses which point of a collider, bottom, top or center, a position check measures from.
 */
namespace Imagine.Mercury
{
	public enum ColliderPoint
	{
		Bottom,
		Top,
		Center
	}
}
