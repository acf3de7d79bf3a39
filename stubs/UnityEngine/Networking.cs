// Stand-in for the engine's web requests (UnityWebRequest, DownloadHandlerBuffer, WWW, WWWForm):
// each makes a real HTTP request with .NET's HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
	}

	public class DownloadHandlerBuffer : DownloadHandler
	{
	}

	public class UnityWebRequest : IDisposable
	{
		internal static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		readonly string url;
		Task<HttpResponseMessage> request;
		HttpResponseMessage response;

		public UnityWebRequest(string url) { this.url = url; }

		public DownloadHandler downloadHandler { get; set; }

		public string error { get; private set; }

		public bool isError { get { return error != null; } }

		/// <summary>Starts the GET; the operation is done when the answer, or the failure, is in.</summary>
		public AsyncOperation Send()
		{
			request = client.GetAsync(url);
			return new Operation(this);
		}

		/// <summary>True once the answer, or the failure, is in; the request runs meanwhile.</summary>
		public bool isDone
		{
			get
			{
				if (request == null || !request.IsCompleted) return false;
				Finish();
				return true;
			}
		}

		public void Dispose()
		{
			if (response != null) response.Dispose();
		}

		public string GetResponseHeader(string name)
		{
			if (response == null) return null;
			IEnumerable<string> values;
			if (response.Headers.TryGetValues(name, out values) || response.Content.Headers.TryGetValues(name, out values))
				return string.Join(", ", values);
			return null;
		}

		void Finish()
		{
			try
			{
				response = request.GetAwaiter().GetResult();
			}
			catch (Exception e)
			{
				error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		class Operation : AsyncOperation
		{
			readonly UnityWebRequest owner;
			bool finished;

			public Operation(UnityWebRequest owner) { this.owner = owner; }

			// The engine polls isDone once a frame; the answer is waited for there, so a run of
			// simulated frames sees it in the frame after Send.
			public override bool isDone
			{
				get
				{
					if (!finished)
					{
						owner.Finish();
						finished = true;
					}
					return true;
				}
			}
		}
	}
}

namespace UnityEngine
{
	public class WWWForm
	{
	}

	/// <summary>
	/// A form request: with a WWWForm the engine sends a POST. As in the engine it runs meanwhile;
	/// until isDone there is no error, no text and no header.
	/// </summary>
	public class WWW
	{
		readonly Task request;

		public WWW(string url, WWWForm form)
		{
			responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			text = "";
			request = Task.Run(() => Fetch(url));
		}

		public bool isDone { get { return request.IsCompleted; } }

		void Fetch(string url)
		{
			try
			{
				var response = Networking.UnityWebRequest.client.PostAsync(url, new ByteArrayContent(new byte[0])).GetAwaiter().GetResult();
				var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				foreach (var header in response.Headers) headers[header.Key] = string.Join(", ", header.Value);
				text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				responseHeaders = headers;
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		public string error { get; private set; }
		public string text { get; private set; }
		public Dictionary<string, string> responseHeaders { get; private set; }
	}
}
