/*
 * Exposes the current task's text and, as a float, how much is done.
 */
namespace Imagine.Interface.Framework
{
    public interface IProgress
    {
        LanguageString CurrentTask { get; }
        float PercentDone { get; }
    }
}
