// Game server stand-in (not the real server), written from the client's calls in src/.
// This file: the HTTP host on 127.0.0.1, the request parsing (urlencoded and multipart forms) and
// the routing on what follows ".../api/user/", ".../api/master/" and ".../image/". The endpoints
// themselves are in Api.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace ServerStandIn
{
	/// <summary>One request's form fields (repeated names keep every value) and uploaded files.</summary>
	sealed class Request
	{
		public readonly Dictionary<string, List<string>> Fields = new Dictionary<string, List<string>>();
		public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

		public string this[string name] => Fields.TryGetValue(name, out var v) && v.Count > 0 ? v[0] : null;
		public bool Has(string name) => Fields.ContainsKey(name);
		public List<string> All(string name) => Fields.TryGetValue(name, out var v) ? v : new List<string>();

		public void Add(string name, string value)
		{
			if (!Fields.TryGetValue(name, out var list))
				Fields[name] = list = new List<string>();
			list.Add(value);
		}
	}

	/// <summary>A reply: a JSON body, or raw bytes with their content type.</summary>
	sealed class Reply
	{
		public int Status = 200;
		public JsonNode Json;
		public byte[] Bytes;
		public string ContentType;
	}

	static class Program
	{
		static readonly JsonSerializerOptions JsonOut = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		static int Main()
		{
			string port = Environment.GetEnvironmentVariable("SERVER_PORT");
			if (string.IsNullOrEmpty(port))
				port = "8080";
			string dataPath = Environment.GetEnvironmentVariable("SERVER_DATA");
			if (string.IsNullOrEmpty(dataPath))
				dataPath = Path.Combine(AppContext.BaseDirectory, "seed.json");

			var docOptions = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			var seed = JsonNode.Parse(File.ReadAllText(dataPath), null, docOptions).AsObject();
			var api = new Api(seed);

			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("Game server stand-in listening on http://127.0.0.1:" + port + "/ (data: " + dataPath + ")");

			// One request at a time: the state needs no locks and every reply is quick.
			while (true)
			{
				HttpListenerContext ctx = listener.GetContext();
				try
				{
					Serve(api, ctx);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("request failed: " + e);
					try { ctx.Response.Abort(); } catch (Exception) { }
				}
			}
		}

		static void Serve(Api api, HttpListenerContext ctx)
		{
			string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
			Request req = ReadRequest(ctx.Request);
			Reply reply;
			int i;
			string route;
			if ((i = path.IndexOf("/api/user/", StringComparison.Ordinal)) >= 0)
			{
				route = "user/" + path.Substring(i + 10).Trim('/');
				reply = api.User(path.Substring(i + 10).Trim('/'), req);
			}
			else if ((i = path.IndexOf("/api/master/", StringComparison.Ordinal)) >= 0)
			{
				route = "master/" + path.Substring(i + 12).Trim('/');
				reply = api.Master(path.Substring(i + 12).Trim('/'), req);
			}
			else if ((i = path.LastIndexOf("/image/", StringComparison.Ordinal)) >= 0)
			{
				route = "image/" + path.Substring(i + 7);
				reply = api.Image(path.Substring(i + 7));
			}
			else
			{
				route = path;
				reply = Api.UnknownEndpoint();
			}

			byte[] body;
			string type;
			if (reply.Bytes != null)
			{
				body = reply.Bytes;
				type = reply.ContentType;
			}
			else
			{
				// No BOM and no leading whitespace: the client tests StartsWith("[") / "{".
				body = new UTF8Encoding(false).GetBytes(reply.Json.ToJsonString(JsonOut));
				type = "application/json; charset=utf-8";
			}
			Console.Error.WriteLine(ctx.Request.HttpMethod + " " + route + " -> " + reply.Status);
			ctx.Response.StatusCode = reply.Status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.OutputStream.Close();
		}

		static Request ReadRequest(HttpListenerRequest http)
		{
			var req = new Request();
			string query = http.Url.Query;
			if (query.Length > 1)
				ParseUrlEncoded(query.Substring(1), req);
			if (!http.HasEntityBody)
				return req;

			byte[] body;
			using (var ms = new MemoryStream())
			{
				http.InputStream.CopyTo(ms);
				body = ms.ToArray();
			}
			string contentType = http.ContentType ?? string.Empty;
			if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
			{
				Match m = Regex.Match(contentType, "boundary=\"?([^\";]+)\"?", RegexOptions.IgnoreCase);
				if (m.Success)
					ParseMultipart(body, m.Groups[1].Value, req);
			}
			else
			{
				ParseUrlEncoded(Encoding.UTF8.GetString(body), req);
			}
			return req;
		}

		static void ParseUrlEncoded(string text, Request req)
		{
			foreach (string pair in text.Split('&'))
			{
				if (pair.Length == 0)
					continue;
				int eq = pair.IndexOf('=');
				string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				string value = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
				req.Add(name, value);
			}
		}

		static void ParseMultipart(byte[] body, string boundary, Request req)
		{
			byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
			byte[] headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
			int pos = IndexOf(body, delimiter, 0);
			while (pos >= 0)
			{
				int start = pos + delimiter.Length;
				if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-')
					break;
				if (start + 1 < body.Length && body[start] == '\r' && body[start + 1] == '\n')
					start += 2;
				int next = IndexOf(body, delimiter, start);
				if (next < 0)
					break;
				int end = next;
				if (end - 2 >= start && body[end - 2] == '\r' && body[end - 1] == '\n')
					end -= 2;
				int split = IndexOf(body, headerEnd, start);
				if (split >= 0 && split <= end)
				{
					string headers = Encoding.UTF8.GetString(body, start, split - start);
					int dataStart = Math.Min(split + 4, end);
					byte[] data = new byte[end - dataStart];
					Array.Copy(body, dataStart, data, 0, data.Length);
					string name = HeaderParameter(headers, "name");
					string fileName = HeaderParameter(headers, "filename");
					if (name != null)
					{
						if (fileName != null)
							req.Files[name] = data;
						else
							req.Add(name, Encoding.UTF8.GetString(data));
					}
				}
				pos = next;
			}
		}

		static string HeaderParameter(string headers, string parameter)
		{
			Match m = Regex.Match(headers, ";\\s*" + parameter + "\\s*=\\s*(?:\"([^\"]*)\"|([^;\\r\\n]*))", RegexOptions.IgnoreCase);
			if (!m.Success)
				return null;
			return m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value.Trim();
		}

		static int IndexOf(byte[] data, byte[] pattern, int from)
		{
			for (int i = from; i <= data.Length - pattern.Length; i++)
			{
				int j = 0;
				while (j < pattern.Length && data[i + j] == pattern[j])
					j++;
				if (j == pattern.Length)
					return i;
			}
			return -1;
		}
	}
}
