/*
 * Serves live-frame requests by asking the frame provider for the channel's current frame
 * synchronously and returning it as an already completed task; null means no frame was available.
 */
using System.Threading.Tasks;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.MessengerBotIntegration.DataTransferObject;

namespace SmartAssistantHandlers
{
    class RealTimeFrameProcessor : RequestProcessorBase
    {
        private readonly MessengerBotCommon.IFrameProvider _iVideoPlatformProvider;

        public RealTimeFrameProcessor(ICommonConfigReader iCommonConfigReader, ISingleServerConfigReader iConfigFilesHandler, IMessengerBotClient iVideoPlatformRequester, MessengerBotCommon.IFrameProvider iVideoPlatformProvider)
            : base(iCommonConfigReader, iConfigFilesHandler, iVideoPlatformRequester)
        {
            _iVideoPlatformProvider = iVideoPlatformProvider;
        }

        protected override Task<CameraFrame> GetFrame(MessengerRequestParameters parameters)
        {
            if (!_iVideoPlatformProvider.TryGetRealTimeFrame(parameters.ChannelId, out MessengerBotCommon.IFrameSource image))
            {
                return Task.FromResult<CameraFrame>(null);
            }

            // The source is disposed after the bitmap and its timestamp are taken; the frame time
            // comes from the source itself, not from the request.
            using (image)
            {
                var frameInfo = new CameraFrame(image.ToBitmap(), image.GetFrameTime());

                return Task.FromResult(frameInfo);
            }
        }
    }
}
