/*
 * Runs whichever child SetNode last gave it: each update ticks that child with this node as parent
 * and returns its status, failing while none is set.
 */
using Imagine.Interface.Framework;
using Imagine.Mercury.AI.BehaviorTree;

namespace Imagine.Mercury {
  public class Dynamic : BehaviorParent, IDynamic {

    public Dynamic(ILogger logger, string behaviorName) : base(logger, behaviorName) {

    }

    protected override void OnInitialize() {

    }

    protected override Status Update() {
      if (_dynamicNode == null) {
        return Status.Failure;
      }
      return _dynamicNode.Tick(this);
    }

    protected override void OnTerminate() {

    }

    public void SetNode(IBehavior node) {
      _dynamicNode = node;
    }

    /// <summary>
    /// Resets the child only if this node has been initialized, then clears the flag.
    /// </summary>
    public override void Reset() {
      if (_initialized) {
        _dynamicNode.Reset();
        _initialized = false;
      }
    }

    private IBehavior _dynamicNode;
  }
}
