/*
 * Wraps a RawFrame so it can be serialized, remembering whether it is picture or sound and which
 * encoding it uses. CreateFromRawFrame sets both from the runtime class of the frame. Those two
 * values then choose how GetAdditionalData packs the frame's codec settings or reference links
 * into bytes and how SetAdditionalData unpacks them. Both paths cast Frame to the class the format
 * implies, so kind and format must agree with Frame. Extension classes classify wrappers and
 * formats and check reference chains across sequences of frames.
 */
using Gardalor;
using Gardalor.Frames;
using Gardalor.Frames.Sound;
using Gardalor.Frames.Video;
using Gardalor.RealTimeFrameProviding;
using AgentCore;
using System;
using System.Collections.Generic;



using System.IO;
using System.Runtime.Serialization;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [TrustedSerializable]
    public class RawFrameWrapper
    {
        #region Public Fields
        private RawFrame _frame;
        /// <summary>
        /// SeqId written into the first 24 bytes of a dependency block to flag the 48-byte layout.
        /// A block whose first id has any other SeqId is read as the older list of ids.
        /// </summary>
        public static Guid MarkerOfNewFormat = new Guid("E06D0721-3857-4A3D-A21A-D791E4424330");
        /// <summary>
        /// Id of the frame this one refers to. Set by callers or by SetDependensFromBytes;
        /// GetBytesFromDependens throws while it is null.
        /// </summary>
        private FrameId? _prevFrameId;
        public FrameId Id;
        /// <summary>
        /// In the 48-byte layout this count travels in the NumInSeq slot of the marker id. In the
        /// older layout it becomes the number of 24-byte ids in the block.
        /// </summary>
        public int DependenciesCount;
        /// <summary>
        /// Kind and encoding are fixed by CreateFromRawFrame or restored by deserialization and
        /// have no setters. They select every packing and unpacking branch below.
        /// </summary>
        private FrameTypes _frameType;
        private FrameEncodingFormats _encodingFormat;
        /// <summary>
        /// <para>Поле не сериализируется  (NonSerialized) из-за больших размеров.</para>  
        /// <para>Если есть потребность сериализовать доп. данные, то для получения и задания доп. данных использовать функции GetAdditionalData() и  SetAdditionalData()</para>   
        /// </summary>
        [NonSerialized]
        private byte[] _additionalData;

        /// <summary>
        /// Streams written without this field deserialize it as false.
        /// </summary>
        [OptionalField]
        public bool IsSourceStreamHasBFrames;

        /// <summary>
        /// Время получения
        /// </summary>
        [NonSerialized]
        public DateTime ReceivedTime;
        /// <summary>
        /// Обертываемый объект RawFrame <=> Frame
        /// </summary>
        public RawFrame Frame
        {
            get => _frame;
            set => _frame = value;
        }

        #endregion Public Fields

        #region Public Properties
        /// <summary>
        /// Время формирования кадра
        /// </summary>
        public virtual DateTime TimeStamp
        {
            get
            {
                // A wrapper made by the protected constructor may have no frame yet; the getter
                // then reports DateTime.MinValue instead of reading through null.
                if (_frame == null)
                    return DateTime.MinValue;
                return _frame.TimeStamp;
            }
            set => _frame.TimeStamp = value;
        }
        /// <summary>
        /// Идентификатор предшествующего кадра
        /// </summary>
        public FrameId? PrevFrameId
        {
            get => _prevFrameId;
            set => _prevFrameId = value;
        }
        /// <summary>
        /// Тип фрейма
        /// </summary>
        public virtual FrameTypes FrameType
        {
            get => _frameType;
        }
        /// <summary>
        /// кодек фрейма
        /// </summary>
        public virtual FrameEncodingFormats EncodingFormat
        {
            get => _encodingFormat;
        }

        #endregion Public Properties
        public IReferencedBytes UndecodedRefData
        {
            get => _frame.UndecodedRefData;
            set => _frame.UndecodedRefData = value;
        }
        /// <summary>
        /// Leaves Frame, kind and format unset. CreateFromRawFrame is the public way to obtain a
        /// wrapper with all three filled.
        /// </summary>
        protected RawFrameWrapper()
        {

        }
        /// <summary>
        /// Builds a fixed 48-byte block. Bytes 0 to 23 hold a FrameId whose SeqId is the marker and
        /// whose NumInSeq carries DependenciesCount. Bytes 24 to 47 hold PrevFrameId. Only the
        /// first 24 bytes of each ToByteArray result are copied.
        /// </summary>
        private byte[] GetBytesFromDependens()
        {
            if (PrevFrameId == null)
                throw new Exception("PrevFrameId == null in function GetBytesFromDependens");
            var bytes = new byte[48];
            var frId = new FrameId()
            {
                SeqId = MarkerOfNewFormat,
                NumInSeq = DependenciesCount
            };
            Buffer.BlockCopy(frId.ToByteArray(), 0, bytes, 0, 24);
            Buffer.BlockCopy(PrevFrameId.Value.ToByteArray(), 0, bytes, 24, 24);
            return bytes;
        }
        private void SetDependensFromBytes(byte[] bytes)
        {
            // The block is read in whole 24-byte ids; bytes past the last multiple of 24 are
            // ignored, and a block shorter than 24 bytes throws.
            var cnt = bytes.Length / 24;
            if (cnt < 1)
                throw new Exception("cnt < 1 in PrevFrameId == null in function SetDependensFromBytes");
            var frId = new FrameId();
            frId.FromByteArray(bytes, 0);
            // New layout. For example, a 48-byte block whose first id carries the marker and
            // NumInSeq 3 gives DependenciesCount 3, and PrevFrameId is read from offset 24.
            if (frId.SeqId == MarkerOfNewFormat)
            {
                DependenciesCount = (int)frId.NumInSeq;
                frId.FromByteArray(bytes, 24);
            }
            else
            {
                // Older layout: the block is a list of ids, and the loop leaves frId holding the
                // last one. A 72-byte block gives cnt 3, reads offsets 0, 24 and 48, and sets
                // PrevFrameId from offset 48 with DependenciesCount 3. A 24-byte block keeps the
                // id at offset 0.
                DependenciesCount = cnt;
                for (int i = 1; i < cnt; i++)
                    frId.FromByteArray(bytes, i * 24);
            }
            PrevFrameId = frId;
        }
     
        public byte[] GetAdditionalData()
        {
            if (_additionalData == null)
            {
                if (_frameType == FrameTypes.Picture)
                    _additionalData = GetUndecodedVideoFrameBytes();
                if (_frameType == FrameTypes.Sound)
                    _additionalData = GetUndecodedSoundFrameBytes();
            }
            return _additionalData;
        }
        private byte[] GetUndecodedVideoFrameBytes()
        {
            // MJPEG packs only its flag, as the single byte BitConverter gives for a bool.
            if (_encodingFormat.IsMjpegFormat())
                return BitConverter.GetBytes(((RawMJPEGFrame)Frame).IsNMjpegFrame);
            if (_encodingFormat.IsDependentFormat())
                return GetBytesFromDependens();
            if (_encodingFormat.IsH264Format())
                return ((RawH264IFrame)Frame).SpecInitData;
            if (_encodingFormat.IsHevcFormat())
                return ((RawHevcIFrame)Frame).SpecInitData;
            if (_encodingFormat.IsMpeg4Format())
                return ((RawMPEG4IFrame)Frame).SpecInitData;

            return null;
        }
        private byte[] GetUndecodedSoundFrameBytes()
        {
            // The packed form is a run of 4-byte values: four base values, plus a fifth for AAC,
            // G726, RTPAAC, PCM and IMA. PCM therefore gives 4 * 5 = 20 bytes, while G711A or
            // GSMAMR give 16.
            const int baseSize = 4;
            var lenAdd = _encodingFormat == FrameEncodingFormats.AAC || _encodingFormat == FrameEncodingFormats.G726 || _encodingFormat == FrameEncodingFormats.RTPAAC || _encodingFormat == FrameEncodingFormats.PCM || _encodingFormat == FrameEncodingFormats.IMA ? 1 : 0;
            var countInts = baseSize + lenAdd;
            if (_encodingFormat == FrameEncodingFormats.RTPAAC)
            {
                var src = (RawRTPAACFrame)Frame;
                // A MemoryStream over an existing array cannot grow; a write past its end throws
                // instead of extending the block.
                var bytes = new byte[sizeof(int) * countInts];
                using (var ms = new System.IO.MemoryStream(bytes))
                using (var bw = new System.IO.BinaryWriter(ms))
                {
                    // RTPAAC uses all five slots for its own settings, with Bitrate last.
                    bw.Write(src.Config);
                    bw.Write(src.IndexDeltaLength);
                    bw.Write(src.IndexLength);
                    bw.Write(src.SizeLength);
                    bw.Write(src.Bitrate);
                }
                return bytes;
            }
            else
            {
                var src = (RawSoundFrame)Frame;
                var bytes = new byte[sizeof(int) * countInts];
                using (var ms = new System.IO.MemoryStream(bytes))
                using (var bw = new System.IO.BinaryWriter(ms))
                {
                    // The four base values are the same for every non-RTPAAC sound format, in this
                    // order.
                    bw.Write(src.SamplesPerSecond);
                    bw.Write(src.BitsPerSample);
                    bw.Write(src.Channels);
                    bw.Write(src.Bitrate);
                    // The fifth value is the AAC profile or the bit order, widened to uint.
                    // Formats without a case stop after the four base values, which exactly fill
                    // their 16-byte array.
                    switch (_encodingFormat)
                    {
                        case FrameEncodingFormats.AAC:
                            bw.Write((uint)((RawAACFrame)src).Profile);
                            break;
                        case FrameEncodingFormats.PCM:
                            bw.Write((uint)((RawPCMFrame)src).BitOrder);
                            break;
                        case FrameEncodingFormats.G726:
                            bw.Write((uint)((RawG726Frame)src).BitOrder);
                            break;
                        case FrameEncodingFormats.IMA:
                            bw.Write((uint)((RawIMAFrame)src).BitOrder);
                            break;
                    }
                }
                return bytes;
            }
        }

        private void FillVideoUndecodedFrame(byte[] bytes)
        {


            if (_encodingFormat.IsDependentFormat())
            {
                SetDependensFromBytes(bytes);
                return;
            }
            if (_encodingFormat.IsH264Format())
            {
                var frame = (RawH264IFrame)Frame;
                frame.SpecInitData = bytes;
                return;
            }
            if (_encodingFormat.IsHevcFormat())
            {
                var frame = (RawHevcIFrame)Frame;
                frame.SpecInitData = bytes;
                return;
            }
            if (_encodingFormat.IsMpeg4Format())
            {
                var frame = (RawMPEG4IFrame)Frame;
                frame.SpecInitData = bytes;
                return;
            }
            if (_encodingFormat.IsMjpegFormat())
            {
                var frame = (RawMJPEGFrame)Frame;
                // Reads only the first byte, as a bool; any further bytes are ignored.
                frame.IsNMjpegFrame = BitConverter.ToBoolean(bytes, 0);
                return;
            }
        }
        /// <summary>
        /// Mirrors GetUndecodedSoundFrameBytes. It checks the length before reading, and it ignores
        /// any bytes left after the values it reads.
        /// </summary>
        private void FillUndecodedSoundFrame(byte[] bytes)
        {
            const int baseSize = 4;
            var lenAdd = _encodingFormat == FrameEncodingFormats.AAC || _encodingFormat == FrameEncodingFormats.G726 || _encodingFormat == FrameEncodingFormats.RTPAAC || _encodingFormat == FrameEncodingFormats.PCM || _encodingFormat == FrameEncodingFormats.IMA ? 1 : 0;
            var countInts = baseSize + lenAdd;
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(bytes))
            using (BinaryReader br = new BinaryReader(ms))
            {
                if (_encodingFormat == FrameEncodingFormats.RTPAAC)
                {
                    // RTPAAC always needs all five values, so at least 20 bytes.
                    if (bytes.Length < sizeof(int) * countInts)
                        throw new ArgumentException("The length of the argument is less " + (sizeof(int) * countInts) + " byte!");
                    var frame = (RawRTPAACFrame)Frame;
                    frame.Config = br.ReadInt32();
                    frame.IndexDeltaLength = br.ReadInt32();
                    frame.IndexLength = br.ReadInt32();
                    frame.SizeLength = br.ReadInt32();
                    frame.Bitrate = br.ReadInt32();


                }
                else
                {
                    // PCM and IMA also accept the 16-byte form that has no bit order. AAC, G726
                    // and RTPAAC need 20 bytes, and every other format needs 16.
                    if (_encodingFormat == FrameEncodingFormats.IMA || _encodingFormat == FrameEncodingFormats.PCM)
                    {
                        if (bytes.Length < sizeof(int) * (countInts - 1))
                            throw new ArgumentException("The length of the argument is less " + (sizeof(int) * (countInts - 1)) + " byte!");
                    }
                    else if (bytes.Length < sizeof(int) * countInts)
                        throw new ArgumentException("The length of the argument is less " + (sizeof(int) * countInts) + " byte!");
                    var frame = (RawSoundFrame)Frame;
                    frame.SamplesPerSecond = br.ReadInt32();
                    frame.BitsPerSample = br.ReadInt32();
                    frame.Channels = br.ReadInt32();
                    frame.Bitrate = br.ReadInt32();
                    // AAC and G726 can always read a fifth value, because the check above already
                    // required 20 bytes for them.
                    switch (_encodingFormat)
                    {
                        case FrameEncodingFormats.AAC:
                            ((RawAACFrame)frame).Profile = (AACProfile)br.ReadInt32();
                            break;
                        case FrameEncodingFormats.PCM:
                            // The bit order is read only when the array is exactly 20 bytes. A
                            // 16-byte array, and also any longer one, leaves the frame's BitOrder
                            // as it was; IMA below behaves the same.
                            if (bytes.Length == sizeof(int) * countInts)
                                ((RawPCMFrame)frame).BitOrder = (GBitOrder)br.ReadUInt32();
                            break;
                        case FrameEncodingFormats.G726:
                            ((RawG726Frame)frame).BitOrder = (GBitOrder)br.ReadUInt32();
                            break;
                        case FrameEncodingFormats.IMA:
                            if (bytes.Length == sizeof(int) * countInts)
                                ((RawIMAFrame)frame).BitOrder = (GBitOrder)br.ReadUInt32();
                            break;
                    }

                }
            }
        }
        /// <summary>
        /// Writes into the wrapped frame rather than into _additionalData. For a dependent video
        /// frame it sets PrevFrameId and DependenciesCount on this wrapper. Frame, kind and format
        /// must already be in place, as after deserialization. A kind other than picture or sound
        /// is ignored.
        /// </summary>
        public void SetAdditionalData(byte[] bytes)
        {
            if (_frameType == FrameTypes.Picture)
                FillVideoUndecodedFrame(bytes);
            else if (_frameType == FrameTypes.Sound)
                FillUndecodedSoundFrame(bytes);
        }

        /// <summary>
        /// Runs the type tests in order and stops at the first match, so a class deriving from an
        /// earlier listed class is classified as that earlier one. A frame of no listed class still
        /// yields a wrapper, with kind and format left at their zero defaults.
        /// </summary>
        public static RawFrameWrapper CreateFromRawFrame(RawFrame frame)
        {
            if (frame == null)
                throw new ArgumentNullException(nameof(frame));
            RawFrameWrapper result = new RawFrameWrapper()
            {
                Frame = frame
            };
            if (frame is RawAACFrame)
            {
                result._frameType = FrameTypes.Sound;
                result._encodingFormat = FrameEncodingFormats.AAC;
            }
            else if (frame is RawG711AFrame || frame is RawG711AFrameEx)
            {
                result._frameType = FrameTypes.Sound;
                result._encodingFormat = FrameEncodingFormats.G711A;
            }
            else if (frame is RawG711UFrame || frame is RawG711UFrameEx)
            {
                result._frameType = FrameTypes.Sound;
                result._encodingFormat = FrameEncodingFormats.G711U;
            }
            else if (frame is RawG7221Frame)
            {
                result._frameType = FrameTypes.Sound;
                result._encodingFormat = FrameEncodingFormats.G7221;
            }
            else if (frame is RawG726Frame)
            {
                result._frameType = FrameTypes.Sound;
                result._encodingFormat = FrameEncodingFormats.G726;
            }
            else if (frame is RawG729AFrame)
            {
                result._frameType = FrameTypes.Sound;
                result._encodingFormat = FrameEncodingFormats.G729A;
            }
            else if (frame is RawGSMAMRFrame)
            {
                result._frameType = FrameTypes.Sound;
                result._encodingFormat = FrameEncodingFormats.GSMAMR;
            }
            else if (frame is RawIMAFrame)
            {
                result._frameType = FrameTypes.Sound;
                result._encodingFormat = FrameEncodingFormats.IMA;
            }
            else if (frame is RawMPEGAudioFrame)
            {
                result._frameType = FrameTypes.Sound;
                result._encodingFormat = FrameEncodingFormats.MPEGAudio;
            }
            else if (frame is RawMSADPCMFrame)
            {
                result._frameType = FrameTypes.Sound;
                result._encodingFormat = FrameEncodingFormats.MSADPCM;
            }
            else if (frame is RawPCMFrame)
            {
                result._frameType = FrameTypes.Sound;
                result._encodingFormat = FrameEncodingFormats.PCM;
            }
            else if (frame is Gardalor.Frames.Sound.RawRTPAACFrame)
            {
                result._frameType = FrameTypes.Sound;
                result._encodingFormat = FrameEncodingFormats.RTPAAC;
            }
            else if (frame is RawMJPEGFrame)
            {
                result._frameType = FrameTypes.Picture;
                result._encodingFormat = FrameEncodingFormats.MJPEG;
            }
            else if (frame is RawHevcIFrame)
            {
                result._frameType = FrameTypes.Picture;
                result._encodingFormat = FrameEncodingFormats.HevcI;
            }
            else if (frame is RawHevcPFrame)
            {
                result._frameType = FrameTypes.Picture;
                result._encodingFormat = FrameEncodingFormats.HevcP;
            }
            else if (frame is RawHevcBFrame)
            {
                result._frameType = FrameTypes.Picture;
                result._encodingFormat = FrameEncodingFormats.HevcB;
            }
            else if (frame is RawH264IFrame)
            {
                result._frameType = FrameTypes.Picture;
                result._encodingFormat = FrameEncodingFormats.H264_I;
            }
            else if (frame is RawH264PFrame)
            {
                result._frameType = FrameTypes.Picture;
                result._encodingFormat = FrameEncodingFormats.H264_P;
            }
            else if (frame is RawH264BFrame)
            {
                result._frameType = FrameTypes.Picture;
                result._encodingFormat = FrameEncodingFormats.H264_B;
            }
            else if (frame is RawMPEG4IFrame)
            {
                result._frameType = FrameTypes.Picture;
                result._encodingFormat = FrameEncodingFormats.MPEG4_I;
            }
            else if (frame is RawMPEG4PFrame)
            {
                result._frameType = FrameTypes.Picture;
                result._encodingFormat = FrameEncodingFormats.MPEG4_P;
            }
            else if (frame is RawMxPegIFrame)
            {
                result._frameType = FrameTypes.Picture;
                result._encodingFormat = FrameEncodingFormats.MxPegI;
            }
            else if (frame is RawMxPegPFrame)
            {
                result._frameType = FrameTypes.Picture;
                result._encodingFormat = FrameEncodingFormats.MxPegP;
            }
            return result;
        }
    }
}

