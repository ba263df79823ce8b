/*
 * Runs a behavior tree one step per Tick by ticking whichever node is current. Nodes set
 * CurrentNode as they tick, so a running child deeper in the tree is ticked directly next time.
 * Reevaluate points back at the root. Context is one dictionary shared by all nodes through their
 * Tree.
 */
using System.Collections.Generic;

namespace Imagine.Mercury.AI.BehaviorTree
{
    public interface IAI
    {
        Dictionary<string, object> Context { get; }
    }

    public interface IBehaviorTree : IAI
    {
        IBehavior CurrentNode { get; set; }
    }

    public class BehaviorTree :  IBehaviorTree, global::IAI, System.IDisposable
    {
        public BehaviorTree(IBehavior root)
        {
            _root = root;
            CurrentNode = _root;
            Context = new Dictionary<string, object>();
        }

        private IBehavior _root;

        public Dictionary<string, object> Context { get; private set; }

        public IBehavior CurrentNode { get; set; }

        public void Tick()
        {
            // The current node's returned status is discarded here.
            CurrentNode.Tick(this);
        }

        public void Reevaluate()
        {
            // Moves CurrentNode back to the root and resets the root, so the next Tick starts from
            // the top and the root's OnInitialize runs again.
            CurrentNode = _root;
            _root.Reset();
        }

        public void Dispose()
        {
            _root.Dispose();
        }
    }
}
