using System;

namespace QuaviTix.Extensions
{
    public static class EventHandlerExtensions
    {
        public static void RaiseEvent(this EventHandler handler, object sender = null, EventArgs e = null)
        {
            // The handler is copied to a local before the null check, so the value that was
            // checked is the same one that gets invoked.
            EventHandler h = handler;
            if(h != null)
            {
                h(sender, e);
            }
        }

        /// <summary>
        /// Same as the non-generic form; does nothing when there are no subscribers.
        /// </summary>
        public static void RaiseEvent<T>(this EventHandler<T> handler, object sender, T e) where T : EventArgs
        {
            EventHandler<T> h = handler;
            if(h != null)
            {
                h(sender, e);
            }
        }

        /// <summary>
        /// Raise an event while ignoring any errors that may occur in any of the client event handlers. 
        /// </summary>
        /// <param name="handler">The handler to be invoked</param>
        /// <param name="sender">The source of the event</param>
        /// <param name="args">An object that contains the event data where args is System.EventArgs.Empty</param>
        public static void InvokeIgnoreErrors(this EventHandler handler, object sender = null, EventArgs args = null)
        {
            if (handler != null)
            {
                EventHandler tempHandler;
                
                // Each subscriber is called on its own, so one that throws does not stop the ones
                // after it.
                foreach (var invocationTarget in handler.GetInvocationList())
                {
                    tempHandler = (EventHandler)invocationTarget;
                    try
                    {
                        // A null args becomes EventArgs.Empty, so handlers never receive null.
                        if (args == null) args = EventArgs.Empty;

                        tempHandler(sender, args);
                    }
                    catch (Exception)
                    {
                        // Ignore the exception in this implementation.
                    }
                }
            }
        }
    }
}
