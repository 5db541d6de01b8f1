using System;
using BufferSegments;
using Gardalor;
using Gardalor.Frames;
using Gardalor.Frames.Sound;
using Gardalor.Frames.Video;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveCommon
{
    /// <summary>
    /// Turns stored frame bytes back into frames: the frame class follows the encoding format, the
    /// bytes become its undecoded data. A decoding server may put its own frame factory behind it.
    /// </summary>
    public class FrameDecodingService
    {
        public virtual RawFrameWrapper CreateRawFrame(FrameTypes frameType, FrameEncodingFormats format, BufferSegment<byte> data)
        {
            RawFrame frame = frameType == FrameTypes.Sound ? CreateSoundFrame(format) : CreateVideoFrame(format);
            frame.UndecodedRefData = new ArchiveKeys.ChunkBytes(data.Array, data.Offset, data.Count);
            return RawFrameWrapper.CreateFromRawFrame(frame);
        }

        private static RawFrame CreateVideoFrame(FrameEncodingFormats format)
        {
            switch (format)
            {
                case FrameEncodingFormats.MJPEG: return new RawMJPEGFrame();
                case FrameEncodingFormats.MPEG4_I: return new RawMPEG4IFrame();
                case FrameEncodingFormats.MPEG4_P: return new RawMPEG4PFrame();
                case FrameEncodingFormats.H264_I: return new RawH264IFrame();
                case FrameEncodingFormats.H264_P: return new RawH264PFrame();
                case FrameEncodingFormats.H264_B: return new RawH264BFrame();
                case FrameEncodingFormats.HevcI: return new RawHevcIFrame();
                case FrameEncodingFormats.HevcP: return new RawHevcPFrame();
                case FrameEncodingFormats.HevcB: return new RawHevcBFrame();
                case FrameEncodingFormats.MxPegI: return new RawMxPegIFrame();
                case FrameEncodingFormats.MxPegP: return new RawMxPegPFrame();
                default: throw new ArgumentException("Cannot create a video frame of format " + format + ".");
            }
        }

        private static RawFrame CreateSoundFrame(FrameEncodingFormats format)
        {
            switch (format)
            {
                case FrameEncodingFormats.AAC: return new RawAACFrame();
                case FrameEncodingFormats.PCM: return new RawPCMFrame();
                case FrameEncodingFormats.G711A: return new RawG711AFrame();
                case FrameEncodingFormats.G711U: return new RawG711UFrame();
                case FrameEncodingFormats.G7221: return new RawG7221Frame();
                case FrameEncodingFormats.G726: return new RawG726Frame();
                case FrameEncodingFormats.G729A: return new RawG729AFrame();
                case FrameEncodingFormats.GSMAMR: return new RawGSMAMRFrame();
                case FrameEncodingFormats.IMA: return new RawIMAFrame();
                case FrameEncodingFormats.MSADPCM: return new RawMSADPCMFrame();
                case FrameEncodingFormats.RTPAAC: return new RawRTPAACFrame();
                case FrameEncodingFormats.MPEGAudio: return new RawMPEGAudioFrame();
                default: throw new ArgumentException("Cannot create a sound frame of format " + format + ".");
            }
        }
    }
}
