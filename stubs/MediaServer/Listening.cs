// The stand-in servers' HTTP loop (media server, engine, cloud): listens on the given addresses
// until the program is stopped (Ctrl-C or exit), handing each request to the handler on a task of
// its own.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace MediaServer
{
    internal static class Listening
    {
        public static void Serve(IEnumerable<string> prefixes, string banner, Action<HttpListenerContext> handle)
        {
            var listener = new HttpListener();
            foreach (var prefix in prefixes)
            {
                listener.Prefixes.Add(prefix);
            }
            listener.Start();
            Console.WriteLine(banner);

            var stopped = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stopped.Set();
            };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stopped.Set();

            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (HttpListenerException)
                    {
                        break;
                    }
                    catch (ObjectDisposedException)
                    {
                        break;
                    }
                    Task.Run(() => handle(context));
                }
            });

            stopped.Wait();
            listener.Close();
        }
    }
}
