// Stand-in for the Unity engine's WWW and WWWForm: the real HTTP request, made with HttpClient
// (which honours the http_proxy setting). Written for this project.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// WWW sends a GET, or a form-encoded POST, through one shared HttpClient when it is
    /// constructed, and it keeps a coroutine waiting until that task completes.
    /// </summary>
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task _request;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            _request = Send(form);
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public string text { get; private set; } = "";
        public bool isDone { get { return _request.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }

        private async Task Send(WWWForm form)
        {
            try
            {
                var response = form == null
                    ? await Client.GetAsync(url).ConfigureAwait(false)
                    : await Client.PostAsync(url, new FormUrlEncodedContent(form.Fields)).ConfigureAwait(false);
                text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }

        public void Dispose() { }
    }
}
