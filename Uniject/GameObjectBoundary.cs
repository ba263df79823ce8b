using System;

namespace Uniject
{
	/// <summary>
	/// Mark something as an attribute that only runs on the game-thread. For
	/// example, actually killing the object.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Parameter)]
	public class GameObjectBoundary : Attribute {
		/// <summary>
		/// Marker only; it holds no data and adds no behaviour.
		/// </summary>
		public GameObjectBoundary() {
		}
	}
}
