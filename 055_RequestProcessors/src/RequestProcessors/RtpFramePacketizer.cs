/*
 * Dispatches each frame by codec to a packetizer and collects the resulting RTP packets into one
 * list. Video codecs share a single sequence counter and a 90 kHz timestamp clock, and G.711 audio
 * has its own counter pair. The counters are passed by reference, so numbering continues across
 * calls. Each video frame advances the clock once, and all of that frame's packets share the
 * resulting timestamp.
 */
using System;
using Gardalor;
using Gardalor.ClientServer.Rtsp.MediaSources;
using Gardalor.RealTimeFrameProviding;
using Logging;

namespace RequestProcessors
{
    internal class RtpFramePacketizer
    {
        private const int MaxPayloadDataSize = 1440;
        private const double VideoClockRate = 90000d;

        private readonly BufferAllocator _buffer;
        private readonly IStreamRegistry _sdpSessionHelper;
        private readonly RtpTimestampClock _videoTime;
        private readonly bool _shouldUseFrameTimeStamp;

        //H264, Hevc and Mjpeg
        private ushort _videoSequenceNumber;
        //Audio
        private ushort _audioSequenceNumber;

        private readonly SequenceCounter _audioTime = new SequenceCounter();

        public RtpFramePacketizer(
            BufferAllocator buffer, RequestParameters session, IStreamRegistry sdpSessionHelper, uint? rtpInitialTimeStampVideo, ushort? rtpInitialSeqNumberVideo)
        {
            // In forward mode, frames are stamped from their own timestamps and the clock runs at
            // the session speed. Otherwise wall-clock time is used at rate 1.0.
            _shouldUseFrameTimeStamp = session.GetIsForward();
            _buffer = buffer;
            var rate = session.GetIsForward()
                ? session.GetSpeed()
                : 1.0;

            _videoTime = new RtpTimestampClock(rate, rtpInitialTimeStampVideo, VideoClockRate);
            if (rtpInitialSeqNumberVideo != null)
                _videoSequenceNumber = (ushort)(rtpInitialSeqNumberVideo.Value + 1);

            _sdpSessionHelper = sdpSessionHelper;
        }

        /// <summary>
        /// Any track that accepts G.711 µ-law reads the audio counter, and every other track reads
        /// the shared video counter.
        /// </summary>
        public ushort GetSequenceNumber(MediaTrack format)
        {
            return format.AcceptsFrameType(RtpFrameTypes.G711U)
                ? _audioSequenceNumber
                : _videoSequenceNumber;
        }

        /// <summary>
        /// This reads the current value and doesn't advance it, unlike the per-frame advance done
        /// while packetizing.
        /// </summary>
        public uint GetTimestamp(MediaTrack format)
        {
            return format.AcceptsFrameType(RtpFrameTypes.G711U)
                ? _audioTime.CurrentValue()
                : _videoTime.GetTimestamp();
        }

        public ReferencedList<RtpPacket> Packetize(FrameRef frameRef)
        {
            // H.264 is checked first, and a frame of no listed kind yields null.
            if (frameRef.FrameWrapper.IsH264())
                return CreateH264(frameRef);
            if (frameRef.FrameWrapper.IsHevc())
                return CreateHevc(frameRef);
            if (frameRef.FrameWrapper.IsMjpeg())
                return CreateMjpeg(frameRef);
            if (frameRef.FrameWrapper.IsSoundFrame())
                return CreateSoundFrame(frameRef);

            return null;
        }

