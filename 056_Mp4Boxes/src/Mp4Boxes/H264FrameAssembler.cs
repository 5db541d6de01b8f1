using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Frames.Video;
using Basic.Parsing.ContentLevel.H264;
using JetBrains.Annotations;

namespace Mp4Boxes
{
    /// <summary>
    /// Rebuilds H.264 frames from camera packets: unpacks aggregation and fragmentation units,
    /// keeps the latest SPS and PPS per id, and drops delta frames until a key frame has been
    /// built.
    /// </summary>
    public class H264FrameAssembler
    {
        private const int NalTypeSlice = 1;
        private const int NalTypeIdrSlice = 5;
        private const int NalTypeSei = 6;
        private const int NalTypeSps = 7;
        private const int NalTypePps = 8;

        protected byte[] ParameterSets;
        private int framesSinceKeyFrame;
        private readonly
            ArchiveReadContext.BufferPool bufferPool;

        private readonly DeviceDumper deviceDumper;

        /// <summary>
        /// Keyed by parameter set id, so a repeated id replaces the earlier set and is not
        /// appended.
        /// </summary>
        protected readonly Dictionary<int, byte[]> spsById = new Dictionary<int, byte[]>();

        protected readonly
            Dictionary<int, byte[]> ppsById = new Dictionary<int, byte[]>();

        private bool waitingForKeyFrame = true;

        public static readonly byte[] StartCode = { 0, 0, 0, 1 };

        public static readonly uint MaxPacketSize = 16777216;

        private readonly
            Dictionary<NALPacketizationMode, StreamSplitWriter>
            writersByMode = new
                Dictionary<NALPacketizationMode, StreamSplitWriter>();

        /// <summary>
        /// Holds -1 while no slice header has been parsed for the frame being collected; it is
        /// reset after every GetNextFrame call.
        /// </summary>
        private int sliceType = -1;

        private readonly ChunkedBuffer frameBuffer = new ChunkedBuffer(10);
        private readonly BitReader bitReader = new BitReader(new PassThroughContext());
        private readonly NalPayloadParser payloadParser = new NalPayloadParser();

        public H264FrameAssembler(
            ArchiveReadContext.BufferPool pool)
        {
            this.bufferPool = pool;
        }

        public bool IsEnabled { get; set; } = true;

        protected RawH264Frame BuildFrame()
        {
            if (ParameterSets == null)
            {
                LogHelper.LogWarning(
                    "Unable to form a frame, no initializing information");
                return null;
            }

            if (sliceType == -1)
            {
                LogHelper.LogWarning(
                    "It is impossible to form a frame, becauseNot defined type Slic");
                return null;
            }

            // For example, slice_type 7 maps to I, so the size grows by ParameterSets.Length.
            var frameType = ToFrameType(sliceType);
            var size = 0;

            //add initializing information
            if (frameType == H264_FrameTypes.I)
            {
                size += ParameterSets.Length;
            }

            //add frame size
            size += frameBuffer.Length;

            var frame =
                bufferPool.Rent(
                    size);

            var offset = frame.GetOffset();

            if (frameType == H264_FrameTypes.I)
            {
                Buffer.BlockCopy(ParameterSets, 0, frame.GetArray(),
                    offset, ParameterSets.Length);
                offset += ParameterSets.Length;
            }

            var actualData = frameBuffer.ToSegment();
            Buffer.BlockCopy(actualData.GetArray(),
                actualData.GetOffset(), frame.GetArray(), offset,
                actualData.GetCount());

            // The rented buffer is disposed on every path that returns null, so it goes back to
            // the pool.
            switch (frameType)
            {
                case H264_FrameTypes.P:
                    if (waitingForKeyFrame)
                    {
                        frame.Dispose();
                        return null;
                    }

                    if (++framesSinceKeyFrame >
                        CodecSettings.DefaultLimit)
                    {
                        throw
                            new
                                Basic
                                    .Exceptions
                                    .DataSizeOutOfRangeException(
                                        $@"Too large gov size (more {CodecSettings.DefaultLimit}), reduce the size of the GOV in the camera setting.");
                    }

                    return new RawH264PFrame(frame);

                case H264_FrameTypes.B:
                    if (waitingForKeyFrame)
                    {
                        frame.Dispose();
                        return null;
                    }

                    if (++framesSinceKeyFrame >
                        CodecSettings.DefaultLimit)
                    {
                        throw
                            new
                                Basic
                                    .Exceptions
                                    .DataSizeOutOfRangeException(
                                        $@"Too large gov size (more {CodecSettings.DefaultLimit}), reduce the size of the GOV in the camera setting.");
                    }

                    return new RawH264BFrame(frame);

                case H264_FrameTypes.I:
                    framesSinceKeyFrame = 0;
                    waitingForKeyFrame = false;

                    return new RawH264IFrame(frame, ParameterSets);

                default:
                    LogHelper.LogWarning(
                        $"Invalid frame type: {(int)frameType}");
                    waitingForKeyFrame = true;
                    frame.Dispose();
                    return null;
            }
        }

