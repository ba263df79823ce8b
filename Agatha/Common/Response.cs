namespace Agatha.Common
{
    /// <summary>
    /// Base of every response in a batch. Exception is null when the request succeeded;
    /// otherwise it and ExceptionType say why it failed.
    /// </summary>
    public class Response
    {
        public ExceptionInfo Exception { get; set; }

        public ExceptionType ExceptionType { get; set; }
    }
}
