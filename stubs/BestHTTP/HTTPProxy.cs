// Stand-in for BestHTTP.HTTPProxy: the address of a web proxy and, optionally, its credentials.
using System;
using BestHTTP.Authentication;

namespace BestHTTP
{
    public class HTTPProxy
    {
        public Uri Address { get; private set; }
        public Credentials Credentials { get; set; }

        public HTTPProxy(Uri address)
        {
            Address = address;
        }
    }
}
