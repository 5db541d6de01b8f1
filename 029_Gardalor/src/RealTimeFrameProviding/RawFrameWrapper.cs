using Gardalor;
using Gardalor.Frames;
using Gardalor.Frames.Sound;
using Gardalor.Frames.Video;
using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;



using System.IO;
using Gardalor.RawFrames;
using System.Runtime.Serialization;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public class RawFrameWrapper
    {
        #region Public Fields
        private RawFrame _frame;
        public static Guid MarkerOfNewFormat = new Guid("E06D0721-3857-4A3D-A21A-D791E4424330");
        private FrameId? _prevFrameId;
        public FrameId Id;
        public int DependenciesCount;
        private FrameTypes _frameType;
        private FrameEncodingFormats _encodingFormat;
        /// <summary>
        /// <para>Поле не сериализируется  (NonSerialized) из-за больших размеров.</para>  
        /// <para>Если есть потребность сериализовать доп. данные, то для получения и задания доп. данных использовать функции GetAdditionalData() и  SetAdditionalData()</para>   
        /// </summary>
        [NonSerialized]
        private byte[] _additionalData;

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
        public Gardalor.Common.IPixelBuffer UndecodedRefData
        {
            get => _frame.UndecodedRefData;
            set => _frame.UndecodedRefData = value;
        }
        protected RawFrameWrapper()
        {

        }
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
            var cnt = bytes.Length / 24;
            if (cnt < 1)
                throw new Exception("cnt < 1 in PrevFrameId == null in function SetDependensFromBytes");
            var frId = new FrameId();
            frId.FromByteArray(bytes, 0);
            if (frId.SeqId == MarkerOfNewFormat)
            {
                DependenciesCount = (int)frId.NumInSeq;
                frId.FromByteArray(bytes, 24);
            }
            else
            {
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
            if (_encodingFormat.IsMjpeg())
                return BitConverter.GetBytes(((RawMJPEGFrame)Frame).IsNMjpegFrame);
            if (_encodingFormat.IsDependentFrame())
                return GetBytesFromDependens();
            if (_encodingFormat.IsH264())
                return ((RawH264IFrame)Frame).SpecInitData;
            if (_encodingFormat.IsHevc())
                return ((RawHevcIFrame)Frame).SpecInitData;
            if (_encodingFormat.IsMpeg4())
                return ((RawMPEG4IFrame)Frame).SpecInitData;

            return null;
        }
        private byte[] GetUndecodedSoundFrameBytes()
        {
            const int baseSize = 4;
            var lenAdd = _encodingFormat == FrameEncodingFormats.AAC || _encodingFormat == FrameEncodingFormats.G726 || _encodingFormat == FrameEncodingFormats.RTPAAC || _encodingFormat == FrameEncodingFormats.PCM || _encodingFormat == FrameEncodingFormats.IMA ? 1 : 0;
            var countInts = baseSize + lenAdd;
            if (_encodingFormat == FrameEncodingFormats.RTPAAC)
            {
                var src = (RawRTPAACFrame)Frame;
                var bytes = new byte[sizeof(int) * countInts];
                using (var ms = new System.IO.MemoryStream(bytes))
                using (var bw = new System.IO.BinaryWriter(ms))
                {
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
                    bw.Write(src.SamplesPerSecond);
                    bw.Write(src.BitsPerSample);
                    bw.Write(src.Channels);
                    bw.Write(src.Bitrate);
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


            if (_encodingFormat.IsDependentFrame())
            {
                SetDependensFromBytes(bytes);
                return;
            }
            if (_encodingFormat.IsH264())
            {
                var frame = (RawH264IFrame)Frame;
                frame.SpecInitData = bytes;
                return;
            }
            if (_encodingFormat.IsHevc())
            {
                var frame = (RawHevcIFrame)Frame;
                frame.SpecInitData = bytes;
                return;
            }
            if (_encodingFormat.IsMpeg4())
            {
                var frame = (RawMPEG4IFrame)Frame;
                frame.SpecInitData = bytes;
                return;
            }
            if (_encodingFormat.IsMjpeg())
            {
                var frame = (RawMJPEGFrame)Frame;
                frame.IsNMjpegFrame = BitConverter.ToBoolean(bytes, 0);
                return;
            }
        }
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
                    switch (_encodingFormat)
                    {
                        case FrameEncodingFormats.AAC:
                            ((RawAACFrame)frame).Profile = (AACProfile)br.ReadInt32();
                            break;
                        case FrameEncodingFormats.PCM:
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
        public void SetAdditionalData(byte[] bytes)
        {
            if (_frameType == FrameTypes.Picture)
                FillVideoUndecodedFrame(bytes);
            else if (_frameType == FrameTypes.Sound)
                FillUndecodedSoundFrame(bytes);
        }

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
