// The stand-in for the game's server: HTTP on 127.0.0.1, request and reply checksums, blank images.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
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
				Send(ctx, 200, "image/png", BlankPng(16, 16));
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
			// The job's fields come before the fields every request carries, which start at the last "apps".
			int end = form.FindLastIndex(kv => kv.Key == "apps");
			SortedDictionary<string, string> job = new SortedDictionary<string, string>(StringComparer.Ordinal);
			foreach (var kv in form.Take(end < 0 ? form.Count : end)) job[kv.Key] = kv.Value;
			string raw = string.Concat(job.Select(kv => kv.Key + "=" + kv.Value + "&"));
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
			Reply r = Action(ctx.Request.QueryString["action"] ?? "", ctx.Request.QueryString["ab_key"], job, p);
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
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
		}

		public static string Quote(string s)
		{
			StringBuilder b = new StringBuilder("\"");
			foreach (char c in s)
			{
				if (c == '"' || c == '\\') b.Append('\\').Append(c);
				else if (c == '\n') b.Append("\\n");
				else if (c == '\r') b.Append("\\r");
				else if (c == '\t') b.Append("\\t");
				else if (c < ' ') b.Append("\\u").Append(((int)c).ToString("x4"));
				else b.Append(c);
			}
			return b.Append('"').ToString();
		}

		// A blank (white) image, a valid PNG.
		public static byte[] BlankPng(int w, int h)
		{
			byte[] pixels = new byte[h * (w * 4 + 1)];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = (byte)(i % (w * 4 + 1) == 0 ? 0 : 255);
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(pixels, 0, pixels.Length);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, (uint)w);
			BigEndian(ihdr, 4, (uint)h);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[12 + data.Length];
			BigEndian(b, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type).CopyTo(b, 4);
			data.CopyTo(b, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			BigEndian(b, 8 + data.Length, ~crc);
			s.Write(b, 0, b.Length);
		}

		static void BigEndian(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}
	}
}
