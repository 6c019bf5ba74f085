// Stand-in for the Unity engine's WWW and WWWForm: real HTTP (and file:// reads), done at once so that runs stay deterministic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value ?? "")); }
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		public string url { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { return Texture2D.FromPng(bytes); } }

		public WWW(string url) { Send(url, null); }
		public WWW(string url, WWWForm form) { Send(url, form); }
		/// <summary>
		/// Ignores the version and the cache and downloads every time.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		void Send(string url, WWWForm form)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("file://")) { bytes = File.ReadAllBytes(url.Substring(7)); return; }
				HttpResponseMessage r = form == null ? client.GetAsync(url).GetAwaiter().GetResult()
					: client.PostAsync(url, new FormUrlEncodedContent(form.fields)).GetAwaiter().GetResult();
				bytes = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e)
			{
				bytes = new byte[0];
				error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
	}
}
