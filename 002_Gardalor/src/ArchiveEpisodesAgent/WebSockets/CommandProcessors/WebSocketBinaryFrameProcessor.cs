/*
 * Filters incoming binary WebSocket messages. Only messages that begin with the FrameSerializer
 * header are deserialized into an upload ID and a frame. The frame is then pushed into the shared
 * generator, where the upload's enumerator consumes it. When no enumerator is registered for the
 * ID, the problem is logged and an error response is sent back on the connection.
 */
using System.Linq;
using System.Threading.Tasks;
using ArchiveEpisodesAgent.WebSockets.Exceptions;
using ArchiveEpisodesAgent.WebSockets.WebSocketsBase;
using Microsoft.Extensions.Logging;

namespace ArchiveEpisodesAgent.WebSockets.CommandProcessors
{
    public class WebSocketBinaryFrameProcessor
    {
        private readonly IFramesEnumeratorsGenerator _framesEnumeratorsGenerator;
        private readonly ILogger<WebSocketBinaryFrameProcessor> _logger;
        private readonly IConnectionController _connectionController;
        private readonly ICommandResponseFactory _commandResponseFactory;

        public WebSocketBinaryFrameProcessor
        (
            IFramesEnumeratorsGenerator framesEnumeratorsGenerator,
            ILogger<WebSocketBinaryFrameProcessor> logger,
            IConnectionController connectionController,
            ICommandResponseFactory commandResponseFactory
        )
        {
            _framesEnumeratorsGenerator = framesEnumeratorsGenerator;
            _logger = logger;
            _connectionController = connectionController;
            _commandResponseFactory = commandResponseFactory;
        }

        public async Task ProcessFrameAsync(byte[] rawFrameBytes)
        {
            // Take returns fewer bytes when the message is shorter than the header. The comparison
            // then fails, so a 2-byte message against a 4-byte header is ignored without any
            // error.
            var header = rawFrameBytes.Take(FrameSerializer.Header.Length);
            bool isUploadRequiredFrame = header.SequenceEqual(FrameSerializer.Header);

            if (!isUploadRequiredFrame)
                return;

            // Deserialization sits outside the try, so its exceptions reach the caller rather than
            // the error response below.
            var (uploadId, rawFrameWrapper) = FrameSerializer.Deserialize(rawFrameBytes);
            try
            {
                await _framesEnumeratorsGenerator.PushFrame(uploadId, rawFrameWrapper);
            }
            catch (FramesEnumeratorNotFoundException exception)
            {
                var errorMessage = $"Could not find enumerator with ID {exception.EnumeratorId} while processing frame";
                _logger.LogError(exception, errorMessage);
                
                var response = _commandResponseFactory.CreateError(errorMessage, CommandType.ArchiveEpisodeUpload);
                await _connectionController.SendCommandResponseAsync(response);
            }
        }
    }
}