        /// <summary>
        /// Reads first_mb_in_slice and then slice_type. The header starts one byte past the NAL
        /// header byte, and -1 means the read failed.
        /// </summary>
        protected bool TryParseSliceHeader(byte[] data, int dataOffset, int length)
        {
            bitReader.Buffer = data;
            bitReader.ByteOffset = dataOffset + 1;
            bitReader.BufferLength = length;
            bitReader.BitPosition = 0;

            sliceType = -1;

            if (bitReader.ReadUnsignedExpGolomb() == -1)
                return false;

            sliceType = bitReader.ReadUnsignedExpGolomb();

            if (sliceType == -1) return false;

            return true;
        }

        /// <summary>
        /// Values 5 to 9 repeat 0 to 4, which marks every slice in the picture as having the same
        /// type; 3, 4, 8 and 9 (SP and SI) map to Other.
        /// </summary>
        public static H264_FrameTypes ToFrameType(int slice)
        {
            if ((slice == 0) || (slice == 5))
                return H264_FrameTypes.P;

            if ((slice == 1) || (slice == 6))
                return H264_FrameTypes.B;

            if ((slice == 2) || (slice == 7))
                return H264_FrameTypes.I;

            return H264_FrameTypes.Other;
        }

        protected virtual void OnSeiNal(byte[] data, int offset_Out, int length_Out)
        {
        }

        protected virtual bool IsValidParameterSetId(int slideParamsetId)
        {
            return (slideParamsetId > -1) && (slideParamsetId < 10);
        }

        protected virtual bool ShouldProcessNal(byte[] data, int dataOffset, int length)
        {
            return true;
        }

        protected virtual void OnSpsNal(byte[] data, int dataOffset, int length, int spsId)
        {
            if (UpdateParameterSet(data, dataOffset, length, spsId, spsById))
            {
                RebuildParameterSets();
            }
        }

        protected virtual void OnPpsNal(byte[] data, int dataOffset, int length, int ppsId, int spsId)
        {
            if (UpdateParameterSet(data, dataOffset, length, ppsId, ppsById))
            {
                RebuildParameterSets();
            }
        }

        /// <summary>
        /// The order is all SPS entries and then all PPS entries, each prefixed with StartCode. For
        /// example, one 10-byte SPS and one 4-byte PPS give 4*2+10+4 = 22 bytes.
        /// </summary>
        protected void RebuildParameterSets()
        {
            var len = StartCode.Length*(spsById.Count + ppsById.Count)
                      + spsById.Values.Sum(x => x.Length)
                      + ppsById.Values.Sum(x => x.Length);

            ParameterSets = new byte[len];

            int offset = 0;

            foreach (var value in spsById.Concat(ppsById))
            {
                var data = value.Value;

                Buffer.BlockCopy(StartCode, 0, ParameterSets, offset,
                    StartCode.Length);
                offset += StartCode.Length;

                Buffer.BlockCopy(data, 0, ParameterSets, offset, data.Length);
                offset += data.Length;
            }
        }

