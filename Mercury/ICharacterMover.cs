using UnityEngine;

namespace Imagine.Mercury
{
	public interface ICharacterMover
	{
		Vector3 Velocity { get; }
		Transform Transform { get; }
		float DeltaTolerance { get; }
		void TurnTowards(Vector3 point);
		float AngleBetween(Vector3 point);
		bool At (Vector3 point);
		/// <summary>
		/// This overload lets callers override DeltaTolerance and choose the collider point for the
		/// check.
		/// </summary>
		bool At (Vector3 point, float deltaTolerance, ColliderPoint colliderPoint);
		bool AtIgnoreY (Vector3 destination);
		bool AtIgnoreY (Vector3 destination, float offset);
		void MoveTowards(Vector3 point);
		/// <summary>
		/// Without applyGravity the character moves along the direction to the point, up or down
		/// included, as when climbing.
		/// </summary>
		void MoveTowards(Vector3 point, float speed, bool applyGravity = false);
	}
}
