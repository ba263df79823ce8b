using QuaviTix.Tasks;
using Imagine.Activities;
using Imagine.Interface.Enum;
using Imagine.Interface.Primitives;

namespace Imagine.Framework
{
    /// <summary>
    /// Logs users in against a server and remembers which server they use.
    /// </summary>
    public interface IServerLogin
    {
        Task<LoginResult> Login(string login, string password, LoginType loginType);

        Task<LoginResult> LoginWithToken(string token, string tokenSignature, LoginType loginType);

        /// <summary>
        /// Checks that a server of this name answers.
        /// </summary>
        Task<LoginResult> ValidateServerName(string serverName);

        void SaveAsUsersServer(string serverName);
    }
}
