// The stand-in for the game's server: HTTP on 127.0.0.1, request and reply checksums, blank images.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServer
{
	public class Reply : List<KeyValuePair<string, string>>
	{
		public void Add(string key, object value)
		{
			Add(new KeyValuePair<string, string>(key, Convert.ToString(value, CultureInfo.InvariantCulture)));
		}
	}

	public partial class Server
	{
		public int Port { get; private set; }
		public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }
		public string Key;
		public int StartEnergy;
		public string MinVersion = "0";
		public Dictionary<string, Player> Players = new Dictionary<string, Player>();
		HttpListener listener;

		public static Server Start(int port, string key, int energy)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Server s = new Server { Port = port, Key = key, StartEnergy = energy };
			s.LoadData();
			s.listener = new HttpListener();
			s.listener.Prefixes.Add(s.Url);
			s.listener.Start();
			Task.Run(s.Loop);
			return s;
		}

		async Task Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				try { lock (this) Handle(ctx); }
				catch (Exception e) { Console.Error.WriteLine("[server] " + e); Send(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); }
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath;
			if (ctx.Request.HttpMethod == "GET" && path.EndsWith(".png"))
			{
				Send(ctx, 200, "image/png", blankPng);
				return;
			}
			List<KeyValuePair<string, string>> form = ParseForm(new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd());
			Dictionary<string, string> f = new Dictionary<string, string>();
			foreach (var kv in form) f.TryAdd(kv.Key, kv.Value);
			if (path == "/Banque/callback_android.php")
			{
				Send(ctx, 200, "text/plain", Encoding.UTF8.GetBytes(Receipt(f)));
				return;
			}
			if (path != "/gateway.php")
			{
				Send(ctx, 404, "text/plain", new byte[0]);
				return;
			}
			// The action's own fields come before the fields every request carries, which start at the last "apps".
			int end = form.FindLastIndex(kv => kv.Key == "apps");
			SortedDictionary<string, string> fields = new SortedDictionary<string, string>(StringComparer.Ordinal);
			foreach (var kv in form.Take(end < 0 ? form.Count : end)) fields[kv.Key] = kv.Value;
			string raw = string.Concat(fields.Select(kv => kv.Key + "=" + kv.Value + "&"));
			string longId;
			if (!f.ContainsKey("checksum") || f["checksum"] != Md5(raw + Key) || !f.TryGetValue("longId", out longId))
			{
				Send(ctx, 400, "text/plain", Encoding.UTF8.GetBytes("bad checksum"));
				return;
			}
			if (!Players.TryGetValue(longId, out Player p))
			{
				p = new Player { LongId = longId, UserId = (Players.Count + 1).ToString(), Energie = StartEnergy };
				Players[longId] = p;
			}
			Reply r = Action(ctx.Request.QueryString["action"] ?? "", ctx.Request.QueryString["ab_key"], fields, p);
			if (r == null)
			{
				Send(ctx, 400, "text/plain", Encoding.UTF8.GetBytes("bad request"));
				return;
			}
			StringBuilder json = new StringBuilder("{");
			foreach (var kv in r) json.Append(Quote(kv.Key)).Append(':').Append(Quote(kv.Value)).Append(',');
			json.Append("\"checksum\":").Append(Quote(Md5(string.Concat(r.Select(kv => kv.Key + "=" + kv.Value + "&")) + Key))).Append('}');
			Send(ctx, 200, "application/json", Encoding.UTF8.GetBytes(json.ToString()));
		}

		static void Send(HttpListenerContext ctx, int status, string type, byte[] body)
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}

		static List<KeyValuePair<string, string>> ParseForm(string body)
		{
			var list = new List<KeyValuePair<string, string>>();
			foreach (string part in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = part.IndexOf('=');
				string k = eq < 0 ? part : part.Substring(0, eq), v = eq < 0 ? "" : part.Substring(eq + 1);
				list.Add(new KeyValuePair<string, string>(WebUtility.UrlDecode(k), WebUtility.UrlDecode(v)));
			}
			return list;
		}

		public static string Md5(string text)
		{
			return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
		}

		static readonly JsonSerializerOptions relaxed = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		/// A JSON string, with the text's characters as they are (only quotes, backslashes and controls escaped).
		static string Quote(string s) { return JsonSerializer.Serialize(s, relaxed); }
	}
}
