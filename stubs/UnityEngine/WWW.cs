// Stand-in for UnityEngine's WWW: http(s) through System.Net.Http.HttpClient on a worker task, file:// read from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		// No connection is kept for a later request: a server that closes the connection after each answer (the CDN
		// stand-in, python's HTTP/1.0 http.server) would otherwise get the next request on a connection it has closed,
		// which then fails at once ("The response ended prematurely") without reaching it.
		private static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler { PooledConnectionLifetime = TimeSpan.Zero });

		private readonly string m_Url;
		private volatile bool m_Done;
		private byte[] m_Bytes;
		private string m_Error;
		private Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		private Texture2D m_Texture;
		private AssetBundle m_AssetBundle;

		public WWW(string url) : this(url, null, null) { }

		// With postData the request is a POST, otherwise a GET; headers as given.
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				ReadFile(url);
				return;
			}
			Task task = Task.Run(() => Fetch(url, postData, headers));
			StandInEngine.s_PendingRequests.Add(task);
		}

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Done; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done && m_Bytes != null ? m_Bytes : new byte[0]; } }
		public string text { get { return m_Done && m_Bytes != null ? Encoding.UTF8.GetString(m_Bytes) : string.Empty; } }
		public Dictionary<string, string> responseHeaders { get { return m_Done ? m_Headers : new Dictionary<string, string>(); } }

		// The picture is not decoded: a blank texture stands for it.
		public Texture2D texture
		{
			get
			{
				if (m_Texture == null)
					m_Texture = new Texture2D(2, 2);
				return m_Texture;
			}
		}

		// The downloaded bundle (see AssetBundle); null while loading, on an error, or when the bytes are no bundle.
		public AssetBundle assetBundle
		{
			get
			{
				if (m_AssetBundle == null && m_Done && m_Error == null)
				{
					try { m_AssetBundle = new AssetBundle(m_Bytes); }
					catch (InvalidDataException) { Debug.LogError("WWW: " + m_Url + " is no asset bundle"); }
				}
				return m_AssetBundle;
			}
		}

		public void Dispose() { }

		private void ReadFile(string url)
		{
			try
			{
				// "file:///" + an absolute path, as Unity code builds it, gives four slashes: still a local file.
				m_Bytes = File.ReadAllBytes(new Uri(url.Replace("file:////", "file:///")).LocalPath);
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			m_Done = true;
		}

		private async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				using (HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
				{
					if (postData != null)
						request.Content = new ByteArrayContent(postData);
					if (headers != null)
					{
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
							{
								request.Content.Headers.Remove(h.Key);
								request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
							}
						}
					}
					using (HttpResponseMessage response = await s_Client.SendAsync(request).ConfigureAwait(false))
					{
						Dictionary<string, string> found = new Dictionary<string, string>();
						found["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
						foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
							found[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
							found[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						m_Headers = found;
						m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						if (!response.IsSuccessStatusCode)
							m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			m_Done = true;
		}
	}
}
