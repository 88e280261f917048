using System;
using System.Net;
using System.Threading;

namespace QueuingSystem.Tests
{
    /// <summary>
    /// Answers every GET on 127.0.0.1 with the same bytes and counts the requests.
    /// </summary>
    public sealed class LoopbackServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly byte[] _body;
        public readonly string Url;
        public int Requests;

        /// <summary>
        /// On a free port, or on the base address given (such as one a closed server had).
        /// </summary>
        public LoopbackServer(byte[] body, string url = null)
        {
            _body = body;
            Url = url ?? string.Format("http://127.0.0.1:{0}/", ProgramHost.FreePort());
            _listener.Prefixes.Add(Url);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                try
                {
                    HttpListenerContext context = _listener.GetContext();
                    Interlocked.Increment(ref Requests);
                    context.Response.ContentLength64 = _body.Length;
                    context.Response.OutputStream.Write(_body, 0, _body.Length);
                    context.Response.Close();
                }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
