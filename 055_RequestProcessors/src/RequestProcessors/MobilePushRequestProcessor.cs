/*
 * Handles the authenticated mobilepush request, which subscribes a mobile device to push
 * notifications, unsubscribes it, or checks whether it is subscribed. ProcessRequest reads five
 * required query parameters, builds a platform-specific device record from the os value, stamps
 * the record with the current user's name and routes it to the push service by mode. Every outcome
 * sends a single response: 400 for a missing parameter, 403 for an unknown OS, and otherwise 200
 * carrying the service's boolean result.
 */
using System.Net;
using Gardalor.ClientServer;
using Gardalor.Config.ConfigProviding;
using Gardalor.MobilePush;

using MobilePushDeviceInfo = Gardalor.MobilePushDeviceInfo;
namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(RequestName = "mobilepush", NeedLicense = false, NeedAuth = true, RequestProcessorType = typeof(MobilePushRequestProcessor))]
    internal class MobilePushRequestProcessor : SiteProcessor
    {
        private readonly ServerCore.MobilePushService mobilePushService;

        public MobilePushRequestProcessor(ServerCore.RequestContext context, ServerCore.MobilePushService pushService, IServerSettingsCache serverSettingsCache, ServerCore.ApiClientFactory apiClientFactory) : base(context, serverSettingsCache, apiClientFactory)
        {
            mobilePushService = pushService;
        }

        private bool TryGetParameter(string name, out string value)
        {
            // The value is set before the check because an out parameter must be assigned on every
            // path, including the failure path.
            value = string.Empty;
            if (!GetQueryParameters().ContainsKey(name))
            {
                // The 400 response is sent here, so callers only need to stop when this returns
                // false.
                SendResponse(HttpStatusCode.BadRequest, "Can't parse " + name + " parameter");
                return false;
            }

            value = GetQueryParameters()[name];
            return true;
        }

        public override void ProcessRequest()
        {
            string mode;
            // Parameters are checked in this order, so only the first missing one is reported.
            if (!TryGetParameter("mode", out mode))
            {
                return;
            }
            string token;
            if (!TryGetParameter("token", out token))
            {
                return;
            }
            string id;
            if (!TryGetParameter("id", out id))
            {
                return;
            }
            string deviceName;
            if (!TryGetParameter("devicename", out deviceName))
            {
                return;
            }
            string os;
            if (!TryGetParameter("os", out os))
            {
                return;
            }
            // The request body is closed unread once all parameters are present.
            GetHttpContext().GetRequestStream().Close();
            MobilePushDeviceInfo mobilePushDeviceInfo;
            // The OS match ignores case, while mode below is matched exactly.
            switch (os.ToLowerInvariant())
            {
                case "ios":
                    mobilePushDeviceInfo = new MobilePushAppleDeviceInfo();
                    break;
                case "android":
                    mobilePushDeviceInfo = new MobilePushAndroidDeviceInfo();
                    break;
                case "iosdebug":
                    mobilePushDeviceInfo = new MobilePushDebugAppleDeviceInfo();
                    break;
                default:
                    SendResponse(HttpStatusCode.Forbidden, "Unsupported mobile OS");
                    return;
            }

            mobilePushDeviceInfo.DeviceId = id;
            mobilePushDeviceInfo.DeviceName = deviceName;
            mobilePushDeviceInfo.Token = token;
            mobilePushDeviceInfo.UserName = GetCurrentUser().UserName;
            var isDone = false;
            // An unrecognised mode calls no service and still answers 200 with False.
            switch (mode)
            {
                case "SubscribeDevice":
                    isDone = mobilePushService.SubscribeDevice(mobilePushDeviceInfo);
                    break;
                case "UnsubscribeDevice":
                    isDone = mobilePushService.UnsubscribeDevice(mobilePushDeviceInfo);
                    break;
                case "IsDeviceSubscribed":
                    isDone = mobilePushService.IsDeviceSubscribed(mobilePushDeviceInfo);
                    break;
            }

            // bool.ToString sends the text True or False.
            SendResponse(HttpStatusCode.OK, isDone.ToString());
        }
    }
}
