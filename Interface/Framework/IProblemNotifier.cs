/*
 * Reports a keyed problem with its type and details, and later its resolution by the same key.
 */
namespace Imagine.Interface.Framework
{
    public interface IProblemNotifier
    {
        void ProblemHappening(string key, ProblemType type, ITroubleshootingInfo info);
        void ProblemResolved(string key);
    }
}
