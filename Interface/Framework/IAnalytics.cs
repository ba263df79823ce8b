/*
 * Records analytics events with a category, an action, an optional label and value, and timed
 * measurements.
 */
namespace Imagine.Interface.Framework
{
    public interface IAnalytics
    {
        void Event(string category, string action, string label = null, int value = 0, bool interactive = true);
        void Timing(string category, string name, int time, string label = null);
    }
}
