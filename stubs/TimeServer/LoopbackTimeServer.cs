// Stand-in for the outside hosts the game reaches over HTTP: the network time server
// (TimeManager's "actualtime.cgi" query) and the connection check (a GET of google.com). It is a
// minimal HTTP/1.1 server on 127.0.0.1 with an ephemeral port; the host points GAME_WWW_HOST at
// its base URL. "/actualtime.cgi..." answers the machine's clock in the server's format
// (microseconds since 1970-01-01 UTC); any other path answers 200 with a short body.
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace TimeServer
{
    public sealed class LoopbackTimeServer
    {
        private const int MaxRequestHeadBytes = 16 * 1024;
        private static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(5);

        private TcpListener m_Listener;
        private CancellationTokenSource m_Stopping;
        private Task m_AcceptLoop;

        /// <summary>The base URL, "http://127.0.0.1:&lt;port&gt;", while the server runs.</summary>
        public string BaseUrl { get; private set; }

        /// <summary>Binds 127.0.0.1 on an ephemeral port, serves in the background, returns the base URL.</summary>
        public string Start()
        {
            if (m_Listener != null)
            {
                throw new InvalidOperationException("the time server is already running");
            }
            m_Listener = new TcpListener(IPAddress.Loopback, 0);
            m_Listener.Start();
            m_Stopping = new CancellationTokenSource();
            int port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
            BaseUrl = "http://127.0.0.1:" + port;
            m_AcceptLoop = AcceptLoop(m_Listener, m_Stopping.Token);
            return BaseUrl;
        }

        public void Stop()
        {
            if (m_Listener == null)
            {
                return;
            }
            m_Stopping.Cancel();
            m_Listener.Stop();
            try
            {
                m_AcceptLoop.Wait(RequestTimeout);
            }
            catch (AggregateException)
            {
                // The loop ends by cancellation; nothing else to report.
            }
            m_Stopping.Dispose();
            m_Listener = null;
            m_AcceptLoop = null;
            BaseUrl = null;
        }

        private static async Task AcceptLoop(TcpListener listener, CancellationToken stopping)
        {
            while (!stopping.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync(stopping);
                }
                catch (Exception e) when (e is OperationCanceledException || e is SocketException || e is ObjectDisposedException)
                {
                    return;
                }
                _ = Serve(client, stopping);
            }
        }

        private static async Task Serve(TcpClient client, CancellationToken stopping)
        {
            using (client)
            using (CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(stopping))
            {
                timeout.CancelAfter(RequestTimeout);
                try
                {
                    NetworkStream stream = client.GetStream();
                    string requestLine = await ReadRequestLine(stream, timeout.Token);
                    byte[] response = Respond(requestLine);
                    await stream.WriteAsync(response, timeout.Token);
                }
                catch (Exception e) when (e is OperationCanceledException || e is System.IO.IOException || e is SocketException)
                {
                    // The client went away or was too slow; drop the connection.
                }
            }
        }

        /// <summary>Reads the request head (up to the blank line) and returns its first line, or null if malformed.</summary>
        private static async Task<string> ReadRequestLine(NetworkStream stream, CancellationToken token)
        {
            byte[] buffer = new byte[MaxRequestHeadBytes];
            int length = 0;
            while (length < buffer.Length)
            {
                int read = await stream.ReadAsync(buffer.AsMemory(length), token);
                if (read == 0)
                {
                    break;
                }
                length += read;
                string head = Encoding.ASCII.GetString(buffer, 0, length);
                if (head.Contains("\r\n\r\n"))
                {
                    return head.Substring(0, head.IndexOf("\r\n", StringComparison.Ordinal));
                }
            }
            return null;
        }

        private static byte[] Respond(string requestLine)
        {
            string[] parts = requestLine == null ? new string[0] : requestLine.Split(' ');
            if (parts.Length != 3 || !parts[2].StartsWith("HTTP/1.", StringComparison.Ordinal))
            {
                return Response("400 Bad Request", "text/plain", "bad request\n");
            }
            if (parts[0] != "GET")
            {
                return Response("405 Method Not Allowed", "text/plain", "only GET\n");
            }

            string path = parts[1];
            UnityEngine.Debug.Log("[TimeServer] GET " + path);
            if (path.StartsWith("/actualtime.cgi", StringComparison.Ordinal))
            {
                long microseconds = (DateTime.UtcNow - DateTime.UnixEpoch).Ticks / 10;
                string body = "<timestamp time=\"" + microseconds.ToString(CultureInfo.InvariantCulture) + "\" delay=\"0\"/>\n";
                return Response("200 OK", "text/xml", body);
            }
            return Response("200 OK", "text/plain", "ok\n");
        }

        private static byte[] Response(string status, string contentType, string body)
        {
            byte[] bodyBytes = Encoding.UTF8.GetBytes(body);
            string head = "HTTP/1.1 " + status + "\r\n"
                + "Content-Type: " + contentType + "; charset=utf-8\r\n"
                + "Content-Length: " + bodyBytes.Length + "\r\n"
                + "Connection: close\r\n"
                + "\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            byte[] response = new byte[headBytes.Length + bodyBytes.Length];
            headBytes.CopyTo(response, 0);
            bodyBytes.CopyTo(response, headBytes.Length);
            return response;
        }
    }
}
