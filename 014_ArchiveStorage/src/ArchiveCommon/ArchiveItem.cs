using System;
using System.IO;
using BufferSegments;
using Gardalor;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveCommon
{
    /// <summary>
    /// A frame record of the first archive format: the header, the frame's additional data and
    /// its bytes. Reading rebuilds the frame through the frame decoding service.
    /// </summary>
    public class ArchiveItem
    {
        private readonly FrameDecodingService decoder;

        public ArchiveHeaderRecord Header = new ArchiveHeaderRecord();

        public RawFrameWrapper Frame;

        public ArchiveItem(FrameDecodingService decoder)
        {
            this.decoder = decoder;
        }

        public ArchiveItem(RawFrameWrapper frame, Gardalor.Archiving.ArchivePos previous)
        {
            Frame = frame ?? throw new ArgumentNullException(nameof(frame));
            Header.SourceId = frame.Id.SeqId;
            Header.Timestamp = frame.TimeStamp;
            Header.FrameType = frame.IsVideoFrame() && !frame.IsDependentFrame() ? FrameTypes.I_Frame : frame.FrameType;
            Header.EncodingFormat = frame.EncodingFormat;
            Header.Previous = previous;
        }

        /// <summary>
        /// Reads the record at the stream's position; returns the bytes read, 0 when there is no
        /// record there.
        /// </summary>
        public int ReadFrom(Stream stream)
        {
            var head = new byte[ArchiveHeaderRecord.HeaderSize];
            if (stream.Read(head, 0, head.Length) != head.Length || !Header.TryReadFrom(head, 0))
                return 0;
            byte[] additional = null;
            if (Header.AdditionalDataLength > 0)
            {
                additional = new byte[Header.AdditionalDataLength];
                if (stream.Read(additional, 0, additional.Length) != additional.Length)
                    return 0;
            }
            var data = new byte[Header.DataLength];
            if (stream.Read(data, 0, data.Length) != data.Length)
                return 0;
            var type = Header.FrameType == FrameTypes.Sound ? FrameTypes.Sound : FrameTypes.Video;
            Frame = decoder.CreateRawFrame(type, Header.EncodingFormat, new BufferSegment<byte>(data, 0, data.Length));
            if (additional != null)
                Frame.SetAdditionalData(additional);
            Frame.TimeStamp = Header.Timestamp;
            return head.Length + (additional?.Length ?? 0) + data.Length;
        }

        /// <summary>
        /// Writes the record at the stream's position; returns the bytes written.
        /// </summary>
        public int WriteTo(Stream stream)
        {
            byte[] additional = Frame.GetAdditionalData();
            byte[] data = Frame.UndecodedRefData?.GetPixels() ?? new byte[0];
            Header.DataLength = data.Length;
            Header.AdditionalDataLength = additional?.Length ?? 0;
            byte[] head = Header.ToBytes();
            stream.Write(head, 0, head.Length);
            if (additional != null)
                stream.Write(additional, 0, additional.Length);
            stream.Write(data, 0, data.Length);
            return head.Length + Header.AdditionalDataLength + data.Length;
        }
    }
}
