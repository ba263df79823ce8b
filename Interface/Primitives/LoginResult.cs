using Imagine.Interface.Enum;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// The outcome of a login: success, how the user logged in and the access token, or the id
    /// (and format arguments) of the message to show on failure.
    /// </summary>
    public struct LoginResult
    {
        public LoginResult(bool success, LoginType loginType, string messageId, object[] messageArgs, byte[] token = null)
            : this()
        {
            Success = success;
            LoginType = loginType;
            MessageId = messageId;
            MessageArgs = messageArgs;
            Token = token;
        }

        public bool Success { get; set; }

        public LoginType LoginType { get; set; }

        public string MessageId { get; set; }

        public object[] MessageArgs { get; set; }

        public byte[] Token { get; set; }
    }
}
