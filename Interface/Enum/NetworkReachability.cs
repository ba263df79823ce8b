namespace Imagine.Interface.Enum
{
    /// <summary>
    /// How the internet can be reached, as the application reports it. None is the login screens'
    /// name for NotReachable.
    /// </summary>
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
        None = NotReachable
    }
}
