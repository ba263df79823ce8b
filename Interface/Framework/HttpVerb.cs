namespace Imagine.Interface.Framework
{
    /// <summary>
    /// HTTP verbs for REST calls. The upper-case names are the same verbs.
    /// </summary>
    public enum HttpVerb
    {
        Get,
        Post,
        Put,
        Delete,
        GET = Get,
        POST = Post,
        PUT = Put
    }
}
