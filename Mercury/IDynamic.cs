/*
 * Assigns a behavior tree node to an object through SetNode.
 */
using Imagine.Mercury.AI.BehaviorTree;

namespace Imagine.Mercury
{
	public interface IDynamic
	{
		void SetNode(IBehavior node);
	}
}
