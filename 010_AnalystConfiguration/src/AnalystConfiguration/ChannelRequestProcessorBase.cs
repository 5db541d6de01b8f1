/*
 * Base for request processors scoped to one channel. ValidateRequest admits a request only if its
 * channel id parses and names an enabled channel in the videowall config store, and sends an error
 * otherwise. Subclasses then either handle the channel locally or call ForwardToChannel, directly
 * or through TrySendIfActive, to proxy the request to the server the config assigns to the
 * channel. Forwarding uses the local URL unless the settings favour the external one, and falls
 * back to the external URL when the local send fails.
 */
using Gardalor.ClientServer;
using Gardalor.ClientServer.RawProcessors;
using Gardalor.Config;
using Gardalor.Network;
using System.IO;
using System.Net;
using System.Threading;
namespace AnalystConfiguration
{
	internal abstract class ChannelRequestProcessorBase : EventUtilities.RawRequestProcessorBase
	{
		private readonly AppEnvironment.ClientRequestContext requestContext;
		private readonly IAppServiceHost serviceHost;
		private readonly AppEnvironment.INotificationSettings notificationSettings;
		/// <summary>
		/// Passed to every proxy send; it is protected and writable, so subclasses can change it.
		/// </summary>
		protected int ForwardTimeout = 15000;
		public ChannelRequestProcessorBase(AppEnvironment.ClientRequestContext requestContext, AppEnvironment.ClientConnection connection, IAuthorizator authorizator, IAppServiceHost serviceHost, IChannelsConfigReader channelsConfigReader, AppEnvironment.INotificationSettings notificationSettings)
			: base(connection, authorizator, channelsConfigReader)
		{
			this.requestContext = requestContext;
			this.serviceHost = serviceHost;
			this.notificationSettings = notificationSettings;
		}
		protected override bool ValidateRequest()
		{
			try
			{
				ChannelIdParameter.Parse(base.GetQueryParameters());
			}
			catch (ParameterParseException ex)
			{
				SendError(ex.Message);
				return false;
			}
			// Looked up in the videowall config store, not in the channels config reader given to
			// the constructor.
			Channel = serviceHost.VideowallConfigStore().GetConfig().ChannelsConfig.GetChannel(base.GetChannelId());
			if (Channel == null)
			{
				base.SendError("Channel is not found");
				return false;
			}
			if (Channel.IsDisabled)
			{
				base.SendError("Channel is disabled. Check your configuration");
				return false;
			}
			return true;
		}
		/// <summary>
		/// Returns false when the channel is published locally, leaving the caller to handle it;
		/// otherwise it forwards the request and returns true.
		/// </summary>
		protected bool TrySendIfActive()
		{
			if (AppEnvironment.ChannelEventPublisher.IsLocalChannel(base.GetChannelId()))
			{
				return false;
			}
			ForwardToChannel();
			return true;
		}
		protected void ForwardToChannel()
		{
			var serverUrls = serviceHost.VideowallConfigStore().GetConfig().GetServerByChannel(base.GetChannelId()).GetServerUrls(NetworkProtocol.Tcp);
			var responseTarget = requestContext.GetResponseTarget();
			try
			{
				var preferExternal = notificationSettings.PreferExternalUrl(serverUrls.LocalUrl);
				var hasExternalUrl = !string.IsNullOrEmpty(serverUrls.ExternalUrl);
				if (preferExternal && hasExternalUrl)
				{
					AppEnvironment.ProxyRequestSender.Send(base.GetRequest(), responseTarget, serverUrls.ExternalUrl, ForwardTimeout, CancellationToken.None);
				}
				else
				{
					try
					{
						AppEnvironment.ProxyRequestSender.Send(base.GetRequest(), responseTarget, serverUrls.LocalUrl, ForwardTimeout, CancellationToken.None);
					}
					catch (WebException)
					{
						if (!hasExternalUrl)
						{
							throw;
						}
						AppEnvironment.ProxyRequestSender.Send(base.GetRequest(), responseTarget, serverUrls.ExternalUrl, ForwardTimeout, CancellationToken.None);
					}
				}
			}
			catch (WebException ex)
			{
				base.LoggerInstance.Warning(ex.Message);
			}
			catch (IOException ex2)
			{
				base.LoggerInstance.Warning(ex2.Message);
			}
		}
	}
}
