// Stand-in for UniWeb's HTTP.Request: a real request sent through System.Net.Http.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace HTTP
{
	public class Request
	{
		private static readonly HttpClient s_Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

		public string method;
		public string uri;
		public byte[] bytes;
		public Headers headers = new Headers();
		/// <summary>Seconds; 0 or less waits as long as the server takes.</summary>
		public float timeout;
		/// <summary>Set once the answer is in or the request failed.</summary>
		public volatile bool isDone;
		/// <summary>The answer, whatever its status; null when the request failed before one came.</summary>
		public Response response;
		/// <summary>Why the request failed (network, timeout...); null when an answer came.</summary>
		public Exception exception;

		public Request(string method, string uri)
		{
			this.method = method;
			this.uri = uri;
		}

		public Request(string method, string uri, byte[] bytes) : this(method, uri)
		{
			this.bytes = bytes;
		}

		/// <summary>The body as UTF-8 text.</summary>
		public string Text
		{
			get { return bytes == null ? null : Encoding.UTF8.GetString(bytes); }
			set { bytes = value == null ? null : Encoding.UTF8.GetBytes(value); }
		}

		/// <summary>Starts the request now; yield the result in a coroutine to wait until it is done.</summary>
		public IEnumerator Send()
		{
			isDone = false;
			response = null;
			exception = null;
			// The engine's frame step waits a little for pending requests, as it does for WWW.
			UnityEngine.StandInEngine.s_PendingRequests.Add(Task.Run(Run));
			return WaitUntilDone();
		}

		private IEnumerator WaitUntilDone()
		{
			while (!isDone) yield return null;
		}

		private async Task Run()
		{
			try
			{
				using (CancellationTokenSource cts = timeout > 0f ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource())
				using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), uri))
				{
					if (bytes != null) message.Content = new ByteArrayContent(bytes);
					foreach (KeyValuePair<string, List<string>> header in headers.All)
					{
						if (message.Headers.TryAddWithoutValidation(header.Key, header.Value)) continue;
						if (message.Content != null) message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
					try
					{
						using (HttpResponseMessage answer = await s_Client.SendAsync(message, cts.Token))
						{
							Response res = new Response { status = (int)answer.StatusCode };
							foreach (KeyValuePair<string, IEnumerable<string>> h in answer.Headers)
								foreach (string v in h.Value) res.headers.Add(h.Key, v);
							foreach (KeyValuePair<string, IEnumerable<string>> h in answer.Content.Headers)
								foreach (string v in h.Value) res.headers.Add(h.Key, v);
							res.bytes = await answer.Content.ReadAsByteArrayAsync(cts.Token);
							response = res;
						}
					}
					catch (OperationCanceledException) when (cts.IsCancellationRequested)
					{
						throw new TimeoutException("HTTP request timed out after " + timeout + " s: " + method + " " + uri);
					}
				}
			}
			catch (Exception e)
			{
				exception = e;
			}
			finally
			{
				isDone = true;
			}
		}
	}
}
