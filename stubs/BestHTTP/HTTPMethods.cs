// Stand-in for BestHTTP.HTTPMethods: the request methods the code sends (a request made without
// one is a Get).
namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Post
    }
}
