/*
 * Declares delegates for stream changes and decode callbacks, and a plain struct that carries
 * source and target sizes, buffers and pixel formats for one video conversion.
 */
using System;

namespace FrameDecoding
{
    public delegate void ChannelStreamChangedHandler(Gardalor.IpDevices.ChannelStreamTypes channelStreamType, System.Guid subscriberId);
    /// <summary>
    /// Both stream-change delegates have the same signature but are distinct types, so a handler of
    /// one cannot be assigned to an event of the other without wrapping it.
    /// </summary>
    public delegate void SubscriberStreamChangedHandler(Gardalor.IpDevices.ChannelStreamTypes channelStreamType, System.Guid subscriberId);
    public delegate Gardalor.Decoders.Decoders.Video.Common.DecodeStatus DecodeHandler(DecoderBase decoder);

    /// <summary>
    /// Copies of this struct share the same SourceBuffer and TargetBuffer arrays, because byte
    /// arrays are reference types.
    /// </summary>
    public struct VideoConversionRequest
    {
        public Gardalor.VideoRequiredTypes RequiredTypes;
        public BufferContracts.FrameSize Source;
        public byte[] SourceBuffer;
        public BufferContracts.FrameSize Target;
        public Gardalor.McPixelFormats SourceFormat;
        public byte[] TargetBuffer;
        public int Width;
        public int Height;
        public Gardalor.McPixelFormats TargetFormat;
    }
}
