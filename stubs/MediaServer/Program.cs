// Stand-in for the media server the client downloads from (MediaPathResolver.LocalMediaServer,
// "http://127.0.0.1:8080/media/"): serves one folder over HTTP on the loopback address only.
// GET /media/<path> gives the bytes of <root>/<path> (IML lookup files as "<md5>", media as
// "<first two hex digits>/<md5><ext>"), anything else 404.
// Usage: MediaServer [--host 127.0.0.1] [--port 8080] [--root <folder>]   (host: a loopback
// address, as the client looks for the media server on port 8080 of its engine's address; root default: the "Media" folder found in
// the current directory or the nearest parent that has one)
using System;
using System.IO;
using System.Net;

namespace MediaServer
{
    internal static class Program
    {
        private const string Prefix = "/media/";

        private static int Main(string[] args)
        {
            var host = "127.0.0.1";
            var port = 8080;
            string root = null;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--host" && i + 1 < args.Length)
                {
                    host = args[++i];
                }
                else if (args[i] == "--port" && i + 1 < args.Length)
                {
                    port = int.Parse(args[++i]);
                }
                else if (args[i] == "--root" && i + 1 < args.Length)
                {
                    root = args[++i];
                }
            }
            root = Path.GetFullPath(root ?? FindMediaFolder());
            if (!Directory.Exists(root))
            {
                Console.Error.WriteLine("Media folder not found: " + root);
                return 1;
            }

            Listening.Serve(new[] { "http://" + host + ":" + port + "/" }, "Serving " + root + " at http://" + host + ":" + port + Prefix,
                context => Serve(context, root));
            return 0;
        }

        private static string FindMediaFolder()
        {
            var directory = new DirectoryInfo(Directory.GetCurrentDirectory());
            while (directory != null)
            {
                var candidate = Path.Combine(directory.FullName, "Media");
                if (Directory.Exists(candidate))
                {
                    return candidate;
                }
                directory = directory.Parent;
            }
            return "Media";
        }

        private static void Serve(HttpListenerContext context, string root)
        {
            var request = context.Request;
            var response = context.Response;
            var status = 404;
            long length = 0;
            try
            {
                var path = request.Url.AbsolutePath;
                if (request.HttpMethod == "GET" && path.StartsWith(Prefix, StringComparison.Ordinal))
                {
                    var relative = Uri.UnescapeDataString(path.Substring(Prefix.Length));
                    var file = Path.GetFullPath(Path.Combine(root, relative));
                    // Only files inside the served folder.
                    if (relative.Length > 0 && file.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal) && File.Exists(file))
                    {
                        var bytes = File.ReadAllBytes(file);
                        status = 200;
                        length = bytes.Length;
                        response.StatusCode = 200;
                        response.ContentType = "application/octet-stream";
                        response.ContentLength64 = bytes.Length;
                        response.OutputStream.Write(bytes, 0, bytes.Length);
                    }
                }
                if (status != 200)
                {
                    response.StatusCode = 404;
                    response.ContentLength64 = 0;
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
            }
            finally
            {
                try
                {
                    response.Close();
                }
                catch (Exception)
                {
                }
            }
            Console.WriteLine("{0} {1} {2} {3}", request.HttpMethod, request.Url.AbsolutePath, status, length);
        }
    }
}
