/*
 * Describes one stream: a point value, a media id, a name and a thinning rule that defaults to
 * ThinningRule.None. The serialized size counts the name as UTF-16, so "cam" adds 6 bytes on top
 * of the prefix, the point size and 20 fixed bytes.
 */
using System;
using System.Text;

namespace ArchiveStorage {
    class StreamInfo {
        public readonly Point2D ArchiveType;
        public readonly Guid MediaId;
        public readonly string Name;
        public readonly ThinningRule MediaType;

        public StreamInfo(Point2D archiveType, Guid mediaId, string name, ThinningRule mediaType = null) {
            ArchiveType = archiveType;
            MediaId = mediaId;
            Name = name;
            MediaType = mediaType ?? ThinningRule.None;
        }

        public int GetSerializedSize() {
            return ArchiveCommon.HeaderCodec.GetPrefixSize() + ArchiveType.SerializedSize() + 16 + 4 +
                   Encoding.Unicode.GetByteCount(Name);
        }

        public static StreamInfo Empty =
            new StreamInfo(Point2D.Tolerance, Guid.Empty, string.Empty,
                ThinningRule.None);
    }
}
