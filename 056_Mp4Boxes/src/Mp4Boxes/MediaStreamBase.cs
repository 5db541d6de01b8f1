/*
 * Adds decoding to the HTTP polling stream. Before the base polling loop starts, it builds the
 * codec settings and a video decoder and an audio decoder that share FramePool. Decoded video goes
 * to primary frame publishing and decoded audio to secondary frame publishing.
 */
using System.Threading;
using Gardalor.RealTimeFrameProviding;

namespace Mp4Boxes
{
    public abstract class MediaStreamBase : PollingStreamBase
    {
        protected AudioCodecSettings VideoInfo;
        protected CodecSettings FrameFactory;
        protected VideoDecoder VideoSource;
        protected AudioDecoder SoundSource;

        protected MediaStreamBase(ConnectionParameters connectionParameters, SubStreamParameters subStreamParameters)
            : base(connectionParameters, subStreamParameters)
        {
        }

        protected MediaStreamBase(ConnectionParameters connectionParameters, ArchiveSubStreamParameters subStreamParameters)
            : base(connectionParameters, subStreamParameters)
        {
        }

        protected override void _ReceiveFrames(CancellationToken token)
        {
            // These fields must be set before base._ReceiveFrames starts calling HandleData, so
            // subclasses can rely on them there.
            FrameFactory = CreateFrameFactory();
            VideoSource = new VideoDecoder(FramePool);
            VideoSource.FrameReceived += PublishPrimaryFrame;
            SoundSource = new AudioDecoder(FramePool);
            SoundSource.FrameReceived += PublishSecondaryFrame;
            base._ReceiveFrames(token);
        }

        protected virtual CodecSettings CreateFrameFactory()
        {
            // The "usenalunitvalidation" stream parameter defaults to false; the codec's third
            // flag is always false here.
            var useNalUnitValidation = GetBoolParam("usenalunitvalidation", false);
            return CodecSettings.CreateCodec(SubStream.StreamFormat, useNalUnitValidation, false);
        }
    }
}
