/*
 * Declares the three-way decode status shared by decoders, plus the two immutable inputs to a
 * video decode. One input is an encoded packet with its frame type; the other is the target size
 * with the requested outputs.
 */
using Gardalor;
using Gardalor.Decoders.Frames;
using BufferContracts;

namespace Gardalor.Decoders.Decoders.Video.Common
{
    public enum DecodeStatus
    {
        Success,
        /// <summary>
        /// Not an error: the decoder needs more input before it can produce a frame.
        /// </summary>
        WaitingForDependencies,
        Fail
    }
}

namespace FrameDecoding
{
    public class EncodedVideoFrame
    {
        public readonly UndecodedData Packet;

        public readonly VideoCodecFrameType FrameType;
        
        public EncodedVideoFrame(UndecodedData encodedData, VideoCodecFrameType frameType)
        {
            Packet = encodedData;
            FrameType = frameType;
        }
    }

    public class VideoDecodingParams
    {
        public readonly FrameSize TargetSize;

        public readonly VideoRequiredTypes RequiredTypes;

        public VideoDecodingParams(FrameSize targetSize, VideoRequiredTypes requiredTypes)
        {
            TargetSize = targetSize;
            RequiredTypes = requiredTypes;
        }
    }
}
