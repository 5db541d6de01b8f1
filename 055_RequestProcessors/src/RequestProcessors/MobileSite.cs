/*
 * Forwards web-client requests to a gateway address chosen from the host the client connects from.
 * SiteProcessor answers 403 when settings forbid the gateway and 404 when no address is found.
 * Otherwise it relays the request through an HTTP client with a doubled timeout, or redirects when
 * proxying is forbidden. A counter kept in the request's parameters stops a request once it has
 * been relayed too many times. MobileProcessor and VideoProcessor reuse this behaviour under other
 * request names, and only the video one requires authentication.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Config.ConfigProviding;
using Gardalor.Util;
using ServerCore;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(NeedAuth = false, NeedLicense = false, RequestName = "mobile",
        RequestProcessorType = typeof(MobileProcessor))]
    class MobileProcessor : SiteProcessor
    {
        public MobileProcessor(RequestContext clientProvider, IServerSettingsCache iServerSettingsProvider,
            ApiClientFactory iHttpSettingsProvider)
            : base(clientProvider, iServerSettingsProvider, iHttpSettingsProvider)
        {

        }
    }

	[RawRequestProcessorRegInfo(NeedAuth = false, NeedLicense = false, RequestName = "site",
		RequestProcessorType = typeof(SiteProcessor))]
	class SiteProcessor : RequestProcessorBase
    {
        /// <summary>
        /// Supplies the HTTP client used for relaying.
        /// </summary>
        private readonly RequestContext path;
	    private readonly ApiClientFactory requestMaker;
	    /// <summary>
	    /// Read once at construction; when null, both the gateway and proxying are treated as
	    /// allowed.
	    /// </summary>
	    private readonly ServerSettings serverSettings;

        /// <summary>
        /// Base relay timeout; RewriteMobileUrl passes twice this value, 30000 ms by default.
        /// </summary>
        protected int gatewayTimeoutMs = 15000;

		public SiteProcessor(RequestContext clientProvider, IServerSettingsCache iServerSettingsProvider, ApiClientFactory iHttpSettingsProvider)
		{
			this.path = clientProvider;
			this.requestMaker = iHttpSettingsProvider;

			this.serverSettings = iServerSettingsProvider.GetCachedServerSettings();
		}

        protected override void AfterConstruct()
        {
            // Any origin and any request header are allowed, so pages served from other origins
            // can call these endpoints.
            MyResponse.AddHeader("Access-Control-Allow-Origin", "*");
            MyResponse.AddHeader("Access-Control-Allow-Headers", "*");
        }

		public override void ProcessRequest()
		{
		    ActivityLog.Write("HttpSiteVideo");

		    if (this.serverSettings != null && this.serverSettings.GatewaySettings.ForbidGateway)
		    {
		        HttpResponseHelper.WriteResponse(MyCommunication.Response, HttpStatusCode.Forbidden,
		            "SymeZo is forbidden");
		        return;
		    }
			var httpGatewayAddressProvider = this.requestMaker.GetHttpGatewayAddressProvider();
			string host = UrlHelper.GetHostFromUrl(GetUsedInput().GetClientSocketAddress().ToString());
		    string gatewayAddress = httpGatewayAddressProvider.GetMobileAddress(host);
			if (String.IsNullOrEmpty(gatewayAddress))
			{
				LoggerFactory.LogError("Error receiving Symezo address, the application may not work."
				                   + "Close the request.");
				HttpResponseHelper.WriteResponse(MyCommunication.Response, HttpStatusCode.NotFound,
                    "SymeZo not found");
				return;
			}

		    // Proxying is the default; only an explicit ForbidProxy switches to a redirect.
		    if (this.serverSettings == null || !this.serverSettings.GatewaySettings.ForbidProxy)
		    {
		        RewriteMobileUrl(gatewayAddress);
		    }
		    else
		    {
                GetUsedInput().GetInputStream().Close();
		        // The redirect appends the original raw query string to the gateway address.
		        MyResponse.Redirect(gatewayAddress + GetUsedInput().GetQueryInRawFormat());
		    }
		}
		
		private void RewriteMobileUrl(string receivedMiscopGatewayAddress)
		{
			// Read from and written back into the request parameters: a missing or unparsable
			// value counts as 0, values 0 to 4 are relayed and stored as 1 to 5, and 5 or more
			// throws.
			const string key = "rawrequestlifetime";
			//no more than 5 cycles
			int.TryParse(GetUsedInput().GetParameters()[key], out var loopCount);
			if (loopCount > 4) 
			{
				string msg = string.Format("Detectively looping a request for ageli, lifetime = {0}", loopCount);
				LoggerInstance.Verbose(msg);
				throw new ServerRequestException(msg);
			}
            
		    loopCount++;
			GetUsedInput().GetParameters()[key] = loopCount.ToString();

			var httpClient = this.path.GetHttpClient();

			// Network and stream failures are only logged; no error response is written here.
			try
			{
				HttpResponseHelper.WriteResponse(MyCommunication, httpClient, receivedMiscopGatewayAddress, this.gatewayTimeoutMs * 2, CancellationToken.None);
			}
			catch (WebException ex)
			{
				this.LoggerInstance.Error(ex.Message);
			}
			catch (IOException ex)
			{
				this.LoggerInstance.Error(ex.Message);
			}
		}
	}

    [RawRequestProcessorRegInfo(NeedAuth = true, NeedLicense = false, RequestName = "video",
        RequestProcessorType = typeof(VideoProcessor))]
    class VideoProcessor : SiteProcessor
    {
        public VideoProcessor(RequestContext clientProvider, IServerSettingsCache iServerSettingsProvider,
            ApiClientFactory iHttpSettingsProvider)
            : base(clientProvider, iServerSettingsProvider, iHttpSettingsProvider)
        {

        }
    }
}
