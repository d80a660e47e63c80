// Stand-in for UnityEngine.WWW (Unity engine, not available here): a real HTTP POST with .NET's
// client. The hosts the game names are not reached: every request goes to this machine, to the
// address in the environment variable GAME_SERVER_URL (default http://127.0.0.1:8765), with the
// game's path and query kept.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<HttpResponseMessage> request;
        string body;
        string failure;

        public static string ServerBase
        {
            get { return Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8765"; }
        }

        public WWW(string url, WWWForm form)
        {
            this.url = ServerBase.TrimEnd('/') + new Uri(url).PathAndQuery;
            request = client.PostAsync(this.url, new FormUrlEncodedContent(form.fields));
        }

        public string url { get; private set; }

        public bool isDone { get { return request.IsCompleted; } }

        public override bool keepWaiting { get { return !isDone; } }

        void Finish()
        {
            if (body != null || failure != null) return;
            try
            {
                HttpResponseMessage r = request.GetAwaiter().GetResult();
                body = r.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e)
            {
                body = string.Empty;
                failure = e.GetBaseException().Message;
            }
        }

        public string text { get { Finish(); return body; } }
        public string error { get { Finish(); return failure; } }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? string.Empty).Replace("%20", "+"); }
    }
}
