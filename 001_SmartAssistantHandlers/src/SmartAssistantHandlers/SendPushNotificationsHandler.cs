/*
 * Turns a push-notification request into mobile push messages and sends them through the face
 * event service. InitializeAsync reads the request parameters as JSON, maps each notification to a
 * text message for the users it lists, and awaits the push on a long-running task. The mapping is
 * lazy, so notification fields are read only when the push enumerates the messages inside that
 * task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Gardalor.MessengerBotIntegration;
using Gardalor.MobilePush;
using MessengerBotIntegration.SmartAssistant.RequestParameters;
using Gardalor.MessengerBotIntegration.DataTransferObject;
using MessengerBotIntegration.SmartAssistant.Types.RestTypes;
using Newtonsoft.Json;
using Gardalor.Util.TaskUtility;
using Gardalor.Config;

namespace SmartAssistantHandlers
{
    internal class SendPushNotificationsHandler : SmartAssistantRequestHandler
    {
        private readonly FaceEventService _smartAssistantPusher;

        public SendPushNotificationsHandler(FaceEventService smartAssistantPusher, SmartAssistantRequest smartAssistantRequest)
            : base(smartAssistantRequest)
        {
            _smartAssistantPusher = smartAssistantPusher;
        }

        public async override Task InitializeAsync()
        {
            // The Parameters value is turned back into a JSON string with ToString and then
            // deserialized into the typed parameters.
            var sendPushNotificationsToUsersRequestParameters = JsonConvert.DeserializeObject<SendPushNotificationsToUsersRequestParameters>(GetSmartAssistantRequest().Parameters.ToString());
            var mobilePushMessages = CreateMobilePushMessageFromParameters(sendPushNotificationsToUsersRequestParameters.PushNotifications);
            // Because the launch is awaited, InitializeAsync completes only after the push has
            // finished.
            await TaskLauncher.RunLongRunningTaskAsync(() => _smartAssistantPusher.Push(mobilePushMessages), "Exception during task execution");
        }

        /// <summary>
        /// A null collection yields an empty list and null entries are dropped. Every message is
        /// sent as text, and its recipients are copied into config User objects with only Id and
        /// Name set.
        /// </summary>
        private static IEnumerable<MobilePushRunnableMessage> CreateMobilePushMessageFromParameters(IReadOnlyCollection<PushNotification> notifications)
        {
            if (notifications == null)
                return new List<MobilePushRunnableMessage>();

            return notifications.Where(notification => notification != null).Select(notification =>
            {
                var users = notification.UsersToSend.Select(user => new Gardalor.Config.User { Id = user.Id, Name = user.Name }).ToList();

                return new MobilePushRunnableMessage
                {
                    SendType = MobilePushSendType.AsText,
                    ChannelId = notification.ChannelId,
                    ChannelName = notification.ChannelName,
                    DateTime = notification.DateTime,
                    EventType = notification.EventType,
                    MessageToSend = notification.MessageToSend,
                    ServerId = notification.ServerId,
                    UsersToSend = users,
                };
            });

        }
    }
}
