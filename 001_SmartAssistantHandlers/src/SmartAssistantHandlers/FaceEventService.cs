using System.Collections.Generic;
using System.Linq;
using Gardalor.MobilePush;

namespace SmartAssistantHandlers
{
    /// <summary>
    /// Written from its caller (SendPushNotificationsHandler): hands the bot's push notifications to the server's
    /// push queue (055 ServerCore.MobilePushService, whose worker gives them to the push dispatcher).
    /// </summary>
    internal class FaceEventService
    {
        private readonly ServerCore.MobilePushService _pushService;

        public FaceEventService(ServerCore.MobilePushService pushService)
        {
            _pushService = pushService;
        }

        public void Push(IEnumerable<MobilePushRunnableMessage> messages)
        {
            _pushService.SendMessage(messages.ToList());
        }
    }
}
