namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The state of an inference read-and-learn activity, as the state manager's state number.
    /// </summary>
    public enum InferenceReadLearnState
    {
    }
}
