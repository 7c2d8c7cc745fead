using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests.Client
{
    /// <summary>
    /// The engine's part in the client tests: an HttpListener on 127.0.0.1 that records each request
    /// and answers it with the status and body the test gives.
    /// </summary>
    internal sealed class EngineStub : IDisposable
    {
        internal sealed class Request
        {
            public string Method, Path, Body;
            public NameValueCollection Headers;
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly Func<Request, Tuple<int, string>> answer;
        public readonly List<Request> Requests = new List<Request>();
        public readonly string BaseAddress;

        public EngineStub(Func<Request, Tuple<int, string>> answer)
        {
            this.answer = answer;
            // Port 0 makes the OS pick a free loopback port; the probe is stopped right away so
            // the HttpListener can bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // HttpListener prefixes must end in "/", or Prefixes.Add throws.
            BaseAddress = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseAddress);
            listener.Start();
            // A background thread, so a stub that is never disposed does not keep the test process
            // alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose closes the listener; returning here is the only
                // way this loop ends.
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                var request = new Request
                {
                    Method = context.Request.HttpMethod,
                    Path = context.Request.Url.AbsolutePath,
                    Headers = context.Request.Headers,
                    Body = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding).ReadToEnd()
                };
                // Locked because the serving thread adds while the test thread reads; readers
                // should take the same lock.
                lock (Requests) Requests.Add(request);
                Tuple<int, string> reply = answer(request);
                // A null body from the answer gives an empty reply with Content-Length 0.
                byte[] body = Encoding.UTF8.GetBytes(reply.Item2 ?? "");
                context.Response.StatusCode = reply.Item1;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            // Closing the listener unblocks GetContext in Serve, which then returns.
            listener.Close();
        }
    }
}
