// Stand-in for Unity's UnityWebRequest: a real HTTP GET through .NET's HttpClient.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		readonly string url;

		public bool isNetworkError { get; private set; }
		public bool isHttpError { get; private set; }
		public string error { get; private set; }
		public DownloadHandler downloadHandler { get; } = new DownloadHandler();

		UnityWebRequest(string url)
		{
			this.url = url;
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri);
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			return new UnityWebRequestAsyncOperation { task = Download() };
		}

		async Task Download()
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(url))
				{
					if (!response.IsSuccessStatusCode)
					{
						// Unity keeps an error response's body in downloadHandler.text; here text
						// stays null.
						isHttpError = true;
						error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
						return;
					}
					downloadHandler.text = await response.Content.ReadAsStringAsync();
				}
			}
			catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException)
			{
				isNetworkError = true;
				error = e.Message;
			}
		}

		/// <summary>
		/// Empty; Unity's Dispose frees the request's native resources.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
