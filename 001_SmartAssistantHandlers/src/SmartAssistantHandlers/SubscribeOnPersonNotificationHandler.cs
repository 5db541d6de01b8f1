/*
 * Handles a request to be notified about a person. It deserializes the parameters and sends a
 * PersonSubscriptionKey with the person id through the channel host. It then registers the
 * requesting device for mobile push. The constructor assigns the client as the host's channel
 * before InitializeAsync can send anything. Push registration happens only for iOS and Android
 * devices.
 */
using System.Threading.Tasks;
using Gardalor;
using RequestProcessors;
using Gardalor.MessengerBotIntegration.DataTransferObject;
using Gardalor.MobilePush;
using MessengerBotIntegration.SmartAssistant.RequestParameters;
using Newtonsoft.Json;
using DeviceInfo = MessengerBotIntegration.SmartAssistant.RequestParameters.DeviceInfo;

namespace SmartAssistantHandlers
{
    class SubscribeOnPersonNotificationHandler : SmartAssistantRequestHandler
    {
        private readonly IChannelHost _channelHost;
        private readonly RequestProcessors.IMobilePushService _notificationService;

        public SubscribeOnPersonNotificationHandler(
            ISmartAssistantClient client,
            SmartAssistantRequest request,
            IChannelHost channelHost,
            RequestProcessors.IMobilePushService notificationService) : base(request)
        {
            _channelHost = channelHost;
            _notificationService = notificationService;
            // The channel host's channel is set from the constructor, ahead of the send in
            // InitializeAsync.
            channelHost.Channel = client;
        }

        public override Task InitializeAsync()
        {
            var requestParameters =
                JsonConvert.DeserializeObject<SubscribeOnPersonNotificationRequestParameters>(GetSmartAssistantRequest().Parameters.ToString());

            // The key carries the caller's auth info, but only SmartAssistantUserId decides its
            // equality.
            var personKey = new PersonSubscriptionKey(
                GetAuthInfo(),
                requestParameters.SmartAssistantUserId,
                requestParameters.FaceRecognitionModuleName);

            _channelHost.Send(personKey, requestParameters.PersonId);

            // The push user name comes from the request's login, not from the parameters.
            var device = CreateDeviceInfo(requestParameters.Device, GetSmartAssistantRequest().Login);

            // An unsupported platform skips push registration, although the person subscription
            // above has already been sent.
            if (device == null)
                return Task.CompletedTask;

            // The device is unsubscribed before being subscribed again.
            _notificationService.UnsubscribeDevice(device);
            _notificationService.SubscribeDevice(device);

            return Task.CompletedTask;
        }

        private static MobilePushDeviceInfo CreateDeviceInfo(DeviceInfo info, string login)
        {
            var device = GetDevice(info.Platform);
            if (device == null)
            {
                return null;
            }
            device.Token = info.PushToken;
            device.UserName = login;

            return device;
        }

        private static MobilePushDeviceInfo GetDevice(Platform infoPlatform)
        {
            switch (infoPlatform)
            {
                case Platform.iOS:
                    return new MobilePushAppleDeviceInfo();
                case Platform.Android:
                    return new MobilePushAndroidDeviceInfo();
                default:
                    // Any platform other than iOS or Android yields null, which makes
                    // CreateDeviceInfo return null.
                    return null;
            }
        }
    }
}
