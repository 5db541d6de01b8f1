/*
 * Logs in to a Biostar server and sends requests within the session that login creates. LoginAsync
 * posts the credentials and returns the server's bs-session-id header value. Callers pass that id
 * to StartEventsAsync or LogoutAsync, or to a RestClient that sends it with every GET. Each
 * request checks the reply body with ResponseValidator before the HTTP status. A non-success
 * status is rethrown as RequestFailedException carrying the URL and the body read so far.
 */
using System;
using System.Threading.Tasks;
using System.Net;
using System.Net.Security;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Net.WebSockets;
using Torvinix.Biostar2.Settings;

namespace BioStar.Rest.Models
{
	/// <summary>
	///  Biostar client used to communicate with Biostar via Session mode
	/// </summary>
	internal class SessionClient
	{
		/// <summary>
		/// Credentials are kept in memory for every LoginAsync call.
		/// </summary>
		private readonly string m_login;
		private readonly string m_password;		
		private readonly HttpClient m_httpClient;
		private readonly string m_baseRestUri;

		public SessionClient(string host, string login, string password, Boolean httpsEnabled)
		{
			m_login = login;
			m_password = password;

			string scheme = httpsEnabled ? "https" : "http";

			m_baseRestUri = scheme + "://" + host;

			m_httpClient = HttpClientFactory.Create();
		}

		static public SessionClient FromSettings(BiostarGeneralSettings settings)
        {
			return new SessionClient(settings.Host, settings.UserName, settings.Password, settings.IsSecureConnectionEnabled);
		}

		public async System.Threading.Tasks.Task<String> LoginAsync(CancellationToken cancellationToken)
		{
			// Serializes to {"User":{"login_id":...,"password":...}}.
			var loginDataStr = JsonConvert.SerializeObject(new { User = new { login_id = m_login, password = m_password } });

			string loginSessionEndPoint = m_baseRestUri + "/" + "api/login";

			StringContent loginData = new StringContent(loginDataStr);
			loginData.Headers.ContentType = new MediaTypeHeaderValue("application/json");

			// Transport failures thrown by this call occur before the try block, so they are not
			// wrapped in RequestFailedException.
			HttpResponseMessage response = await m_httpClient.PostAsync(loginSessionEndPoint, loginData, cancellationToken);

			// Stays empty in the wrapped exception if reading the content itself fails.
			string responseBody = "";

			try
			{
				responseBody = await response.Content.ReadAsStringAsync();
				// Runs before the status check, so an error code in the body raises its own
				// exception even when the HTTP status is also a failure.
				ResponseValidator.ThrowOnError(responseBody);

				response.EnsureSuccessStatusCode();
			}
			catch (HttpRequestException e)
			{
				throw new RequestFailedException("Biostar. SessionClient. Error creating login session", e, loginSessionEndPoint, responseBody);
			}

			// GetValues throws InvalidOperationException if the reply has no bs-session-id header.
			var headerValues = response.Headers.GetValues("bs-session-id");

			// Only the first value is used if the header repeats.
			string sessionId = headerValues.First();

			BiostarPlugin.GetLogger().Debug("Successfuly created Login Session");

			return sessionId;
		}

		/// <summary>
		/// Starts the event stream for a login session
		/// </summary>
		/// <param name="sessionId"></param>
		public async System.Threading.Tasks.Task StartEventsAsync(string sessionId, CancellationToken cancellationToken)
		{
			// This is the full URL built from the base, not a relative one.
			string relativeUrl = m_baseRestUri + "/api/events/start";

			await SendPostAsync(relativeUrl, sessionId, cancellationToken);
		}

		/// <summary>
		/// Terminates a login session
		/// </summary>
		/// <param name="sessionId"></param>
		public async System.Threading.Tasks.Task LogoutAsync(string sessionId, CancellationToken cancellationToken)
		{
			string relativeUrl = m_baseRestUri + "/api/logout";

			await SendPostAsync(relativeUrl, sessionId, cancellationToken);
		}

		/// <summary>
		/// Shared by StartEventsAsync and LogoutAsync: it sends an empty POST that carries the
		/// session id and asks for JSON, then applies the same body-then-status checks as login.
		/// </summary>
		private async System.Threading.Tasks.Task SendPostAsync(string relativeUrl, string sessionId, CancellationToken cancellationToken)
		{
			var sendRequest = new HttpRequestMessage
			{
				Method = HttpMethod.Post,
				RequestUri = new Uri(relativeUrl),
				Headers =
				{
					{ "bs-session-id", sessionId },
				}
			};

			// The enum name gives the header name "Accept".
			sendRequest.Headers.Add(System.Net.HttpRequestHeader.Accept.ToString(), "application/json");

			HttpResponseMessage response = await m_httpClient.SendAsync(sendRequest, cancellationToken);

			string responseBody = "";

			try
			{
				responseBody = await response.Content.ReadAsStringAsync();
				ResponseValidator.ThrowOnError(responseBody);

				response.EnsureSuccessStatusCode();
			}
			catch (HttpRequestException e)
			{
				throw new RequestFailedException("Biostar. SessionClient. Error while sending POST request", e, relativeUrl, responseBody);
			}
		}
	}

	/// <summary>
	///  General rest client performing GET requests within a login session.
	/// </summary>
	public class RestClient : IAsyncLookup
	{
		private readonly HttpClient m_httpClient;

		/// <summary>
		/// Each instance gets its own HttpClient bound to one base address and one session.
		/// </summary>
		public RestClient(string baseUri, string sessionId)
		{
			m_httpClient = HttpClientFactory.Create();

			m_httpClient.BaseAddress = new Uri(baseUri);

			// Default headers make every GET from this client carry the session id.
			m_httpClient.DefaultRequestHeaders.Add("bs-session-id", sessionId);
		}

		/// <summary>
		/// Performs Get request
		/// </summary>
		/// <param name="relativeUrl">Url to perform GET request for</param>
		/// <returns>Response in string format</returns>
		public async Task<string> LookupAsync(String relativeUrl)
		{
			// An absolute URL string throws UriFormatException here.
			Uri resourceUri = new Uri(relativeUrl, UriKind.Relative);

			HttpResponseMessage response = await m_httpClient.GetAsync(resourceUri);

			string responseBody = "";

			try
			{
				responseBody = await response.Content.ReadAsStringAsync();
				ResponseValidator.ThrowOnError(responseBody);

				response.EnsureSuccessStatusCode();
			}
			catch (HttpRequestException e)
			{
				// Reports the resolved absolute URI, not the relative path passed in.
				throw new RequestFailedException("Biostar. RestClient. Error performing Get request", e, response.RequestMessage.RequestUri.ToString(), responseBody);
			}

			return responseBody;
		}
	}
}
