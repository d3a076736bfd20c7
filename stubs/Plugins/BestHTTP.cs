// Stand-in for the BestHTTP plugin (namespace BestHTTP): requests sent through HttpClient on a background task, callbacks run on the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
	public enum HTTPMethods
	{
		Get,
		Head,
		Post,
		Put,
		Delete
	}

	public enum HTTPRequestStates
	{
		Initial,
		Processing,
		Finished,
		Error,
		Aborted,
		TimedOut
	}

	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public class HTTPRequest
	{
		private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(20) }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		private readonly List<Tuple<string, byte[], string, string>> binaries = new List<Tuple<string, byte[], string, string>>();
		private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
		private CancellationTokenSource cancel;

		public Uri Uri { get; private set; }
		public HTTPMethods MethodType { get; set; }
		public OnRequestFinishedDelegate Callback { get; set; }
		public byte[] RawData { get; set; }
		public TimeSpan Timeout { get; set; }
		public object Tag { get; set; }
		public HTTPRequestStates State { get; private set; }
		public HTTPResponse Response { get; private set; }
		public Exception Exception { get; private set; }

		public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null)
		{
		}

		public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback)
		{
		}

		public HTTPRequest(Uri uri, HTTPMethods methodType) : this(uri, methodType, null)
		{
		}

		public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
		{
			Uri = uri;
			MethodType = methodType;
			Callback = callback;
			Timeout = TimeSpan.FromSeconds(60);
		}

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddBinaryData(string fieldName, byte[] content, string fileName = null, string mimeType = null)
		{
			binaries.Add(Tuple.Create(fieldName, content, fileName ?? fieldName, mimeType ?? "application/octet-stream"));
		}

		public void AddHeader(string name, string value)
		{
			headers.Add(new KeyValuePair<string, string>(name, value));
		}

		public void SetHeader(string name, string value)
		{
			headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
			AddHeader(name, value);
		}

		public HTTPRequest Send()
		{
			State = HTTPRequestStates.Processing;
			// The timeout starts here and covers connecting as well as reading the whole reply. In
			// BestHTTP, Timeout counts only once the connection is made, and ConnectTimeout covers
			// the connection itself.
			cancel = new CancellationTokenSource(Timeout);
			HttpRequestMessage message = BuildMessage();
			CancellationTokenSource token = cancel;
			Task.Run(async () =>
			{
				HTTPResponse response = null;
				Exception error = null;
				HTTPRequestStates state;
				try
				{
					using (HttpResponseMessage reply = await client.SendAsync(message, token.Token))
					{
						response = new HTTPResponse((int)reply.StatusCode, reply.ReasonPhrase, await reply.Content.ReadAsByteArrayAsync(token.Token),
							reply.Headers.Concat(reply.Content.Headers).GroupBy(h => h.Key.ToLowerInvariant()).ToDictionary(g => g.Key, g => g.SelectMany(h => h.Value).ToList()));
					}
					state = HTTPRequestStates.Finished;
				}
				catch (OperationCanceledException e)
				{
					error = e;
					state = State == HTTPRequestStates.Aborted ? HTTPRequestStates.Aborted : HTTPRequestStates.TimedOut;
				}
				catch (Exception e)
				{
					error = e;
					state = HTTPRequestStates.Error;
				}
				Host.Post(() => Finish(state, response, error));
			});
			return this;
		}

		public void Abort()
		{
			if (State == HTTPRequestStates.Processing)
			{
				State = HTTPRequestStates.Aborted;
				cancel.Cancel();
			}
		}

		private void Finish(HTTPRequestStates state, HTTPResponse response, Exception error)
		{
			State = state;
			Response = response;
			Exception = error;
			if (Callback != null)
			{
				Callback(this, response);
			}
		}

		private HttpRequestMessage BuildMessage()
		{
			HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
			if (RawData != null)
			{
				message.Content = new ByteArrayContent(RawData);
			}
			else if (binaries.Count > 0)
			{
				MultipartFormDataContent form = new MultipartFormDataContent();
				foreach (KeyValuePair<string, string> f in fields)
				{
					form.Add(new StringContent(f.Value ?? string.Empty, Encoding.UTF8), f.Key);
				}
				foreach (Tuple<string, byte[], string, string> b in binaries)
				{
					ByteArrayContent data = new ByteArrayContent(b.Item2);
					data.Headers.ContentType = MediaTypeHeaderValue.Parse(b.Item4);
					form.Add(data, b.Item1, b.Item3);
				}
				message.Content = form;
			}
			else if (fields.Count > 0)
			{
				message.Content = new FormUrlEncodedContent(fields);
			}
			foreach (KeyValuePair<string, string> h in headers)
			{
				if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
				{
					message.Content.Headers.Remove(h.Key);
					message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			}
			return message;
		}
	}

	public class HTTPResponse
	{
		private Texture2D texture;

		public int StatusCode { get; private set; }
		public string Message { get; private set; }
		public byte[] Data { get; private set; }
		public Dictionary<string, List<string>> Headers { get; private set; }

		internal HTTPResponse(int statusCode, string message, byte[] data, Dictionary<string, List<string>> headers)
		{
			StatusCode = statusCode;
			Message = message;
			Data = data;
			Headers = headers;
		}

		public bool IsSuccess
		{
			get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; }
		}

		public string DataAsText
		{
			get { return Data == null ? string.Empty : Encoding.UTF8.GetString(Data); }
		}

		public Texture2D DataAsTexture2D
		{
			get
			{
				if (texture == null && Data != null)
				{
					texture = new Texture2D(0, 0);
					texture.LoadImage(Data);
				}
				return texture;
			}
		}

		public string GetFirstHeaderValue(string name)
		{
			List<string> values;
			return Headers.TryGetValue(name.ToLowerInvariant(), out values) && values.Count > 0 ? values[0] : null;
		}
	}
}
