/*
 * Turns a serialized buffer into a channel id and a raw frame, then pushes that frame into the
 * frame sink under the channel id. A buffer that deserializes to null is ignored. A
 * deserialization failure is logged and rethrown to the caller.
 */
using System;
using System.Threading.Tasks;
using Gardalor.Frames;
using Gardalor.RealTimeFrameProviding;
using Logging;
using ServerCore;

namespace RequestProcessors
{
    // Процессор кадров
    internal class RawFrameHandler
    {
        private readonly FrameSink _frameSink;
        private readonly Logger _logger = LoggerFactory.GetLogger("CommandProcessors");

        public RawFrameHandler(FrameSink frameSink)
        {
            _frameSink = frameSink;
        }

        public Task HandleFrameAsync(byte[] buffer)
        {
            var channelAndFrame = ParseFrame(buffer);
            if (channelAndFrame == null)
                return Task.CompletedTask;

            var channelId = channelAndFrame.Item1;
            RawFrame rawFrame = channelAndFrame.Item2.Frame;

            _frameSink.PushFrame(channelId, rawFrame);
            return Task.CompletedTask;
        }

        // Работа с буфером, парсинг его + try catch
        private Tuple<Guid, RawFrameWrapper> ParseFrame(byte[] buffer)
        {
            try
            {
                // Item1 carries the channel id and Item2 the frame wrapper. Any exception is
                // logged, then rethrown unchanged.
                return FrameWrapperSerializer.Deserialize(buffer);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error Parsing Raw Frame");
                throw;
            }
        }
    }
}
