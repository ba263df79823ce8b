using System.Collections.Generic;
using Imagine.Interface.Primitives;

namespace Assets.Plugins.Uniject.Implementation
{
    /// <summary>
    /// Runs queued callbacks once their delay, measured in frame delta time, has passed.
    /// </summary>
    public class UnityDelayHandler : ComponentBase, IDelayHandler
    {
        private readonly ITime _time;
        private readonly List<DelayedAction> _delayedActions; 
        private readonly List<DelayedAction> _delayedActionsToAdd; 

        public UnityDelayHandler(GameObjectBase gameObject, ITime time)
            : base(gameObject)
        {
            gameObject.Name = "DelayHandler";
            _delayedActions = new List<DelayedAction>();
            _delayedActionsToAdd = new List<DelayedAction>();
            _time = time;
        }

        public float TimeToDelay { get; set; }

        protected override void Update()
        {
            // Pending actions are merged before iterating, so an action queued during a callback
            // waits until the next frame.
            if (_delayedActionsToAdd.Count > 0)
            {
                _delayedActions.AddRange(_delayedActionsToAdd);
                _delayedActionsToAdd.Clear();
            }

            //iterate through our delayedActions, decrementing the time to delay by our delta time, 
            //then removing them once the delay is over.
            for (int i = 0; i < _delayedActions.Count; i++)
            {
                var action = _delayedActions[i];
                action.IncrementRunningTime(_time.DeltaTime);

                if (!action.IsDone) continue;

                action.InvokeAction();
                // Removing at i and stepping back keeps the index on the next element after the
                // list shifts down.
                _delayedActions.RemoveAt(i);
                i--;
                action.Dispose();
            }

            base.Update();
        }

        public void EnqueueAction(System.Action delayedAction, float timeToDelay)
        {
            //add an action to be delayed. We don't add it directly to the DelayedActionsList because 
            //EnqueueAction can be called while we're looping through the list, which will cause
            //an exception
            _delayedActionsToAdd.Add(new DelayedAction(delayedAction, timeToDelay));
        }

        public bool WaitingOnDelay
        {
            // Counts pending additions too, so an action queued this frame already reports a wait.
            get { return _delayedActions.Count > 0 || _delayedActionsToAdd.Count > 0; }
        }

        public override void Dispose()
        {
            //loop through each delayed action, and dispose of it.
            for (int i = 0; i < _delayedActions.Count; i++)
            {
                var action = _delayedActions[i];
                _delayedActions.RemoveAt(i);
                i--;
                action.Dispose();
            }
            base.Dispose();
        }
    }
}
