// Stand-in for Unity's WWW: a real HTTP GET, asynchronous, done when the answer (or an error) has
// come. The setting GAME_WWW_HOST, where given, replaces each URL's scheme and host (for example
// with a loopback server), so no run reaches the hosts that the game's code names.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        volatile bool m_Done;
        string m_Error;
        byte[] m_Bytes = new byte[0];

        public WWW(string url)
        {
            this.url = url;
            string target = Rewrite(url);
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await s_Client.GetAsync(target))
                    {
                        m_Bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                            m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    m_Error = e.GetBaseException().Message;
                }
                m_Done = true;
            });
        }

        static string Rewrite(string url)
        {
            string host = Environment.GetEnvironmentVariable("GAME_WWW_HOST");
            if (string.IsNullOrEmpty(host) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
                return url;
            return host.TrimEnd('/') + uri.PathAndQuery;
        }

        public string url { get; }
        public bool isDone => m_Done;
        public string error => m_Done ? m_Error : null;
        public byte[] bytes => m_Done ? m_Bytes : new byte[0];
        public string text => m_Done ? System.Text.Encoding.UTF8.GetString(m_Bytes) : "";
        public float progress => m_Done ? 1f : 0f;
        public override bool keepWaiting => !m_Done;

        public void Dispose() { }
    }
}
