using System;

namespace QuaviTix.Extensions
{
    public static class ActionExtensions
    {
        /// <summary>
        /// Invokes the action; does nothing when no one has subscribed. The action is copied to a
        /// local before the null check, so the value that was checked is the one invoked.
        /// </summary>
        public static void RaiseAction(this Action action)
        {
            Action a = action;
            if(a != null)
            {
                a();
            }
        }
    }
}
