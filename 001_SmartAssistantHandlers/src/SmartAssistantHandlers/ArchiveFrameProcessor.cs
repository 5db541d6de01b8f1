/*
 * Serves an archive frame request: the requested time is shifted into the archive's time base, the
 * frame nearest that lookup is fetched on a long-running task, and its bitmap is wrapped with the
 * time the archive actually returned. A missing frame or any exception yields null, which the base
 * processor answers with an empty reply.
 */
using System;
using System.Threading.Tasks;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.MessengerBotIntegration.DataTransferObject;
using Gardalor.Util.TaskUtility;

namespace SmartAssistantHandlers
{
    class ArchiveFrameProcessor : RequestProcessorBase
    {
        private readonly MessengerBotCommon.IFrameProvider _iVideoPlatformProvider;

        public ArchiveFrameProcessor(ICommonConfigReader iCommonConfigReader, ISingleServerConfigReader iConfigFilesHandler, IMessengerBotClient iVideoPlatformRequester, MessengerBotCommon.IFrameProvider iVideoPlatformProvider)
            : base(iCommonConfigReader, iConfigFilesHandler, iVideoPlatformRequester)
        {
            _iVideoPlatformProvider = iVideoPlatformProvider;
        }

        protected override async Task<CameraFrame> GetFrame(MessengerRequestParameters parameters)
        {
            try
            {
                // The request time is taken as local and converted back by the UTC offset in effect
                // at that time before the archive lookup.
                DateTime timeToFind = parameters.FrameTime - TimeZoneInfo.Local.GetUtcOffset(parameters.FrameTime);

                MessengerBotCommon.IFrameSource image = null;

                DateTime outActualFrameTime = default;

                // The out values are written by the lambda into captured locals, so image and
                // outActualFrameTime hold results only after the await completes.
                bool hasImage = await TaskLauncher.RunLongRunningTaskAsync(() => _iVideoPlatformProvider.TryGetArchiveFrame(parameters.ChannelId, timeToFind, out image, out outActualFrameTime));

                if (!hasImage)
                {
                    return null;
                }

                // The source is disposed once ToBitmap has produced the bitmap; the returned
                // CameraFrame owns that bitmap.
                using (image)
                {
                    var frameInfo = new CameraFrame(image.ToBitmap(), outActualFrameTime);

                    return frameInfo;
                }
            }
            catch (Exception exception)
            {
                _aLogger.LogError(exception, $"Error while getting a frame for channel {parameters.ChannelId}");
                return null;
            }
        }
    }
}
