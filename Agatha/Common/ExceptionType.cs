namespace Agatha.Common
{
    public enum ExceptionType
    {
        /// <summary>
        /// None is 0, so a default value means no exception.
        /// </summary>
        None = 0,
        Business = 1,
        Security = 2,
        EarlierRequestAlreadyFailed = 3,
        Unknown = 4,

        /// <summary>
        /// The client could not reach the server (set by the client's request sender, not by the
        /// server).
        /// </summary>
        NetworkError = 5
    }
}