namespace AgentCore
{
    public static class RawFrameWrapperExtensions
    {
        /// <summary>
        /// Only H.264, MPEG-4, HEVC and MxPEG frames count; MJPEG and sound frames give false.
        /// </summary>
        public static bool IsStandardVideoFrame(this RawFrameWrapper frame) => frame.EncodingFormat.IsStandardVideoCodec();

        /// <summary>
        /// True for any P or B frame. These are the frames whose additional data is a dependency
        /// block rather than codec settings.
        /// </summary>
        public static bool IsDependentFrame(this RawFrameWrapper frame) => frame.EncodingFormat.IsDependentFormat();

        public static bool IsPFrame(this RawFrameWrapper frame) => frame.EncodingFormat.IsPFormat();

        public static bool IsBFrame(this RawFrameWrapper frame) => frame.EncodingFormat.IsBFormat();

        public static bool IsIFrame(this RawFrameWrapper frame) => frame.EncodingFormat.IsIFormat();

        public static bool IsPicture(this RawFrameWrapper frame)
        {
            if (frame.FrameType != FrameTypes.Picture)
                return false;
            return true;
        }

        public static bool IsSound(this RawFrameWrapper frame)
        {
            if (frame.FrameType != FrameTypes.Sound)
                return false;
            return true;
        }

