/*
 * Adds a resume path for nodes that own children. TickFromChild stores a child's status, sets a
 * flag and calls Tick again with the tree. The subclass's Update then reads that status once
 * through GetTickingChildStatus, which also clears the flag.
 */
using Imagine.Interface.Framework;
using Imagine.Mercury.AI.BehaviorTree;

public abstract class BehaviorParent : Behavior, IBehaviorParent
{
    string IBehaviorParent.BehaviorName
    {
        get { return BehaviorName; }
    }
    
    protected bool _tickingFromChild;
    private Status _tickingChildStatus;

    protected BehaviorParent(ILogger logger, string behaviorName)
        : base(logger, behaviorName)
    {
        
    }

    protected Status GetTickingChildStatus()
    {
        _tickingFromChild = false;
        return _tickingChildStatus;
    }
    
    public Status TickFromChild(Status childStatus)
    {
        _tickingFromChild = true;
        _tickingChildStatus = childStatus;
        return Tick(Tree);
    }

    /// <summary>
    /// Only clears this node's flag, because this class holds no children to reset.
    /// </summary>
    public override void Reset()
    {
        if (_initialized)
        {
            _initialized = false;
        }
    }


}
