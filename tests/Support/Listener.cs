/*
 * Serves HTTP on a free loopback port in a background loop, queuing each request as its path, a
 * "?" and its body, for tests to read back after the engine posts. Dispose closes the listener,
 * which also ends the loop.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Raltafen.Quarofen.WF.Engine.Tests
{
    /// <summary>A page on 127.0.0.1 that keeps what is POSTed to it (path and body) and answers 200.</summary>
    public sealed class Listener : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly ConcurrentQueue<string> Received = new ConcurrentQueue<string>();
        public readonly string Url;

        public Listener()
        {
            // Binding port 0 makes the OS pick a free port; the probe is stopped so the
            // HttpListener can take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            // Requests are served on the thread pool; the constructor returns as soon as the
            // listener is up.
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                using (StreamReader reader = new StreamReader(context.Request.InputStream))
                {
                    // The body is read whole, so a form post is kept as its encoded fields.
                    Received.Enqueue(context.Request.Url.AbsolutePath + "?" + reader.ReadToEnd());
                }
                context.Response.StatusCode = 200;
                context.Response.Close();
            }
        }

        public void Dispose() { listener.Close(); }
    }
}