        /// <summary>
        /// Copies the bytes so that the caller's buffer can be reused. It returns true only when
        /// the id is new or its bytes changed, which avoids rebuilding ParameterSets for a repeated
        /// set.
        /// </summary>
        private static bool UpdateParameterSet(byte[] data,
            int dataOffset, int length, int parameterSetId,
            Dictionary<int, byte[]> dictionary)
        {
            if (!dictionary.TryGetValue(parameterSetId, out var setParameter))
            {
                setParameter = new byte[length];

                Buffer.BlockCopy(data, dataOffset, setParameter, 0, length);

                dictionary.Add(parameterSetId, setParameter);

                return true;
            }

            if (!ByteSearch.RangeEquals(setParameter, 0, setParameter.Length,
                data, dataOffset, length))
            {
                // An array of the same length is overwritten in place, so no new allocation is
                // needed.
                if (setParameter.Length != length)
                    setParameter = new byte[length];

                Buffer.BlockCopy(data, dataOffset, setParameter, 0, length);

                dictionary[parameterSetId] = setParameter;

                return true;
            }

            return false;
        }

        /// <summary>
        /// The low five bits of the first byte hold the NAL unit type, which for RTP values 24 to
        /// 29 also names the packetization mode.
        /// </summary>
        private NALPacketizationMode GetPacketizationMode(byte[] data, int dataOffset)
        {
            return (NALPacketizationMode)(data[dataOffset] & 0x1F);
        }

        /// <summary>
        /// Unpacks STAP, MTAP and FU payloads into NAL units and hands them to a writer kept per
        /// mode; any other type is treated as a single NAL unit.
        /// </summary>
        private void ProcessAggregatedPacket(byte[] data, int dataOffset, int length)
        {
            List<ByteBuffer> units = null;

            var type = GetPacketizationMode(data, dataOffset);

            if (type == NALPacketizationMode.STAP_A)
                units = payloadParser.ParseLengthPrefixedUnits(data, dataOffset, length, 0);
            else if (type == NALPacketizationMode.STAP_B)
                units = payloadParser.ParseLengthPrefixedUnits(data, dataOffset, length, 2);
            else if (type == NALPacketizationMode.FU_A)
                units = payloadParser.ReassembleFragments(data, dataOffset, length, 0);
            else if (type == NALPacketizationMode.FU_B)
                units = payloadParser.ReassembleFragments(data, dataOffset, length, 2);
            else if (type == NALPacketizationMode.MTAP16)
                units = payloadParser.ParseThreeByteHeaderUnits(data, dataOffset, length, 2);
            else if (type == NALPacketizationMode.MTAP24)
                units = payloadParser.ParseThreeByteHeaderUnits(data, dataOffset, length, 3);
            else
            {
                ProcessNalUnit(data, dataOffset, length);
                return;
            }

            var writer = GetWriter(type);

            foreach (var value in units)
            {
                writer.Write(value.GetArray(),
                    value.GetOffset(), value.GetCount());
            }
        }

        /// <summary>
        /// Types from STAP_A to FU_B are unpacked directly. Every other type goes through the split
        /// writer for that type.
        /// </summary>
        public void Feed(byte[] data, int dataOffset, int length)
        {
            var type = GetPacketizationMode(data, dataOffset);
            if (type >= NALPacketizationMode.STAP_A &&
                type <= NALPacketizationMode.FU_B)
            {
                ProcessAggregatedPacket(data, dataOffset, length);
            }
            else
            {
                GetWriter(type)
                    .Write(data, dataOffset, length);
            }
        }