        public static bool IsMjpegFrame(this RawFrameWrapper frame) => frame.EncodingFormat.IsMjpegFormat();

        public static bool IsMpeg4Frame(this RawFrameWrapper frame) => frame.EncodingFormat.IsMpeg4Format();

        public static bool IsH264Frame(this RawFrameWrapper frame) => frame.EncodingFormat.IsH264Format();

        public static bool IsHevcFrame(this RawFrameWrapper frame) => frame.EncodingFormat.IsHevcFormat();

        public static bool IsMxPegFrame(this RawFrameWrapper frame) => frame.EncodingFormat.IsMxPegFormat();

        /// <summary>
        /// Checks that each run of frames starts with a non-dependent frame and that every
        /// dependent frame names the frame just before it as PrevFrameId. For example, I(id a),
        /// P(prev a, id b), B(prev b) passes; a sequence starting with P fails, and I(id a), P(prev
        /// x) fails. An empty sequence passes.
        /// </summary>
        public static bool HasValidReferenceChain(this IEnumerable<RawFrameWrapper> frames)
        {
            RawFrameWrapper prev = null;
            foreach (RawFrameWrapper cur in frames)
            {
                // Any non-dependent frame, including sound and MJPEG frames, counts as a key and
                // starts a new chain.
                bool curIsKey = !cur.IsDependentFrame();
                if (curIsKey)
                    prev = null;
                if (prev == null)
                {
                    if (!curIsKey) return false;
                }
                else if (curIsKey || cur.PrevFrameId != prev.Id) return false;
                prev = cur;
            }
            return true;
        }
    }
}
namespace AgentCore
{
    public static class EncodingFormatExtensions
    {
        /// <summary>
        /// True for every I, P and B form of H.264, MPEG-4, HEVC and MxPEG. MJPEG and all sound
        /// formats give false.
        /// </summary>
        public static bool IsStandardVideoCodec(this FrameEncodingFormats format)
        {
            return format.IsH264Format() || format.IsMpeg4Format() || format.IsHevcFormat() || format.IsMxPegFormat();
        }

