namespace Imagine.Mercury
{
    /// <summary>
    /// Ends the reward game and moves on to the next activity.
    /// </summary>
    public interface ILetsGoTrigger
    {
        void LetsGo();
    }
}
