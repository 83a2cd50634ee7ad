// Stand-in for the game's API server: answers POST /{api}/{method} on 127.0.0.1 with the file
// data/{api}/{method}.json, sealed the way the client's APIBase opens it.
//
// Data files: each file is the answer as the client reads it after decryption, the DataPack form
//   {"status": 0, "data": {...}}            a good answer (data shaped like the client's *Param class)
//   {"status": 1008, "message": "..."}      an error answer (any status but 0; the client shows message)
// Comments (// and /* */) are allowed in a file and are dropped before sending. A master table
// (MasterParam) may be written as {"json": {"data": [...]}}: an object under "json" is sent as its
// text, with "hash" set to the md5 of that text, as the client checks. No file: status 404 answer.
// Sealing: AES-128-CBC with the client's key, a fresh IV, then base64 of {"value": ..., "iv": ...}.
// The request (form field "data") is read and not used: the server keeps no rules of the game.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public class Server
	{
		// APIBase.CRYPTOGRAPHY_KEY
		const string Key = "YOUR_AES_KEY_16B";

		static readonly JsonSerializerOptions Compact = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		static readonly JsonDocumentOptions Lenient = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

		HttpListener listener;
		Thread thread;

		public string DataDir { get; set; }	// settable: a test may answer from its own copy
		public int Port { get; private set; }

		public Server(string dataDir)
		{
			DataDir = dataDir;
		}

		/// <summary>Starts listening on 127.0.0.1:port (0: a free port) and returns the port.</summary>
		public int Start(int port)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Port = port;
			thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			thread.Start();
			return port;
		}

		public bool Running { get { return listener != null; } }

		public void Stop()
		{
			if (listener == null) return;
			listener.Close();
			listener = null;
		}

		void Loop()
		{
			HttpListener l = listener;
			while (l.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = l.GetContext(); }
				catch (Exception) { return; }
				try { Handle(ctx); }
				catch (Exception e) { Console.WriteLine("error: " + e.Message); }
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath.Trim('/');
			using (StreamReader r = new StreamReader(ctx.Request.InputStream)) r.ReadToEnd();

			string[] parts = path.Split('/');
			int status;
			string body = null;
			if (ctx.Request.HttpMethod != "POST" || parts.Length != 2 || parts[0].Length == 0 || parts[1].Length == 0 || parts[0].StartsWith(".") || parts[1].StartsWith("."))
			{
				ctx.Response.StatusCode = 404;
				status = 404;
			}
			else
			{
				string answer = Answer(parts[0], parts[1], out status);
				body = Seal(answer);
			}
			Console.WriteLine(ctx.Request.HttpMethod + " " + path + " -> " + status);
			byte[] bytes = Encoding.UTF8.GetBytes(body ?? string.Empty);
			ctx.Response.ContentType = "text/plain; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		/// <summary>The plain answer (before sealing) for api/method, and its status.</summary>
		public string Answer(string api, string method, out int status)
		{
			string file = Path.Combine(DataDir, api, method + ".json");
			if (!File.Exists(file))
			{
				status = 404;
				return "{\"status\":404,\"message\":\"" + api + "/" + method + " はありません。\"}";
			}
			JsonNode node = JsonNode.Parse(File.ReadAllText(file), null, Lenient);
			TextMasters(node);
			JsonNode s = node is JsonObject ? node["status"] : null;
			status = s != null && s.GetValueKind() == JsonValueKind.Number ? s.GetValue<int>() : 1001;
			return node.ToJsonString(Compact);
		}

		// {"json": {...}} -> {"json": "...", "hash": md5}
		static void TextMasters(JsonNode node)
		{
			if (node is JsonArray)
			{
				foreach (JsonNode n in (JsonArray)node) TextMasters(n);
				return;
			}
			JsonObject obj = node as JsonObject;
			if (obj == null) return;
			JsonNode json = obj["json"];
			if (json is JsonObject || json is JsonArray)
			{
				string text = json.ToJsonString(Compact);
				obj["json"] = text;
				obj["hash"] = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
				return;
			}
			foreach (var kv in obj) TextMasters(kv.Value);
		}

		/// <summary>base64 of {"value": AES-CBC(text), "iv": iv}, as APIBase.ReplyBase opens it.</summary>
		public static string Seal(string text)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = Encoding.UTF8.GetBytes(Key);
				aes.Mode = CipherMode.CBC;
				aes.Padding = PaddingMode.PKCS7;
				aes.GenerateIV();
				byte[] src = Encoding.UTF8.GetBytes(text);
				byte[] enc = aes.CreateEncryptor().TransformFinalBlock(src, 0, src.Length);
				JsonObject wrap = new JsonObject { ["value"] = Convert.ToBase64String(enc), ["iv"] = Convert.ToBase64String(aes.IV) };
				return Convert.ToBase64String(Encoding.UTF8.GetBytes(wrap.ToJsonString()));
			}
		}

		/// <summary>The data folder beside the program, or stubs/GameServer/data from the working folder.</summary>
		public static string DefaultDataDir()
		{
			string beside = Path.Combine(AppContext.BaseDirectory, "data");
			if (Directory.Exists(beside)) return beside;
			return Path.Combine(Directory.GetCurrentDirectory(), "stubs", "GameServer", "data");
		}
	}
}
