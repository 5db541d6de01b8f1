using System.Collections.Generic;
using Gardalor;
using Gardalor.MobilePush;

namespace ServerCore
{
    /// <summary>Sends push messages to subscribed mobile devices, and keeps the subscriptions.</summary>
    public interface MobilePushService
    {
        void SendMessage(MobilePushRunnableMessage message);
        void SendMessage(List<MobilePushRunnableMessage> messages);
        bool SubscribeDevice(MobilePushDeviceInfo device);
        bool UnsubscribeDevice(MobilePushDeviceInfo device);
        bool IsDeviceSubscribed(MobilePushDeviceInfo device);
    }
}