        /// <summary>
        /// Writers are created once per mode and reused, so state carried between packets (such as
        /// a partial unit) stays with its mode.
        /// </summary>
        private StreamSplitWriter GetWriter(
            NALPacketizationMode type)
        {
            if (!writersByMode.TryGetValue(type,
                out var defragmenter))
            {
                defragmenter =
                    new
                        StreamSplitWriter(
                            type ==
                            default(NALPacketizationMode)
                                ? (Action<byte[], int, int>)
                                ProcessAggregatedPacket
                                : ProcessNalUnit,
                            new
                                H264NalUnitFilter(),
                            StartCode);

                writersByMode
                    .Add(type, defragmenter);
            }

            return defragmenter;
        }

        /// <summary>
        /// Stores SPS and PPS, passes SEI to OnSeiNal, and appends slices and referenced NAL units
        /// to the frame buffer with a start code. Non-slice units with nal_ref_idc 0 are dropped.
        /// </summary>
        public void ProcessNalUnit(byte[] data, int offset,
            int length)
        {
            if ((length < 1 || !ShouldProcessNal(data, offset, length)))
                return;

            int type = data[offset] & 0x1F;

            int refIdc = ((data[offset] >> 5) & 0x3);

            var sps = type == NalTypeSps;
            var pps = type == NalTypePps;

            if (sps || pps)
            {
                bitReader.Buffer = data;
                bitReader.BufferLength = length;
                bitReader.BitPosition = 0;

                if (sps)
                {
                    // The SPS id follows the NAL header, profile_idc, the constraint flags and
                    // level_idc, which is 4 bytes in all, so at least 5 bytes are needed.
                    if (length < 5)
                        return;

                    bitReader.ByteOffset = offset + 4;

                    var spsId = bitReader.ReadUnsignedExpGolomb();
                    if (spsId == -1)
                    {
                        LogHelper.LogWarning(
                            "Could not define id SPS");
                        return;
                    }

                    OnSpsNal(data, offset, length, spsId);
                }
                else
                {
                    if (length < 2)
                        return;

                    bitReader.ByteOffset = offset + 1;

                    var ppsId = bitReader.ReadUnsignedExpGolomb();
                    if (ppsId == -1)
                    {
                        LogHelper.LogWarning(
                            "Could not define ID PPS");
                        return;
                    }

                    var spsId = bitReader.ReadUnsignedExpGolomb();

                    OnPpsNal(data, offset, length, ppsId, spsId);
                }

                return;
            }

            if (type == NalTypeSei)
            {
                OnSeiNal(data, offset, length);
                return;
            }

            var idrSlice = type == NalTypeIdrSlice;
            var slice = type == NalTypeSlice;

            if (idrSlice || slice)
            {
                // Only the first slice of a frame sets sliceType; later slices of the same frame
                // keep it.
                if (sliceType == -1 &&
                    TryParseSliceHeader(data, offset, length) &&
                    !IsValidParameterSetId(sliceType))
                {
                    sliceType = -1;
                    return;
                }
            }
            else if (refIdc == 0)
                return;

            frameBuffer.Append(StartCode);
            
            frameBuffer.AppendRange(data, offset, length);
        }

        /// <summary>
        /// Returns null when nothing has been collected or no frame could be built. The collected
        /// data is cleared only if BuildFrame does not throw, while sliceType is reset even then.
        /// </summary>
        [CanBeNull]
        public RawH264Frame GetNextFrame()
        {
            try
            {
                if (frameBuffer.Length == 0)
                    return null;

                var frame = BuildFrame();

                frameBuffer.Reset();

                return frame;
            }
            finally
            {
                sliceType = -1;
            }
        }

        public void Reset()
        {
            if (IsEnabled)
                waitingForKeyFrame = true;

            frameBuffer.Reset();

            sliceType = -1;

            payloadParser.ResetReassembly();
        }
    }
}