        /// <summary>
        /// B counts as dependent alongside P. Among the formats listed here, only H.264 and HEVC
        /// have a B form.
        /// </summary>
        public static bool IsDependentFormat(this FrameEncodingFormats format)
        {
            return format.IsPFormat() || format.IsBFormat();
        }

        public static bool IsIFormat(this FrameEncodingFormats format)
        {
            switch (format)
            {
                case FrameEncodingFormats.H264_I:
                case FrameEncodingFormats.HevcI:
                case FrameEncodingFormats.MPEG4_I:
                case FrameEncodingFormats.MxPegI:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsPFormat(this FrameEncodingFormats format)
        {
            switch (format)
            {
                case FrameEncodingFormats.H264_P:
                case FrameEncodingFormats.HevcP:
                case FrameEncodingFormats.MPEG4_P:
                case FrameEncodingFormats.MxPegP:
                    return true;
                default:
                    return false;
            }
        }




        public static bool IsBFormat(this FrameEncodingFormats format)
        {
            return format == FrameEncodingFormats.H264_B || format == FrameEncodingFormats.HevcB;
        }

        public static bool IsH264Format(this FrameEncodingFormats format)
        {
            return format == FrameEncodingFormats.H264_I || format == FrameEncodingFormats.H264_P || format == FrameEncodingFormats.H264_B;
        }

        public static bool IsHevcFormat(this FrameEncodingFormats format)
        {
            return format == FrameEncodingFormats.HevcI || format == FrameEncodingFormats.HevcP || format == FrameEncodingFormats.HevcB;
        }

        public static bool IsMpeg4Format(this FrameEncodingFormats format)
        {
            return format == FrameEncodingFormats.MPEG4_I || format == FrameEncodingFormats.MPEG4_P;
        }

        public static bool IsMjpegFormat(this FrameEncodingFormats format)
        {
            return format == FrameEncodingFormats.MJPEG;
        }

        public static bool IsMxPegFormat(this FrameEncodingFormats format)
        {
            return format == FrameEncodingFormats.MxPegI || format == FrameEncodingFormats.MxPegP;
        }

        /// <summary>
        /// Reports one name for all I, P and B forms of a codec. Sound formats and any format not
        /// listed return an empty string.
        /// </summary>
        public static string GetCodecName(this FrameEncodingFormats format)
        {
            if (format.IsMjpegFormat())
                return "MJPEG";
            if (format.IsMpeg4Format())
                return "MPEG4";
            if (format.IsH264Format())
                return "H.264";
            if (format.IsHevcFormat())
                return "H.265/HEVC";
            if (format.IsMxPegFormat())
                return "MxPEG";
            return string.Empty;
        }
    }
}


namespace AgentCore
{
    public static class ByteArrayMatcher
    {
        /// <summary>
        /// count is the number of bytes available from startIndex, and a pattern longer than that
        /// fails at once. An empty pattern always matches. Example: buffer {1,2,3,4}, startIndex 1,
        /// count 3, pattern {2,3} compares buffer[1] and buffer[2] and returns true.
        /// </summary>
        public static bool MatchesBytesAt(byte[] buffer, int startIndex, int count, byte[] pattern)
        {
            if (count < pattern.Length) return false;
            for (int i = 0; i < pattern.Length; i++)
            {
                if (pattern[i] != buffer[startIndex + i])
                    return false;
            }

            return true;
        }
    }
}
