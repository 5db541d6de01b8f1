/*
 * Handles an authenticated request that activates one user scenario of a channel. It reads
 * channelid and scenarioid from the query, finds the channel in the channels config, picks the
 * scenario by id and publishes it as a channel event in the Alerts category. A channel missing
 * from the local config is proxied instead through the base class's ForwardToChannel. Every
 * failure inside ProcessRequest is caught and logged, so no exception leaves it.
 */
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.RealTimeFrameProviding.CoreFrame;
using Gardalor.RealTimeFrameProviding.EventInitiators;
using Gardalor.RealTimeFrameProviding.SaveableEvents.UserActions;
using Gardalor.RealTimeFrameProviding.Statistics;
using Gardalor.Serialization;
using System;
using System.Linq;
namespace AnalystConfiguration
{
	[RawRequestProcessorRegInfo(NeedAuth = true, RequestName = "activateuserscenario", RequestProcessorType = typeof(ActivateUserScenarioProcessor))]
	internal class ActivateUserScenarioProcessor : ChannelRequestProcessorBase
	{
		private readonly AppEnvironment.CoreEventPublisher eventPublisher;
		private readonly IChannelsConfigReader channelsConfigReader;
		public ActivateUserScenarioProcessor(AppEnvironment.ClientRequestContext requestContext, AppEnvironment.ClientConnection connection, IAuthorizator authorizator, IAppServiceHost serviceHost, IChannelsConfigReader channelsConfigReader, AppEnvironment.CoreEventPublisher eventPublisher, AppEnvironment.INotificationSettings notificationSettings)
			: base(requestContext, connection, authorizator, serviceHost, channelsConfigReader, notificationSettings)
		{
			this.channelsConfigReader = channelsConfigReader;
			this.eventPublisher = eventPublisher;
		}
		protected override void AfterConstruct()
		{
			// Lets browser pages from any origin read the response to this request.
			GetResponse().AddHeader("Access-Control-Allow-Origin", "*");
			CompleteConstruction();
		}
		public override void ProcessRequest()
		{
			try
			{
				Guid channelId;
				Guid scenarioId;
				if (!TryParseChannelId(out channelId))
				{
					throw new Exception("Fail on parse query parameter channelid");
				}
				// The id is set before the lookup, which reads it back through GetChannelId, as
				// ForwardToChannel also does.
				SetChannelId(channelId);
				var channel = channelsConfigReader.FindChannelConfig(GetChannelId());
				if (channel is null)
				{
					// The channel is not known here, so the whole request is proxied to the server
					// assigned to the channel and nothing is published locally.
					ForwardToChannel();
					return;
				}
				var scenarios = channel.ChDef.UserScenarios;
				if (scenarios is null || !scenarios.Any())
				{
					throw new Exception(string.Format("UserScenarios of channel not found: {0}", channelId));
				}
				// The scenario id is parsed only after the channel is known to have scenarios, so
				// a channel without any reports that error even when scenarioid is malformed.
				if (!TryParseScenarioId(out scenarioId))
				{
					throw new Exception("Fail on parse query parameter scenarioid");
				}
				// If several scenarios share the id, the first one in the list wins.
				var scenario = scenarios.FirstOrDefault((Gardalor.Scenario.UserScenario userScenario) => { return userScenario.Id == scenarioId; });
				if (scenario is null)
				{
					throw new Exception(string.Format("UserScenario not found: {0}", scenarioId));
				}
				// Null when the connection has no remote endpoint.
				var eventInitiatorIp = GetConnection().GetRemoteEndPoint()?.Address.ToString();
				var actorId = GetCurrentUser().Id;
				var scenarioName = scenario.Name;
				// This stays empty for internal users, while external users carry their display
				// name as the auth type in both initiators.
				var aisAuthType = string.Empty;
				if (GetCurrentUser().IsExternal)
				{
					aisAuthType = GetCurrentUser().DisplayName;
				}
				var eventInitiator = new UserScenarioEventInitiator(channelId, actorId, scenarioName, eventInitiatorIp, aisAuthType);
				var userInitiator = new UserInitiator(actorId, eventInitiatorIp, string.Empty, 0, aisAuthType);
				var rawEvent = new UserScenariosEvent
				{
					UserScenario = scenario,
					UserInitiator = userInitiator,
				};
				var @event = CoreEvent.CreateChannelEvent(channelId, rawEvent, eventInitiator, EventCategories.Alerts);
				eventPublisher.Publish(@event);
			}
			catch (Exception ex)
			{
				base.LoggerInstance.Error(ex, "Error processing RunuseScenario request.");
			}
		}
		/// <summary>
		/// A malformed value makes TryParse fail, which ProcessRequest turns into a logged
		/// exception.
		/// </summary>
		private bool TryParseChannelId(out Guid channelId) => Guid.TryParse(base.GetQueryParameters()["channelid"], out channelId);
		private bool TryParseScenarioId(out Guid scenarioId) => Guid.TryParse(base.GetQueryParameters()["scenarioid"], out scenarioId);
	}
}
