/*
 * Exposes Unity's WWW URL escaping through IWebClientUtil; the overloads without an encoding use
 * UTF-8.
 */
using System.Text;
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    public class UnityWebClientUtil : IWebClientUtil
    {
        public UnityWebClientUtil()
        {
        }

        public string UnEscapeURL(string s, Encoding e)
        {
            return WWW.UnEscapeURL(s, e);
        }

        /// <summary>
        /// Defaults to UTF-8, like the EscapeURL overload below, so text escaped by one overload
        /// comes back unchanged through the other.
        /// </summary>
        public string UnEscapeURL(string s)
        {
            return WWW.UnEscapeURL(s, Encoding.UTF8);
        }

        public string EscapeURL(string s, Encoding e)
        {
            return WWW.EscapeURL(s, e);
        }

        public string EscapeURL(string s)
        {
            return WWW.EscapeURL(s, Encoding.UTF8);
        }
    }
}
