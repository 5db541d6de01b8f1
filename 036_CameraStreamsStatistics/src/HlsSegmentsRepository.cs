/*
 * Turns buffered chunks into HLS resources. MediaPlaylist writes an M3U8 playlist for a window of
 * chunks and keeps its bytes and total duration. PackedSegment wraps one chunk's data with a
 * lifetime derived from the playlist duration. Both store content and lifetime through the
 * HlsResourceBase setters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SymeZo.Hls;

namespace CameraStreamsStatistics
{
    /// <summary>
    /// Упаковщик в HLS сегмента
    /// </summary>
    internal sealed class MediaPlaylist : HlsResourceBase
    {
        /// <summary>
        /// firstSegmentId becomes EXT-X-MEDIA-SEQUENCE, and doIEnd appends EXT-X-ENDLIST. An empty
        /// list throws before any bytes are written.
        /// </summary>
        public MediaPlaylist(List<HlsChunk> segments, long firstSegmentId, bool isExtendedPlayList, bool doIEnd)
        {
            if (segments == null) { throw new ArgumentNullException("segments"); }
            if (!segments.Any()) { throw new HlsException("No more mediasegments"); }
            SetContent(BuildPlaylist(segments, firstSegmentId, isExtendedPlayList, doIEnd));

            //store segment lifetime (seconds)
            SetDuration(GetTotalDuration(segments));
        }

        /// <summary>
        /// Get the entire lifetime of the stream
        /// </summary>
        /// <param name="segments"></param>
        /// <returns></returns>
        private static double GetTotalDuration(IEnumerable<HlsChunk> segments)
        {
            // Adds up every chunk's duration, e.g. 4, 4 and 3.5 give 11.5.
            return segments.Sum(segment => segment.DurationMs);
        }

        private static byte[] BuildPlaylist(List<HlsChunk> segments, long firstSegmentId, bool isExtendedPlayList, bool doIEnd)
        {
            using (var m = new System.IO.MemoryStream())
            {
                var utf8EncodingWithoutBom = new UTF8Encoding(false);
                using (var writer = new StreamWriter(m, utf8EncodingWithoutBom))
                {
                    if (!segments.Any())
                    {
                        throw new HlsException("Unexpected exception no more mediasegments");
                    }
                    // Rounded up from the longest chunk, e.g. 3.2 and 4.1 give 5, so no EXTINF
                    // value exceeds it.
                    var targetDuration = (int)Math.Ceiling(segments.Max(segment => segment.DurationMs));

                    writer.Write("#EXTM3U\r\n");
                    writer.Write("#EXT-X-VERSION:3\r\n");
                    writer.Write("#EXT-X-TARGETDURATION:{0}\r\n", targetDuration);
                    writer.Write("#EXT-X-MEDIA-SEQUENCE:{0}\r\n", firstSegmentId);
                    writer.Write("#EXT-X-ALLOW-CACHE:{0}\r\n", "NO");

                    foreach (var segment in segments)
                    {
                        if (isExtendedPlayList)
                        {
                            writer.Write("#EXT-X-PROGRAM-DATE-TIME:{0}\r\n", segment.StartTime.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"));
                        }

                        // The invariant culture keeps a dot as the decimal separator whatever the
                        // server locale, and F5 turns 4.1 into 4.10000.
                        writer.Write("#EXTINF:{0},\r\n", segment.DurationMs.ToString("F5", System.Globalization.CultureInfo.InvariantCulture));
                        writer.Write("{0}\r\n", segment.Name);
                    }

                    if (doIEnd)
                    {
                        writer.Write("#EXT-X-ENDLIST\r\n");
                    }
                }
                // Called after the writer's using block, so the writer has already flushed into
                // the stream. ToArray still works on a closed MemoryStream.
                return m.ToArray();
            }
        }
    }

    /// <summary>
    /// Упаковщик в HLS сегмента (M3U8 header)
    /// </summary>
    internal sealed class PackedSegment : HlsResourceBase
    {
        public readonly HlsChunk Segment;

        /// <summary>
        /// Lifetime is the playlist duration plus this chunk's duration plus 60, e.g. 20 + 4 + 60 =
        /// 84. The chunk's Data array is kept by reference, not copied.
        /// </summary>
        public PackedSegment(double indexCreationTime, HlsChunk segment)
        {
            //store segment lifetime (seconds)
            SetDuration(indexCreationTime + segment.DurationMs + 60d);

            SetContent(segment.Data);
            Segment = segment;
        }
    }
}
