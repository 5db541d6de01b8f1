/*
 * Runs a user scenario on a channel by publishing an event, not by executing the scenario
 * directly. The request's channel and scenario ids are resolved against the channel configuration,
 * and any miss logs an error and returns an InvalidCommand response. On success the method builds
 * an event initiator and a user initiator from the current user and the client data, wraps the
 * scenario in a UserScenariosEvent, publishes it as a channel event and answers Sended.
 */
using System.Linq;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.RealTimeFrameProviding.EventInitiators;
using Gardalor.RealTimeFrameProviding.SaveableEvents.UserActions;
using Gardalor.Scenario;
using AppEnvironment;

namespace AnalystConfiguration
{
    [RequestProcessorRegInfo(NeedSameVersion = false, NeedAuth = true, NeedConfig = false, NeedLicense = false, CanExecuteWhenIncorrectState = false)]
    public class RunUserScenarioRequestProcessor : SingleObjectRequestProcessor<RunUserScenarioRequest, UserScenarioStatusResponse>
    {
        private readonly CoreEventPublisher eventPublisher;
        private readonly IChannelsConfigReader channelsConfigReader;

        public RunUserScenarioRequestProcessor(IChannelsConfigReader configReader, CoreEventPublisher publisher)
        {
            channelsConfigReader = configReader;
            eventPublisher = publisher;
        }

        /// <summary>
        /// Unknown channel or scenario ids do not throw; each of the three lookups below ends in an
        /// InvalidCommand response instead.
        /// </summary>
        protected override UserScenarioStatusResponse ProcessAndGetResult(RunUserScenarioRequest request)
        {
            var channelId = request.ChannelId;
            var scenarioId = request.ScenarioId;
            var chConfig = channelsConfigReader.FindChannelConfig(channelId);
            
            if (chConfig == null)
            {
                ErrorLog.Write(
                    $"Channel not found: {channelId}");

                return new UserScenarioStatusResponse(UserScenarioStatus.InvalidCommand);
            }

            var userScenarios = chConfig.ChDef.UserScenarios;

            // A null list and an empty list are both treated as a channel with no scenarios.
            if (userScenarios is null || 
                !userScenarios.Any())
            {
                ErrorLog.Write(
                    $"UserScenarios of channel not found: {channelId}");

                return new UserScenarioStatusResponse(UserScenarioStatus.InvalidCommand);
            }

            // If several scenarios share an id, the first match in list order is chosen.
            var scenarioToExecute = userScenarios.
                FirstOrDefault(scenario => scenario.Id == scenarioId);
            
            if (scenarioToExecute is null)
            {
                ErrorLog.Write(
                    $"UserScenario not found: {scenarioId}");

                return new UserScenarioStatusResponse(UserScenarioStatus.InvalidCommand);
            }

            var userGuid = User.Id;
            // The initiator's name slot receives the scenario's name, not a user name.
            var userName = scenarioToExecute.Name;
            var userExternalSystemId = ClientData.UserId;
            var userExternalDisplayName = string.Empty;
            // The display name is filled only for external users and stays empty otherwise, for
            // both initiators below.
            if (User.IsExternal)
                userExternalDisplayName = User.DisplayName;

            var eventInitiator = new UserScenarioEventInitiator(
                channelId, 
                userGuid,
                userName,
                userExternalSystemId,
                userExternalDisplayName);

            var userInitiator = new UserInitiator(
                userGuid,
                userExternalSystemId,
                string.Empty,
                0,
                userExternalDisplayName);
            
            var rawEvent = new UserScenariosEvent
            {
                UserScenario = scenarioToExecute,
                UserInitiator = userInitiator
            };

            var eventForCall = CoreEvent.CreateChannelEvent(
                channelId,
                rawEvent,
                eventInitiator,
                EventCategories.None);
            
            eventPublisher.Publish(eventForCall);

            // Sended means the event was published; the method does not wait for the scenario's
            // outcome.
            return new UserScenarioStatusResponse(UserScenarioStatus.Sended);
        }
    }
}
