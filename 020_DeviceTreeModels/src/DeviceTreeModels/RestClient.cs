using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ExternalSystems.Common;
using FrameProviding;

namespace DeviceTreeModels
{
	/// <summary>
	/// Represents rest client for DorraTro.
	/// </summary>
	public class RestClient : IRestClient, IDisposable
	{
		/// <summary>
		/// The token is fixed for the client's lifetime; after it expires, a new RestClient with a
		/// fresh token is needed.
		/// </summary>
		private readonly string _token;

		private readonly HttpClient _httpClient;

		public RestClient(string host, string token)
		{
			_httpClient = HttpClientFactory.CreateHttpClient();
			// Host must be an absolute URI with scheme, unlike LoginSession which takes a bare
			// host; otherwise the Uri constructor throws.
			_httpClient.BaseAddress = new Uri(host);
			_token = token;
		}

		/// <inheritdoc />
		public void Dispose()
		{
			_httpClient.Dispose();
		}

		/// <summary>
		/// Submits GET request with specified path and returns response as string
		/// </summary>
		/// <param name="path">Resource to be requested</param>
		/// <param name="cancellationToken"></param>
		/// <returns>Response string</returns>
		public async Task<string> GetStringAsync(string path, CancellationToken cancellationToken)
		{
			// The token is appended with "&", so path must already contain a query string, e.g.
			// "/api/devices?page=1" becomes "/api/devices?page=1&token=abc".
			var uri = path + "&token=" + _token;
			var response = await SendGetAsync(uri, cancellationToken);

			return await response.Content.ReadAsStringAsync();
		}

		/// <summary>
		/// Sends a GET request to the specified Uri as an asynchronous operation.
		/// </summary>
		/// <param name="relativePath"> The uri for the service, specifying GET parameters.</param>
		/// <param name="cancellationToken"></param>
		/// <exception cref="RequestException"> Customized exception</exception>
		/// <returns>The task object representing the asynchronous operation.</returns>
		private async Task<HttpResponseMessage> SendGetAsync(string relativePath, CancellationToken cancellationToken)
		{
			// Marked relative so it resolves against BaseAddress; an absolute string here makes
			// the Uri constructor throw.
			var fullUrl = new Uri(relativePath, UriKind.Relative);

			try
			{
				var result = await _httpClient.GetAsync(fullUrl, cancellationToken);
				await result.EnsureSuccessAsync();

				return result;
			}
			catch (HttpRequestException httpRequestException)
			{
				// The message includes the relative URL without the token parameter, so it can
				// appear wherever the exception is logged.
				var tokenIndex = relativePath.LastIndexOf("&token=", StringComparison.Ordinal);
				var loggedPath = tokenIndex >= 0 ? relativePath.Substring(0, tokenIndex) : relativePath;
				throw new RequestException(
					string.Format("DorraTro. RestClient. Error while sending GET request {0}", loggedPath),
					httpRequestException);
			}
		}
	}
}
