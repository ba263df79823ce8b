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
        Unknown = 4
    }
}
