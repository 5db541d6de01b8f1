/*
 * Runs a frame request end to end: the channel must belong to this server, a subclass supplies the
 * frame, and the reply goes back through the messenger client. An unattached channel ends with no
 * reply at all, while a missing frame still sends a reply carrying only the request id and system
 * token. Full-screen images are cut down before JPEG encoding, and every frame created along the
 * way is disposed once its bytes are taken.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.MessengerBotIntegration.DataTransferObject;

namespace SmartAssistantHandlers
{
    internal abstract class RequestProcessorBase : IRequestProcessor
    {
        private readonly ICommonConfigReader _iCommonConfigReader;
        private readonly ISingleServerConfigReader _iConfigFilesHandler;
        private readonly IMessengerBotClient _iVideoPlatformRequester;

        /// <summary>
        /// One logger name covers all processor subclasses, and subclasses log through it too.
        /// </summary>
        protected readonly EventAttachments.ErrorLogger _aLogger = MessengerBotCommon.ErrorReporter.GetLogger("MessengerRequestProcessor");
    
        protected RequestProcessorBase(ICommonConfigReader iCommonConfigReader, ISingleServerConfigReader iConfigFilesHandler, IMessengerBotClient iVideoPlatformRequester)
        {
            _iCommonConfigReader = iCommonConfigReader;
            _iConfigFilesHandler = iConfigFilesHandler;
            _iVideoPlatformRequester = iVideoPlatformRequester;
        }

        public async Task ProcessRequest(MessengerRequest request)
        {
            MessengerRequestParameters parameters = request.Parameters;

            CommonConfig commonConfig = _iCommonConfigReader.GetCommonConfig();
        
            Guid serverId = _iConfigFilesHandler.TryGetServerId();

            // The server check runs before GetFrame, so no frame is fetched for a channel that
            // another server owns.
            if (!commonConfig.GetServerChannels(serverId).Exists(ch => ch.Id == parameters.ChannelId))
            {
                _aLogger.LogInfo($"Channel {parameters.ChannelId} is not attached to this server");
                return;
            }

            // A using block accepts null, so a null frame reaches the check below and is still
            // safe to leave.
            using (CameraFrame frameInfo = await GetFrame(parameters))
            {
                if (frameInfo == null)
                {
                    FrameWithSystemToken errorMessage = new FrameWithSystemToken
                    {
                        RequestId = request.RequestId,
                        SystemToken = commonConfig.BotServiceSettings.SystemToken
                    };

                    await _iVideoPlatformRequester.SendFrame(errorMessage).ConfigureAwait(false);
                    _aLogger.LogInfo($"ALARM! Frame from channel {parameters.ChannelId} is empty!");
                    return;
                }

                FrameWithSystemToken message;

                if (MessengerBotCommon.ImageUtility.IsFullScreen(frameInfo.image))
                {
                    // The cut-out is a second CameraFrame with its own bitmap; it is disposed
                    // right after serializing, and the full frame by the outer using.
                    using (CameraFrame cutOutFrame = CutOutFromFullScreen(frameInfo))
                    {
                        message = SerializeFrame(request.RequestId, commonConfig, cutOutFrame);
                    }
                }
                else
                {
                    message = SerializeFrame(request.RequestId, commonConfig, frameInfo);
                }

                // Logs the requested frame time, which for archive requests can differ from the
                // time actually sent.
                _aLogger.LogInfo($"Send frame command received. CameraId = {parameters.ChannelId}, FrameTime = {parameters.FrameTime}");

                await _iVideoPlatformRequester.SendFrame(message).ConfigureAwait(false);
            }
        }

        private CameraFrame CutOutFromFullScreen(CameraFrame aFrame)
        {
            // The cut-out keeps the source frame's time.
            return new CameraFrame(MessengerBotCommon.ImageUtility.CutOutScreen(aFrame.image), aFrame.frameTime);
        }

        /// <summary>
        /// Returns null when no frame is available; the caller disposes the returned frame.
        /// </summary>
        protected abstract Task<CameraFrame> GetFrame(MessengerRequestParameters parameters);

        /// <summary>
        /// Frame time is shifted by the local UTC offset in effect at that time, the reverse of the
        /// shift the archive processor applies before its lookup.
        /// </summary>
        private static FrameWithSystemToken SerializeFrame(Guid requestId, CommonConfig commonConfig, CameraFrame aFrame)
        {
            Guid systemToken = commonConfig.BotServiceSettings.SystemToken;

            FrameWithSystemToken message = new FrameWithSystemToken
            {
                SystemToken = systemToken,
                RequestId = requestId,
                FrameTime = aFrame.frameTime + TimeZoneInfo.Local.GetUtcOffset(aFrame.frameTime)
            };

            using (MemoryStream memoryStream = new MemoryStream())
            {
                aFrame.image.Save(memoryStream, ImageFormat.Jpeg);
                // ToArray copies the encoded bytes, so the message keeps them after the stream and
                // bitmap are disposed.
                message.Frame = memoryStream.ToArray();
            }

            return message;
        }
    }
}
