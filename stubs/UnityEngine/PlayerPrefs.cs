// Stand-in for Unity's PlayerPrefs and WWW: preferences kept in a JSON file under Application.persistentDataPath, HTTP to loopback only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;
        static string _file;

        static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (file != _file)
                {
                    _file = file;
                    _values = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        static void Set(string key, string value)
        {
            if (value == null)
                Values.Remove(key);
            else
                Values[key] = value;
            // Every change is written to the file at once. Unity keeps changes in memory until
            // PlayerPrefs.Save or a normal quit, and this stub has no Save method.
            File.WriteAllText(_file, JsonSerializer.Serialize(_values));
        }

        static string Get(string key, string kind)
        {
            return Values.TryGetValue(key, out var value) && value.StartsWith(kind) ? value.Substring(kind.Length) : null;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key) { Set(key, null); }

        public static void SetInt(string key, int value) { Set(key, "i:" + value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            var value = Get(key, "i:");
            return value == null ? defaultValue : int.Parse(value);
        }

        public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString(CultureInfo.InvariantCulture)); }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            var value = Get(key, "f:");
            return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
        }

        public static void SetString(string key, string value) { Set(key, "s:" + value); }

        public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
    }

    /// <summary>Real HTTP through System.Net.Http; a host other than this machine fails at once, as with no network.</summary>
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
        readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        volatile bool _done;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || !uri.IsLoopback)
            {
                error = "Cannot resolve destination host";
                _done = true;
                return;
            }
            Task.Run(async () =>
            {
                try
                {
                    var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                    if (postData != null)
                        request.Content = new ByteArrayContent(postData);
                    foreach (var header in headers ?? new Dictionary<string, string>())
                    {
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    var response = await client.SendAsync(request, _cancel.Token);
                    bytes = await response.Content.ReadAsByteArrayAsync(_cancel.Token);
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                finally
                {
                    _done = true;
                }
            });
        }

        public bool isDone { get { return _done; } }
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public override bool keepWaiting { get { return !_done; } }

        public void Dispose() { _cancel.Cancel(); }
    }
}
