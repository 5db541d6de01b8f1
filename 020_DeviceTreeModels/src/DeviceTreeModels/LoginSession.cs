/*
 * Obtains an authentication token by posting the configured login and password as JSON to the
 * host's auth endpoint and reading the token from the reply body. The constructor, or
 * FromSettings, fixes scheme, host and credentials once. LoginAsync then sends the request, checks
 * the status through the shared success check and deserializes the reply.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ExternalSystems.Common;
using FrameProviding;
using Newtonsoft.Json;
using DorraTro.Session;
using DorraTro.Settings.GeneralSettings;

namespace DeviceTreeModels
{
	internal class LoginSession
	{
		private readonly string _login;

		private readonly string _password;

		private readonly HttpClient _httpClient;

		private readonly string _baseUrl;

		public LoginSession(string host,
			string login,
			string password,
			bool isSecureConnection)
		{
			_login = login;
			_password = password;

			var scheme = isSecureConnection ? "https" : "http";
			// No trailing slash is added here, so appended paths must start with a slash.
			_baseUrl = scheme + "://" + host;

			_httpClient = HttpClientFactory.CreateHttpClient();
		}

		/// <summary>
		///     Creates login session from connection settings.
		/// </summary>
		public static LoginSession FromSettings(DorraTroGeneralSettings settings)
		{
			return new LoginSession(
				settings.Host,
				settings.UserName,
				settings.Password,
				settings.IsSecureConnectionEnabled);
		}

		public async Task<string> LoginAsync(CancellationToken cancellationToken)
		{
			var loginUrl = _baseUrl + "/api/system/auth";

			// Null credentials are sent as empty strings, and uid is always empty.
			var jsonCredentials = new StringContent(JsonConvert.SerializeObject(new
			{
				login = _login ?? string.Empty,
				password = _password ?? string.Empty,
				uid = string.Empty
			}));

			jsonCredentials.Headers.ContentType =
					new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

			string responseText;
			try
			{
				var loginResponse = await _httpClient.PostAsync(loginUrl, jsonCredentials, cancellationToken);

				responseText = await loginResponse.Content.ReadAsStringAsync();
				await loginResponse.EnsureSuccessAsync();
			}
			catch (HttpRequestException httpRequestException)
			{
				// Only HttpRequestException is wrapped here. Status errors thrown by the success
				// check, and cancellation, pass through unchanged.
				throw new RequestException("DorraTro. SessionManager. Error creating login session",
					httpRequestException);
			}

			var token = JsonConvert.DeserializeObject<DorraTroAuthDto>(responseText).Token;

			DorraTroPlugin.GetLogger().LogInformation("Successfully created session");
			return token;
		}
	}
}
