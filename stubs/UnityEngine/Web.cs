// Stand-in for Unity's WWW and WWWForm, handed on to HttpClient. The game code's fixed server
// address goes to the GAME_SERVER setting (default http://127.0.0.1:8080); a request to any other
// host fails with an error and never connects, and a file:// address reads the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		internal readonly List<(string field, byte[] data, string file, string type)> files = new List<(string, byte[], string, string)>();

		public void AddField(string fieldName, string value)
		{
			if (value == null) throw new ArgumentNullException(nameof(value));
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}
		public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { files.Add((fieldName, contents, fileName, mimeType)); }
	}

	public class WWW : IDisposable
	{
		const string CODE_SERVER = "http://203.0.113.10";
		/// <summary>
		/// Requests give up with an error after 30 seconds, where Unity's WWW sets no timeout of
		/// its own.
		/// </summary>
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		byte[] body = new byte[0];
		string failure;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			// Each request counts in Player.pendingRequests until its task ends, a count Unity's
			// WWW does not keep.
			Interlocked.Increment(ref Player.pendingRequests);
			task = Fetch(url, form).ContinueWith(t => Interlocked.Decrement(ref Player.pendingRequests));
		}

		async Task Fetch(string url, WWWForm form)
		{
			try
			{
				if (url.StartsWith("file://"))
				{
					body = await File.ReadAllBytesAsync(new Uri(url).LocalPath);
					return;
				}
				string server = (Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:8080").TrimEnd('/');
				if (url.StartsWith(CODE_SERVER + "/")) url = server + url.Substring(CODE_SERVER.Length);
				else if (!url.StartsWith(server + "/"))
				{
					// This machine has no network: only the game server stand-in is reachable.
					failure = "Cannot resolve destination host";
					return;
				}
				HttpResponseMessage response;
				if (form == null) response = await client.GetAsync(url);
				else if (form.files.Count == 0) response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
				else
				{
					var content = new MultipartFormDataContent();
					foreach (var f in form.fields) content.Add(new StringContent(f.Value, Encoding.UTF8), f.Key);
					foreach (var f in form.files)
					{
						var part = new ByteArrayContent(f.data);
						part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.type);
						content.Add(part, f.field, f.file);
					}
					response = await client.PostAsync(url, content);
				}
				body = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? failure : null; } }
		public byte[] bytes { get { return body; } }
		public string text { get { return Encoding.UTF8.GetString(body); } }

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(body);
				return t;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(body); }
		/// <summary>
		/// Disposing does nothing here, where Unity's WWW aborts a request that is still running.
		/// </summary>
		public void Dispose() { }
	}
}
