// Stand-in for Unity's WWW and WWWForm: a real HTTP request (HttpClient; POST when a form is given)
// to a loopback address (any other host fails at once: no network), run on a Task; isDone turns
// true when it completes, so coroutines that yield the WWW wait for it. Frames are game time, not
// wall time: the first look at isDone waits (up to 30 s of wall time) for the answer, so that a run
// does not depend on how fast the machine steps frames.
// text, bytes, error (also set for a status other than 2xx, as Unity does), responseHeaders (with the
// key "STATUS" holding the status line, e.g. "HTTP/1.1 200 OK"), progress.
// WWW.LoadFromCacheOrDownload: the cache always holds the bundle, no network; assetBundle is a
// placeholder bundle named after the file name of the URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, string value, Encoding e) { AddField(fieldName, value); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public Dictionary<string, string> headers
		{
			get { Dictionary<string, string> h = new Dictionary<string, string>(); h["Content-Type"] = "application/x-www-form-urlencoded"; return h; }
		}
		public byte[] data
		{
			get
			{
				StringBuilder b = new StringBuilder();
				foreach (KeyValuePair<string, string> f in fields)
				{
					if (b.Length > 0) b.Append('&');
					b.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
				}
				return Encoding.UTF8.GetBytes(b.ToString());
			}
		}
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly string requestUrl;
		volatile bool done;
		Task fetch;
		byte[] body = new byte[0];
		string err;
		Dictionary<string, string> headers = new Dictionary<string, string>();
		AssetBundle bundle;

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			requestUrl = url;
			fetch = Task.Run(() => Fetch(url, postData, headers));
		}
		WWW(string url, AssetBundle b) { requestUrl = url; bundle = b; done = true; }

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, AssetBundle.LoadFromFile(url)); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return LoadFromCacheOrDownload(url, version); }

		async Task Fetch(string url, byte[] postData, Dictionary<string, string> reqHeaders)
		{
			try
			{
				// no network here: only this machine answers
				if (!new Uri(url).IsLoopback) throw new HttpRequestException("Cannot connect to destination host");
				HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					string ct;
					if (reqHeaders != null && reqHeaders.TryGetValue("Content-Type", out ct)) req.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
				}
				if (reqHeaders != null)
					foreach (KeyValuePair<string, string> h in reqHeaders)
						if (h.Key != "Content-Type") req.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using (HttpResponseMessage res = await client.SendAsync(req))
				{
					body = await res.Content.ReadAsByteArrayAsync();
					Dictionary<string, string> hs = new Dictionary<string, string>();
					foreach (KeyValuePair<string, IEnumerable<string>> h in res.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> h in res.Content.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					string line = (int)res.StatusCode + " " + res.ReasonPhrase;
					hs["STATUS"] = "HTTP/" + res.Version.Major + "." + res.Version.Minor + " " + line;
					headers = hs;
					if (!res.IsSuccessStatusCode) err = line;
				}
			}
			catch (Exception e)
			{
				err = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			done = true;
		}

		public string url { get { return requestUrl; } }
		public bool isDone { get { if (!done && fetch != null) fetch.Wait(30000); return done; } }
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done ? body : new byte[0]; } }
		public string text
		{
			get
			{
				if (!done) return "";
				byte[] b = body;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		public Dictionary<string, string> responseHeaders { get { return done ? headers : new Dictionary<string, string>(); } }
		public AssetBundle assetBundle { get { return bundle; } }
		public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); t.objName = Placeholders.FileName(requestUrl); return t; } }
		public void Dispose() { }
	}
}
