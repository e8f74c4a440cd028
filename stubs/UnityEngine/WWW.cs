// Stand-in for the Unity engine: WWW and WWWForm, web requests sent over HTTP in the background.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : YieldInstruction
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });
		Task<Answer> request;

		class Answer
		{
			public byte[] bytes;
			public string error;
		}

		public WWW(string url)
		{
			Begin(url, null, null);
		}

		public WWW(string url, WWWForm form)
		{
			Begin(url, form.data, form.headers);
		}

		public bool isDone
		{
			get { return request.IsCompleted; }
		}

		public string error
		{
			get { return isDone ? request.Result.error : null; }
		}

		/// <summary>
		/// This stub always decodes the body as UTF-8, while Unity uses the charset named in the
		/// response's Content-Type header and falls back to UTF-8 only when there is none.
		/// </summary>
		public string text
		{
			get { return isDone ? Encoding.UTF8.GetString(request.Result.bytes) : ""; }
		}

		internal override bool KeepWaiting
		{
			get { return !isDone; }
		}

		// Hosts ending in ".example" are the game's online services: they go to GAME_SERVER (host:port).
		internal static string Route(string url)
		{
			Uri uri;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.Host.EndsWith(".example", StringComparison.OrdinalIgnoreCase))
			{
				string server = Environment.GetEnvironmentVariable("GAME_SERVER");
				if (string.IsNullOrEmpty(server))
				{
					server = "127.0.0.1:8080";
				}
				return "http://" + server + uri.PathAndQuery;
			}
			return url;
		}

		void Begin(string url, byte[] data, Hashtable headers)
		{
			string target = Route(url);
			request = Task.Run(() => Send(target, data, headers));
		}

		static async Task<Answer> Send(string url, byte[] data, Hashtable headers)
		{
			Answer answer = new Answer();
			try
			{
				HttpRequestMessage message = new HttpRequestMessage(data == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (data != null)
				{
					message.Content = new ByteArrayContent(data);
				}
				if (headers != null)
				{
					foreach (DictionaryEntry h in headers)
					{
						string name = h.Key.ToString();
						string value = h.Value.ToString();
						if (!message.Headers.TryAddWithoutValidation(name, value) && message.Content != null)
						{
							message.Content.Headers.TryAddWithoutValidation(name, value);
						}
					}
				}
				using (HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false))
				{
					answer.bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
					{
						answer.error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				answer.bytes = new byte[0];
				answer.error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			return answer;
		}
	}

	public sealed class WWWForm
	{
		List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
		}

		public Hashtable headers
		{
			get
			{
				Hashtable h = new Hashtable();
				h["Content-Type"] = "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				StringBuilder body = new StringBuilder();
				foreach (KeyValuePair<string, string> f in fields)
				{
					if (body.Length > 0)
					{
						body.Append('&');
					}
					body.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
				}
				return Encoding.UTF8.GetBytes(body.ToString());
			}
		}
	}
}
