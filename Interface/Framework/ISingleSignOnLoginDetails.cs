/*
 * Carries a single sign-on token, signature and login type, all settable.
 */
using Imagine.Interface.Enum;

namespace Imagine.Interface.Framework
{
    public interface ISingleSignOnLoginDetails
    {
        string Token { get; set; }
        string Signature { get; set; }
        LoginType LoginType { get; set; }
    }
}
