namespace Imagine.Interface.Framework
{
    /// <summary>
    /// What a network request fetches: a CSV parameter file, a request, or something that will be loaded.
    /// </summary>
    public enum NetworkFetchType
    {
        Csv,
        Request,
        WillLoad
    }
}
