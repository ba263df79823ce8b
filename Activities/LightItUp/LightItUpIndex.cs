namespace Imagine.Activities.LightItUp
{
    /// <summary>
    /// The data sets by their letter: data set A is data set 1.
    /// </summary>
    public enum LightItUpIndex
    {
        A = 1
    }
}
