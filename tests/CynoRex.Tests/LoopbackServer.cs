/*
 * Runs a minimal HttpListener on a free loopback port, so tests can script raw HTTP answers
 * (status, body and an optional cookie) and read back what was asked. The constructor starts a
 * background loop that accepts requests one at a time. For each request it logs the method and
 * path, calls the handler, and writes the answer as JSON. Disposing closes the listener, which
 * ends the loop.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace CynoRex.Tests
{
    /// <summary>
    /// A small HTTP listener on 127.0.0.1 that answers every request with what the test's handler
    /// returns, and keeps each request's method, path and query.
    /// </summary>
    public sealed class LoopbackServer : IDisposable
    {
        public record Answer(int Status, string Body, Cookie Cookie = null);

        private readonly HttpListener _listener = new();
        private readonly Func<HttpListenerRequest, Answer> _handler;

        public LoopbackServer(Func<HttpListenerRequest, Answer> handler)
        {
            _handler = handler;
            // Port 0 makes the operating system pick a free port. The probe is stopped so that
            // HttpListener can bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            BaseAddress = new Uri($"http://127.0.0.1:{port}/");
            // Uri.ToString keeps the trailing slash, which an HttpListener prefix needs.
            _listener.Prefixes.Add(BaseAddress.ToString());
            _listener.Start();
            _ = Task.Run(Serve);
        }

        public Uri BaseAddress { get; }
        public List<string> Requests { get; } = new();

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // GetContextAsync throws once the listener is closed. The catch ends the loop
                // instead of leaving a faulted task.
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                // The lock guards the list because this loop runs on a thread-pool thread, apart
                // from the test.
                lock (Requests)
                    Requests.Add($"{context.Request.HttpMethod} {context.Request.Url!.PathAndQuery}");
                var answer = _handler(context.Request);
                context.Response.StatusCode = answer.Status;
                context.Response.ContentType = "application/json";
                if (answer.Cookie != null)
                    context.Response.Headers.Add("Set-Cookie", $"{answer.Cookie.Name}={answer.Cookie.Value}; path=/");
                var bytes = Encoding.UTF8.GetBytes(answer.Body);
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        }

        public void Dispose() => _listener.Close();
    }
}
