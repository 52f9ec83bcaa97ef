// Stand-in for the engine's WWW and WWWForm: a real HTTP POST of the form. A setting
// "host.NAME:PORT=HOST:PORT" points a host that the code names at another one (this machine).
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        volatile bool finished;

        public WWW(string url, WWWForm form)
        {
            var uri = new UriBuilder(url);
            var target = Settings.Get("host." + uri.Host + ":" + uri.Port);
            if (target.Length > 0)
            {
                uri.Host = target.Split(':')[0];
                uri.Port = int.Parse(target.Split(':')[1]);
            }
            Send(uri.Uri, form);
        }

        async void Send(Uri uri, WWWForm form)
        {
            try
            {
                using var response = await client.PostAsync(uri, new FormUrlEncodedContent(form.fields));
                text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finished = true;
        }

        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone => finished;
        public override bool keepWaiting => !finished;
        /// <summary>
        /// Does nothing here; Unity's WWW aborts a request that is still running.
        /// </summary>
        public void Dispose() { }
    }
}
