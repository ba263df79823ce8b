/*
 * Behavior tree parent that takes a child's status and returns its own.
 */
using Imagine.Mercury.AI.BehaviorTree;

public interface IBehaviorParent
{
    IBehaviorTree Tree { get; }
    Status TickFromChild(Status childStatus);
    string BehaviorName { get; }
}
