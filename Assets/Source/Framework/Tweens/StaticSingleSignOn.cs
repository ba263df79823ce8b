/*
 * Holds a single sign-on token, signature and login type in static fields, so every instance reads
 * and writes one shared set of values.
 */
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;

namespace Assets.Source.Framework.Tweens
{
    public class StaticSingleSignOn : ISingleSignOnLoginDetails
    {
        /// <summary>
        /// Static, so setting Token on one instance changes it for all instances.
        /// </summary>
        private static string _token;
        private static string _signature;
        private static LoginType _loginType;

        public string Token
        {
            get { return _token; }
            set { _token = value; }
        }

        public string Signature
        {
            get { return _signature; }
            set { _signature = value; }
        }

        public LoginType LoginType
        {
            get { return _loginType; }
            set { _loginType = value; }
        }
    }
}
