/*
 * Sends a client's batch of mobile push messages through the push service after marking each
 * message with the MobilePushSend type. The request is silently ignored when no service was
 * supplied.
 */
using System.Linq;

using ServerCore;
using Gardalor.ClientServer;

namespace RequestProcessors
{
    [RequestProcessorRegInfoAttribute(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
    public class MobilePushRequestProcessor2
        : Gardalor.ClientServer.RequestProcessor<Gardalor.ClientServer.MobilePushRequest>
    {
        readonly MobilePushService pushService;
        public MobilePushRequestProcessor2(MobilePushService service)
        {
            pushService = service;
        }

        protected override void ProcessRequestInternal(Gardalor.ClientServer.MobilePushRequest request)
        {
            if (pushService == null)
                return;

            foreach (var item in request.MessagesToSend)
            {
                // The send type is set on the request's own message objects before they are handed
                // over.
                item.SendType = Gardalor.MobilePush.MobilePushSendType.MobilePushSend;
            }

            // The service receives a list built from the already-marked messages.
            pushService.SendMessage(request.MessagesToSend.ToList());
        }
    }
}
