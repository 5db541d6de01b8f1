/*
 * Wraps the archive reader's lookups as awaitable tasks. Special-event searches and frame lookups
 * run the reader's blocking method on a task created with the LongRunning hint, which asks the
 * scheduler for a dedicated thread instead of a pool thread. Unified-log searches simply await the
 * reader's own asynchronous method. If the reader reports that no frame was found, the frame
 * lookup returns null instead of throwing.
 */
using System;
using System.Threading.Tasks;
using Gardalor.Archiving;
using SerializationMarkers;
using Gardalor.Common;
using ArchiveReader = Gardalor.Common.IArchiveService;
using SpecialEventsFilter = Gardalor.Common.FindSpecialEventsRequest;
using UnifiedLogFilter = Gardalor.Common.FindUnifiedLogEventsRequest;

namespace ColorTools
{
    public static class ArchiveExtensions
    {

        public static async Task<FindSpecialEventsResult> FindSpecialEventsAsync(this ArchiveReader reader, SpecialEventsFilter filter)
        {
            var result = await Task.Factory.StartNew(() => reader.FindSpecialEvents(filter), TaskCreationOptions.LongRunning);
            return result;
        }

        public static async Task<FindUnifiedLogEventsResult> FindUnifiedLogEventsAsync(this ArchiveReader reader, UnifiedLogFilter filter)
        {
            var result = await reader.FindUnifiedLogEventsAsync(filter);
            return result;
        }

        public static async Task<ArchiveFoundVideoFrame> FindVideoFrameAsync(this ArchiveReader reader, Guid frameId, DateTime frameTimeUtc, ArchiveFrameSearchDirection direction = default)
        {
            var frame = await Task.Factory.StartNew(() =>
            {
                // The search direction is passed through unchanged, and its default is the enum's
                // zero value.
                if (!reader.TryGetFrame(frameId, frameTimeUtc, out int width, out int height, out int format, out int stride, out byte[] data, out DateTime? foundTimeUtc, direction))
                {
                    return null;
                }
                else
                {
                    // The constructor takes stride before format, which is the reverse of the
                    // order of TryGetFrame's out parameters.
                    return new ArchiveFoundVideoFrame(width, height, stride, format, data, foundTimeUtc);
                }
            }, TaskCreationOptions.LongRunning);
            return frame;
        }
    }
}