        private ReferencedList<RtpPacket> CreateH264(FrameRef frameRef)
        {
            var rawFrame = frameRef.FrameWrapper;
            using var nalus = NalUnitSplitter.SplitNalUnits(new ByteSegment(rawFrame.Frame.UndecodedRefData.GetPixels()), true);
            // The timestamp is computed once per frame, so every NAL unit in the frame shares it.
            // If the split gives no units, the clock has still advanced and an empty list is
            // returned.
            uint rtpTimeStamp = _shouldUseFrameTimeStamp
                ? _videoTime.AdvanceTimestamp(rawFrame.TimeStamp)
                : _videoTime.AdvanceTimestamp(DateTime.UtcNow);

            using var frames = new ReferencedList<RtpPacket>();
            // The last-unit flag lets the marker bit land only on the frame's final packet.
            int naluCount = nalus.Count - 1;
            for (int i = 0; i < nalus.Count; ++i)
            {
                bool lastNalu = i == naluCount;
                using var pkgs = NalPacketizer.
                    PacketizeNal(_buffer, nalus[i], ref _videoSequenceNumber, rtpTimeStamp, MaxPayloadDataSize, lastNalu);
                foreach (var pkg in pkgs)
                    frames.Add(pkg);
            }
            return frames.CreateReferencedListCopy();
        }

        private ReferencedList<RtpPacket> CreateHevc(FrameRef frameRef)
        {
            var rawFrame = frameRef.FrameWrapper;
            uint rtpTimeStamp = _shouldUseFrameTimeStamp
                ? _videoTime.AdvanceTimestamp(rawFrame.TimeStamp)
                : _videoTime.AdvanceTimestamp(DateTime.UtcNow);

            // This is the same flow as H.264, using the HEVC packetizer, which has its own fixed
            // packet size.
            using var nalus = NalUnitSplitter.SplitNalUnits(new ByteSegment(rawFrame.Frame.UndecodedRefData.GetPixels()), true);

            using var frames = new ReferencedList<RtpPacket>();
            int naluCount = nalus.Count - 1;
            for (int i = 0; i < nalus.Count; ++i)
            {
                bool lastNalu = i == naluCount;
                using var pkgs = HevcPacketizer.
                    Packetize(_buffer, nalus[i], ref _videoSequenceNumber, rtpTimeStamp, lastNalu);
                foreach (var pkg in pkgs)
                    frames.Add(pkg);
            }
            return frames.CreateReferencedListCopy();
        }

        private ReferencedList<RtpPacket> CreateMjpeg(FrameRef frameRef)
        {
            var raw = frameRef.FrameWrapper;
            ByteSegment data = new ByteSegment(raw.Frame.UndecodedRefData.GetPixels());

            // The check comes before the clock advance, so a disabled registry leaves the
            // timestamp and sequence number untouched and returns null.
            if (!_sdpSessionHelper.IsEnabled())
                return null;

            uint rtpTimeStamp = _shouldUseFrameTimeStamp
                ? _videoTime.AdvanceTimestamp(raw.TimeStamp)
                : _videoTime.AdvanceTimestamp(DateTime.UtcNow);

            using var frames = new ReferencedList<RtpPacket>();

            using (var protocolPackages = MjpegPacketizer.CreateJPEG(
                        _buffer, data, ref _videoSequenceNumber, rtpTimeStamp, 255, 255, MaxPayloadDataSize))
            {
                foreach (var pkg in protocolPackages)
                    frames.Add(pkg);
            }

            return frames.CreateReferencedListCopy();
        }

        private ReferencedList<RtpPacket> CreateSoundFrame(FrameRef frameRef)
        {
            ByteSegment data = new ByteSegment(frameRef.FrameWrapper.Frame.UndecodedRefData.GetPixels());

            // The audio timestamp advances by the frame's byte count rather than by time.
            uint rtpTimeStamp = _audioTime.Advance(data.Count);

            using var frames = new ReferencedList<RtpPacket>();

            // Audio is cut into chunks of at most 1440 bytes, and the audio sequence number is
            // advanced through the reference.
            using (var protocolPackages = ChunkPacketizer.SplitIntoPackets(
                        data, ref _audioSequenceNumber, rtpTimeStamp, MaxPayloadDataSize))
            {
                foreach (var pkg in protocolPackages)
                    frames.Add(pkg);
            }

            return frames.CreateReferencedListCopy();
        }
    }
}
