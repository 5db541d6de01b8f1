// Types of 023 (defined nowhere else): the HTTP and JSON helpers of the cloud request client,
// written for its calls.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Config;
using Gardalor.ConfigProviding;

namespace PeerConnectionManagement
{
	/// <summary>Headers of one request and the HTTP calls made with them.</summary>
	internal class RequestHeaders
	{
		private static readonly HttpClient Client = new HttpClient();
		private readonly WebHeaderCollection _headers = new WebHeaderCollection();

		/// <summary>The headers.</summary>
		public WebHeaderCollection GetHeaders()
		{
			return _headers;
		}

		/// <summary>GET.</summary>
		public Task<HttpResponseMessage> GetAsync(string route, CancellationToken token)
		{
			return Send(new HttpRequestMessage(HttpMethod.Get, route), token);
		}

		/// <summary>PUT.</summary>
		public Task<HttpResponseMessage> PutAsync(string route, HttpContent content, CancellationToken token)
		{
			return Send(new HttpRequestMessage(HttpMethod.Put, route) { Content = content }, token);
		}

		/// <summary>POST.</summary>
		public Task<HttpResponseMessage> PostAsync(string route, HttpContent content, CancellationToken token)
		{
			return Send(new HttpRequestMessage(HttpMethod.Post, route) { Content = content }, token);
		}

		/// <summary>OPTIONS.</summary>
		public Task<HttpResponseMessage> OptionsAsync(string route, CancellationToken token)
		{
			return Send(new HttpRequestMessage(HttpMethod.Options, route), token);
		}

		private Task<HttpResponseMessage> Send(HttpRequestMessage request, CancellationToken token)
		{
			foreach (string name in _headers.AllKeys)
				request.Headers.TryAddWithoutValidation(name, _headers[name]);
			return Client.SendAsync(request, token);
		}
	}

	internal static class BasicAuthHelper
	{
		/// <summary>The Basic authorization value of a user and password.</summary>
		public static string BOimw596NT(string user, string password)
		{
			return "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
		}
	}

	internal static class JsonHelper
	{
		/// <summary>Reads JSON.</summary>
		public static T Deserialize<T>(string text)
		{
			return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(text);
		}

		/// <summary>Writes JSON.</summary>
		public static string IYdut7ZDsC(object value)
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(value);
		}
	}
}
