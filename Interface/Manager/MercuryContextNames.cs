namespace Imagine.Interface.Manager
{
    /// <summary>
    /// Injection ids of the reward scenes' bindings. NONE asks for the binding made without an id.
    /// </summary>
    public static class MercuryContextNames
    {
        public const string NONE = null;
    }
}
