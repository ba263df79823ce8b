/*
 * Base class for behavior-tree nodes. Subclasses supply OnInitialize, Update and OnTerminate, and
 * Tick(tree) runs them as one lifecycle. Each tick marks the node as the tree's CurrentNode, runs
 * OnInitialize once per run, and calls Update. Once Update returns anything but Running, the node
 * resets itself, which calls OnTerminate. If the tree ticked the node directly while it has a
 * parent, that finished result is passed to the parent's TickFromChild, and the parent decides
 * what is returned. A static list, shared by every node, records nodes ticked with no parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Framework;

namespace Imagine.Mercury.AI.BehaviorTree
{
    public enum Status
    {
        Invalid,
        Success,
        Failure,
        Running
    }

    public interface IBehavior
    {
        Status Tick(IBehaviorTree tree);
        Status Tick(IBehaviorParent parent);
        void Reset();
        void Dispose();

        string BehaviorName { get; }
    }

    public abstract class Behavior : IBehavior, IDisposable        
    {
        protected bool _initialized;
        private IBehaviorParent _parent;
        protected ILogger _logger;
        /// <summary>
        /// True only during a call that came through Tick(parent), because the end of every Tick
        /// clears it.
        /// </summary>
        private bool _tickedFromParent;
        /// <summary>
        /// Static, so one list serves every Behavior instance. Two or more entries cause an error
        /// log on every root tick.
        /// </summary>
        private static List<Behavior> _nullParentList;
        private bool _debugging = false;
        private bool _runningStatusLogged;

        public IBehaviorTree Tree { get; set; }

        /// <summary>
        /// Reads through Tree, which is first assigned by Tick, so it can't be used before the node
        /// has been ticked.
        /// </summary>
        protected Dictionary<string, object> Context
        {
            get { return Tree.Context; }
        }
        
        public string BehaviorName { get; protected set; }

        protected Behavior(ILogger logger, string behaviorName)
        {
            _logger = logger;

            if (_nullParentList == null)
                _nullParentList = new List<Behavior>();

            // Only an exact empty string falls back to the runtime type name; a null name is
            // stored as null.
            if (behaviorName == string.Empty)
                BehaviorName = GetType().Name;
            else
                BehaviorName = behaviorName;
        }

        public Status Tick(IBehaviorTree tree)
        {
            Tree = tree;
            // Because the node marks itself as current, BehaviorTree.Tick resumes at this node the
            // next time instead of starting again at the root.
            Tree.CurrentNode = this;

            // _parent is only assigned by Tick(parent), so any node never ticked by a parent is
            // counted as a top-level node here.
            if (_parent == null)
            {
                if (_nullParentList == null)
                    _nullParentList = new List<Behavior>();

                if (!_nullParentList.Contains(this))
                    _nullParentList.Add(this);

                if (_nullParentList.Count > 1)
                {

                    string message = "The following behaviors have null parents. Only the top level behavior should have a null parent: \n";
                    foreach(Behavior pair in _nullParentList)
                    {
                        message += pair.BehaviorName + ", ";
                    }
                    _logger.Error(message);
                }
                else if (_debugging)
                    _logger.Debug("##### Sending a tick from the top level #####################################################################################");
            }

            if (!_initialized)
            {
                OnInitialize();
                _initialized = true;
                _runningStatusLogged = false;
            }

            Status result = Update();
            if (result!=Status.Running)
            {
                if (_debugging)
                    _logger.Debug(BehaviorName + " ticked and resulted in " + result);
                // Reset clears _initialized, so the next tick after a finished run calls
                // OnInitialize again.
                Reset();
                // A parent that ticked this node gets the status as a return value. A direct tick
                // from the tree has no parent on the call stack, so the parent is asked through
                // TickFromChild instead.
                if (!_tickedFromParent && _parent != null)
                {
                    if (_debugging)
                        _logger.Debug(BehaviorName + " is asking parent, " + _parent.BehaviorName + " what return status should be");
                    result = _parent.TickFromChild(result);
                    if (_debugging)
                        _logger.Debug(BehaviorName + " was told by parent, " + _parent.BehaviorName + " that return status should be " + result);
                }
            }
            else if (_debugging && !(this is BehaviorParent) && !_runningStatusLogged)
            {
                _logger.Debug(BehaviorName + " ticked and resulted in " + result);
                _runningStatusLogged = true;
            }
            // Cleared so that a later direct tick from the tree is not mistaken for a parent tick.
            _tickedFromParent = false;
            return result;
        }

        public Status Tick(IBehaviorParent parent)
        {
            _tickedFromParent = true;
            _parent = parent;
            // Tree comes from the parent, so the parent must already have been ticked and have its
            // Tree set.
            return Tick(_parent.Tree);
        }

        public virtual void Reset()
        {
            // OnTerminate runs even if the node never initialized, for example when
            // BehaviorTree.Reevaluate resets an idle root.
            OnTerminate();
            _initialized = false;
        }

        protected abstract void OnInitialize();
        protected abstract Status Update();
        protected abstract void OnTerminate();

        public void Dispose()
        {
            // The list is static, so disposing any one node empties it for all nodes; Tick
            // recreates it when needed.
            if (_nullParentList != null)
            {
                _nullParentList.Clear();
                _nullParentList = null;
            }
        }
    }

}
