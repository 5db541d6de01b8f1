using Basic.Exceptions;
using Gardalor.Frames.Video;
using System;
using System.Collections.Generic;

namespace Mp4Boxes
{
    /// <summary>
    /// Parser for MPEG4 video, from RTP stream 
    /// (reference: http://www.ietf.org/rfc/rfc3640.txt)
    /// </summary>
    public class Mpeg4FrameParser
    {
        /// <summary>
        /// A byte sequence that serves as the next unit start code for the visual object sequence, video object, and video object layer
        /// </summary>
        public static readonly byte[] StartCode = new byte[] { 0x0, 0x0, 0x1 };

        /// <summary>
        /// Default buffer size for start code scanning
        /// </summary>
        public static readonly uint DefaultBufferSize = 65536;

        /// <summary>
        /// Merged configuration headers, put in front of every I frame
        /// </summary>
        protected Byte[] ConfigData;

        /// <summary>
        /// Count of P frames since the last I frame
        /// </summary>
        protected int GovFrameCount;

        /// <summary>
        /// Supplies the buffers that BuildFrame fills and returns inside the frame objects.
        /// </summary>
        private readonly ArchiveReadContext.BufferPool bufferPool;       // Frame buffer provider
        private readonly DeviceDumper deviceDumper;

        /// <summary>
        /// Content for visual_object_sequence_start_code
        /// </summary>
        protected Byte[] SequenceHeader;

        /// <summary>
        /// Content for visual_object_start_code
        /// </summary>
        protected Byte[] VisualObjectHeader;

        /// <summary>
        /// Content of video_object_layer_start_code
        /// </summary>
        protected Byte[] VideoObjectHeader;

        /// <summary>
        /// True until the first I frame has been received
        /// </summary>
        protected bool WaitingForKeyFrame = true;

        /// <summary>
        /// Store parts of message to GOV
        /// </summary>
        protected List<ByteSearch.ByteRange> PendingChunks = new List<ByteSearch.ByteRange>(16);


        /// <summary>
        /// Constructs a new MPEG4 parser
        /// </summary>
        /// <param name="a">The pool that provides frame buffers</param>
        public Mpeg4FrameParser(ArchiveReadContext.BufferPool a)
        {
            bufferPool = a;

            // Первый if кадр должен быть с полной инфорамцией. 
            // Для этого если не пришла информация реконфигура (visual_object_start_code)
            // то делаем за неё её.
            byte[] b = new byte[5] { 0x00, 0x00, 0x01, 0xB0, 0x01 };
            // These seed SequenceHeader and VisualObjectHeader, so that ConfigData can be built as
            // soon as the first video object layer unit arrives.
            byte[] d = new byte[5] { 0x00, 0x00, 0x01, 0xB5, 0x09 };

            // ParseFrame treats both as configuration units, so each call stores a header and
            // returns null.
            PushData(b, 0, b.Length);
            PushData(d, 0, d.Length);
        }

        /// <summary>
        /// clean this.ConfigData and merege this.SequenceHeader, this.VisualObjectHeader and this.VideoObjectHeader to this.ConfigData.
        /// </summary>
        protected void BuildConfigData()
        {
            // The headers are concatenated in sequence, visual object, video object order; for
            // example, lengths 5, 5 and 18 give 28 bytes at offsets 0, 5 and 10. All three must be
            // non-null, which the caller checks.
            ConfigData = new byte[SequenceHeader.Length + VisualObjectHeader.Length + VideoObjectHeader.Length];

            System.Buffer.BlockCopy(SequenceHeader, 0, ConfigData, 0, SequenceHeader.Length);
            System.Buffer.BlockCopy(VisualObjectHeader, 0, ConfigData, SequenceHeader.Length, VisualObjectHeader.Length);
            System.Buffer.BlockCopy(VideoObjectHeader, 0, ConfigData, SequenceHeader.Length + VisualObjectHeader.Length, VideoObjectHeader.Length);
        }

        /// <summary>
        /// Create frame buffer from this.ConfigData (for I frames) and all of this.PendingChunks
        /// </summary>
        protected ArchiveReadContext.ByteBuffer BuildFrame(bool a)
        {
            int length = 0;
            if (a)
            {
                length += ConfigData.Length;
            }

            int frameContentsLength = 0;
            foreach (var part in PendingChunks)
            {
                frameContentsLength += part.length;
            }

            length += frameContentsLength;

            // Writing starts at the rented buffer's offset, not at index 0, so the buffer may be a
            // window into a larger array.
            var frame = bufferPool.Rent(length);

            // Current position on frame
            var position = frame.GetOffset();

            // Checking this is I-Frame
            if (a)
            {
                System.Buffer.BlockCopy(ConfigData, 0, frame.GetArray(), position, ConfigData.Length);
                position += ConfigData.Length;
            }
            // Chunks are copied in arrival order, so a queued group-of-vop unit lands before the
            // vop data.
            foreach (var part in PendingChunks)
            {
                System.Buffer.BlockCopy(part.array, part.offset, frame.GetArray(), position, part.length);
                position += part.length;
            }

            return frame;
        }

        /// <summary>
        /// Create frame instance from array range of incoming bytes.
        /// </summary>
        public RawMPEG4Frame PushData(byte[] a, int b, int d)
        {
            return ParseFrame(a, b, d);
        }

