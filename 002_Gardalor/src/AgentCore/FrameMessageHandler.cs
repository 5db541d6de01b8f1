/*
 * Receives binary WebSocket messages, recognises archive frames by a leading header, and hands
 * each decoded frame to the shared frame buffer registry under its download ID. Messages that do
 * not start with the header are ignored. When the registry raises TrackingIdException for the ID,
 * the failure is logged and reported back as a text command over the same transport. Other
 * exceptions from decoding or storing reach the caller.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ArchiveEpisodesAgent.ArchiveEpisodes;
using ArchiveEpisodesAgent.WebSockets;
using ArchiveEpisodesAgent.WebSockets.DTO;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace AgentCore
{
    public class FrameMessageHandler 
    {
        private readonly IFrameBufferRegistry _archiveEpisodeDownloadLogic;
        private readonly ILogger<FrameMessageHandler> _logger;
        private readonly IWebSocketTransport _webSocketConnectionHandler;
        private readonly IMessageFactory _episodeUploadResponseFactory;

        public FrameMessageHandler(
            IFrameBufferRegistry archiveEpisodeDownloadLogic,
            ILogger<FrameMessageHandler> logger,
            IWebSocketTransport webSocketConnectionHandler,
            IMessageFactory episodeUploadResponseFactory)
        {
            _archiveEpisodeDownloadLogic = archiveEpisodeDownloadLogic;
            _logger = logger;
            _webSocketConnectionHandler = webSocketConnectionHandler;
            _episodeUploadResponseFactory = episodeUploadResponseFactory;
        }

        public async Task HandleFrameAsync(byte[] binaryMessage)
        {
            // Take yields fewer bytes for a message shorter than the header, so SequenceEqual
            // fails and such a message is dropped rather than decoded.
            var preambleArray = binaryMessage.Take(FrameSerializer.Header.Length);

            if (preambleArray.SequenceEqual(FrameSerializer.Header))
            {
                var (downloadID, frame) = FrameSerializer.Deserialize(binaryMessage);

                try
                {
                    await _archiveEpisodeDownloadLogic.StoreFrame(downloadID, frame);
                }
                catch (TrackingIdException exception)
                {
                    var errorMessage = $"Could not find enumerator with ID {exception.GetTrackingId()} while processing frame";
                    _logger.LogError(exception, errorMessage);
                    // The error goes out tagged as an ArchiveEpisodeUpload command carrying the
                    // message text.
                    var errorResponse = _episodeUploadResponseFactory.ComposeCommand(errorMessage, CommandType.ArchiveEpisodeUpload);
                    await _webSocketConnectionHandler.SendMessageAsync(errorResponse);
                }
            }
        }
    }
}
