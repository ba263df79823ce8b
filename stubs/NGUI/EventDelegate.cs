// Stand-in for NGUI's EventDelegate: a callback kept in a widget's event list (such as a slider's
// onChange) and called when the event happens.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback _callback;

    public EventDelegate(Callback callback)
    {
        _callback = callback;
    }

    public static void Add(List<EventDelegate> list, Callback callback)
    {
        list.Add(new EventDelegate(callback));
    }

    /// <summary>
    /// Calls every callback in the list, in order.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate eventDelegate in list.ToArray())
        {
            eventDelegate._callback();
        }
    }
}