        /// <summary>
        /// Called when frame is user data
        /// </summary>
        /// <param name="a">Source array</param>
        /// <param name="b">Offset of the user data</param>
        /// <param name="d">Length of the user data</param>
        protected virtual void OnUserData(byte[] a, int b, int d)
        {

        }

        /// <summary>
        /// Create frame from array range of incoming bytes.
        /// </summary>
        protected virtual RawMPEG4Frame ParseFrame(byte[] a, int b, int d)
        {
            RawMPEG4Frame f = null;

            // Startcode has to be at least 4 bytes.
            if (a == null || d < 4)
            {
                // Null input or fewer than 4 bytes is ignored, and no state changes.
                return null;
            }

            // Get the start code from the record.
            int m = a[b + 3];

            // The code byte is read at offset 3, after the 3-byte prefix, which is assumed but not
            // checked here.
            if (m == 0xB0                   // visual_object_sequence_start_code
                || m == 0xB5                // visual_object_start_code
                || (m >= 0x20 && m <= 0x2f)) // video_object_layer_start_code
            {
                bool changed = false;
                switch (m)
                {
                    case 0xB0:
                        // The header is replaced only when the bytes differ, so a repeated
                        // identical header does not rebuild ConfigData.
                        if (SequenceHeader == null || (!ByteSearch.RangeEquals(SequenceHeader, 0, SequenceHeader.Length, a, b, d)))
                        {
                            SequenceHeader = new byte[d];
                            System.Buffer.BlockCopy(a, b, SequenceHeader, 0, d);
                            changed = true;
                        }
                        break;
                    case 0xB5:
                        if (VisualObjectHeader == null || (!ByteSearch.RangeEquals(VisualObjectHeader, 0, VisualObjectHeader.Length, a, b, d)))
                        {
                            VisualObjectHeader = new byte[d];
                            System.Buffer.BlockCopy(a, b, VisualObjectHeader, 0, d);
                            changed = true;
                        }
                        break;
                    default:
                        if (VideoObjectHeader == null || (!ByteSearch.RangeEquals(VideoObjectHeader, 0, VideoObjectHeader.Length, a, b, d)))
                        {
                            VideoObjectHeader = new byte[d];
                            System.Buffer.BlockCopy(a, b, VideoObjectHeader, 0, d);
                            changed = true;
                        }
                        break;
                }

                // ConfigData is rebuilt only on a real change and only once all three headers
                // exist; until then it stays null.
                if (changed && SequenceHeader != null && VisualObjectHeader != null && VideoObjectHeader != null) // если что-то обновилось - переделываем настройки
                {
                    BuildConfigData();
                }

                // Configuration units are never queued and never produce a frame.
                return null; // Старт код - только настройки.
            }

            // Else, get the content pointer and content size.
            if (ConfigData == null)
            {
                // Before any configuration has been merged, non-configuration units are dropped
                // rather than queued.
                return null;
            }

            switch (m)
            {
                // User data goes to the OnUserData hook and is not part of any frame.
                case 0xB2: // user_data_start_code
                    OnUserData(a, b, d);
                    return null;
                // The group-of-vop unit is queued to lead the next frame, but it does not complete
                // one.
                case 0xB3: // group_of_vop_start_code
                    PendingChunks.Add(new ByteSearch.ByteRange(a, b, d));
                    return null;
                case 0xB6: // vop_start_code (frame)
                default:
                    PendingChunks.Add(new ByteSearch.ByteRange(a, b, d));
                    break;
            }

            // Only a vop unit completes a frame; any other queued unit waits for it.
            if (m != 0xB6)
            {
                return null;
            }

            // if vop_start_code
            if (d < 5)
            {
                // A vop unit too short to carry the coding-type byte returns here, and its queued
                // chunk stays for the next frame.
                return null;
            }

            var h = a[b + 4];

            switch (h >> 6)
            {
                case 0x00:
                    // I-Frame
                    GovFrameCount = 0;

                    WaitingForKeyFrame = false;

                    f = new Gardalor.Frames.Video.RawMPEG4IFrame(BuildFrame(true), ConfigData);
                    break;
                case 0x01:
                    // P-Frame
                    if (WaitingForKeyFrame == false)
                    {
                        // The counter is incremented before the comparison, so the P frame that
                        // makes the count reach CodecSettings.DefaultLimit throws.
                        if (++GovFrameCount >= CodecSettings.DefaultLimit)
                        {
                            throw new DataSizeOutOfRangeException("Too large gov size (more " + CodecSettings.DefaultLimit.ToString() + "), reduce the size of the GOV in the camera setting.");
                        }

                        f = new RawMPEG4PFrame(BuildFrame(false));
                    }
                    break;
                case 0x02:
                    // The exceptions leave the switch before the Clear, so the queued chunks stay
                    // in PendingChunks.
                    throw new ParsingException("Invalid frame type: frame type = b");
                default:
                    throw new ParsingException("Invalid frame type (frame is not I, P, B, S)");
            }

            // Reached after every handled vop, whether or not a frame was built, so each frame
            // starts with an empty queue.
            PendingChunks.Clear();
            
            return f;
        }

        /// <summary>
        /// RefreshGOV
        /// </summary>
        public void Reset()
        {
            WaitingForKeyFrame = true;
            PendingChunks.Clear();
        }
    }
}
