/*
 * Sends one HTTP request to the bot service and hands back the raw response. Each call builds a
 * new request, takes the proxy from the current common config and adds a Basic Authorization
 * header when credentials are given. It writes a JSON body when there is data or the method is
 * POST. Failures come back as a null or error response instead of an exception.
 */
using Gardalor.MessengerBotIntegrationDTO;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.Network;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.ClientServer;
using EventAttachments;
using MessengerBotCommon;

namespace SmartAssistantHandlers
{
	class BotRequestSender : IHttpRequestSender, IBotComponent
	{
		private readonly ICommonConfigReader commonConfigProvider;
		private readonly IProxyResolver proxyResolver;
		private readonly ErrorLogger log = ErrorReporter.CreateWithDefaultContext("RequestExecuter");

		public BotRequestSender(ICommonConfigReader c, IProxyResolver g)
		{
			commonConfigProvider = c;
			proxyResolver = g;
		}

		public async Task<HttpWebResponse> SendHttpRequest(string uri, string method, AccountCredential credential, object requestData)
		{
			try
			{
				WebRequest request = WebRequest.Create(uri);

				((HttpWebRequest)request).Method = method;
				((HttpWebRequest)request).SendChunked = false;
				((HttpWebRequest)request).UserAgent = "Gardalor/1.0";

				// The config and proxy are read again on every call, so a changed proxy setting
				// takes effect with the next request.
				BotServiceSettings botServiceSettings = commonConfigProvider.GetCommonConfig().BotServiceSettings;
				request.Proxy = proxyResolver.GetProxy(botServiceSettings.ProxySettings);

				if (credential != null)
				{
					string res = AuthHeaderBuilder.GetBasicAuthString(credential.UserName, credential.PasswordHash);
					((HttpWebRequest)request).Headers.Add(HttpRequestHeader.Authorization, res);
				}

				// A POST with null data still gets a JSON content type and a serialized body.
				if (requestData != null || method.Equals("POST", StringComparison.InvariantCultureIgnoreCase))
				{
					((HttpWebRequest)request).ContentType = "application/json";

					string requestString = JsonSerializer.ToJsonString(requestData);
					using Stream bodyStream = await request.GetRequestStreamAsync();
					byte[] bytes = Encoding.UTF8.GetBytes(requestString);
					await bodyStream.WriteAsync(bytes, 0, bytes.Length);
					await bodyStream.FlushAsync();
				}

				WebResponse response = await request.GetResponseAsync();
				return (HttpWebResponse)response;
			}
			catch (UriFormatException)
			{
				return null;
			}
			catch (WebException ex)
			{
				log.Error(ex, "Error while execute bot service request " + uri);
				return (HttpWebResponse)ex.Response;
			}
		}
	}
}
