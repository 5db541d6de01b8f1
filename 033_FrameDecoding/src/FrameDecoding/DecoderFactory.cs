/*
 * Base class for factories that supply video and sound decoders. A video decoder is chosen from a
 * decoder-type value, and some kinds are built here while others come from subclasses through
 * abstract hooks. A sound decoder is picked from a frame's encoding format and initialized before
 * it is returned. UpdateSoundDecoder compares an existing decoder's parameters with a new frame
 * and returns a replacement only when they differ. GetStatistics lazily builds one shared balancer
 * for each factory, starts it under a lock, and returns the same instance on later calls.
 */
using System;

using Gardalor;
using BufferContracts;
using Contracts;

namespace FrameDecoding
{
    public abstract class DecoderFactory : IDecoderFactory, IDecodingFactory
    {
        private readonly CameraStreamsInfoService cameraStreamsInfoService;
        /// <summary>
        /// Volatile so the unlocked first check in GetStatistics sees a balancer only after it has
        /// been fully built and started.
        /// </summary>
        private volatile DxvaBalancer balancer;
        private readonly ChannelDescriptor channelDescriptor;
        /// <summary>
        /// Guards the one-time creation of the balancer.
        /// </summary>
        private readonly object syncRoot = new object ();

        protected DecoderFactory (CameraStreamsInfoService cameraStreamsInfoService,
            ChannelDescriptor channelDescriptor)
        {
            if (cameraStreamsInfoService == null) {
                throw new ArgumentNullException ("cameraStreamsInfoService");
            }

            this.cameraStreamsInfoService = cameraStreamsInfoService;
            this.channelDescriptor = channelDescriptor;
        }

        /// <summary>
        /// Subclass hook for choosing a decoder from the channel resolution; CreateDecoderForFrame
        /// simply forwards to it.
        /// </summary>
        protected abstract DecoderBase CreateDecoder (ChannelResolution resolution,
            Gardalor.DecodingSubscriberParams subscriberParams);

        protected abstract DecoderBase CreateSoftwareH264Decoder (Gardalor.DecodingSubscriberParams subscriberParams);

        protected abstract DecoderBase CreateMjpegDecoder ();

        /// <summary>
        /// Supplies the decoder information that GetStatistics uses to build the balancer
        /// parameters and to start balancing.
        /// </summary>
        protected abstract IDecoderInfo CreateDecodingParams ();

        /// <summary>
        /// Without PostDecodingParameters, the FFmpeg-based decoders get an empty output size,
        /// YUV420P and cubic scaling. The Intel H.264 decoder uses only deinterlacingMethod, and
        /// the software H.264 and NMjpeg kinds are built by the subclass.
        /// </summary>
        public DecoderBase CreateDecoder (Gardalor.FrameDecoderTypes decoderType, 
            Gardalor.DecodingSubscriberParams subscriberParams, Gardalor.Decoders.PlatformInvoke.IppDeinterlacingMethod deinterlacingMethod = 0)
        {
            FrameSize outputSize = FrameSize.Empty;
            Gardalor.McPixelFormats pixelFormat = Gardalor.McPixelFormats.YUV420P;
            Gardalor.IppScaleQuality scaleQuality = Gardalor.IppScaleQuality.IPPI_INTER_CUBIC;
            // Any non-null convertor parameters replace all three defaults at once.
            Gardalor.DecodingSystem.VideoConvertorParameters convertorParameters = subscriberParams.PostDecodingParameters;
            if (convertorParameters != null) {
                outputSize = new FrameSize (convertorParameters.ScaledWidth, convertorParameters.ScaledHeight);
                pixelFormat = convertorParameters.PixelFormat;
                scaleQuality = convertorParameters.ScalingQuality;
            }

            switch (decoderType) {
                case Gardalor.FrameDecoderTypes.FFmpegH264Lav53:
                    return new FfmpegH264Decoder (pixelFormat, scaleQuality, outputSize);
                case Gardalor.FrameDecoderTypes.IntelH264Ipp61:
                    return new IppH264Decoder (deinterlacingMethod);
                case Gardalor.FrameDecoderTypes.FFmpegH264Sw:
                    return CreateSoftwareH264Decoder (subscriberParams);
                case Gardalor.FrameDecoderTypes.FFmpegMpeg4Lav53:
                    return new FfmpegVariantDecoder (pixelFormat, scaleQuality, outputSize);
                case Gardalor.FrameDecoderTypes.IntelMpeg4Ipp61:
                    return new Mpeg4VideoDecoder ();
                case Gardalor.FrameDecoderTypes.NMjpegDecoder:
                    return CreateMjpegDecoder ();
                case Gardalor.FrameDecoderTypes.FFmpegHevc:
                    return new HevcDecoder (pixelFormat, scaleQuality, outputSize);
                case Gardalor.FrameDecoderTypes.FFmpegMjpegDecoder:
                    return new FfmpegLockedDecoder (pixelFormat, scaleQuality, outputSize);
                case Gardalor.FrameDecoderTypes.IntelMjpegDecoder:
                    return new JpegFrameDecoder ();
                case Gardalor.FrameDecoderTypes.FFmpegMxPegDecoder:
                    return new FfmpegVideoDecoder (pixelFormat, scaleQuality, outputSize);
                // Any decoder type not listed above throws instead of returning null.
                default:
                    throw new ArgumentOutOfRangeException ("frameDecoderTypes");
            }
        }

        /// <summary>
        /// Double-checked creation: the fast path returns an existing balancer without locking, and
        /// the check is repeated inside the lock so concurrent first callers build only one.
        /// </summary>
        public DxvaBalancer GetStatistics ()
        {
            if (balancer != null) {
                return balancer;
            }

            lock (syncRoot) {
                if (balancer != null) {
                    return balancer;
                }

                IDecoderInfo decoderInfo = CreateDecodingParams ();

                // Fixed controller settings passed to the balancer; ResolutionDefaults.DefaultSize
                // and the subclass's decoder information go in with them.
                ControllerParams controllerParams = new ControllerParams (
                    80.0,
                    70.0,
                    3.0,
                    6.0,
                    ResolutionDefaults.DefaultSize,
                    decoderInfo
                );

                DxvaBalancer newBalancer = new DxvaBalancer (new CameraResolutionProvider (cameraStreamsInfoService), controllerParams, channelDescriptor);
                // The balancer is started before it is published to the field, so callers on the
                // unlocked path never get one that has not been started.
                BalanceScheduler.StartBalancing (newBalancer, controllerParams, decoderInfo, 10000);
                balancer = newBalancer;
            }

            return balancer;
        }

        public DecoderBase CreateDecoderForFrame (ChannelResolution resolution,
            Gardalor.DecodingSubscriberParams subscriberParams)
        {
            return CreateDecoder (resolution, subscriberParams);
        }

        /// <summary>
        /// The IMA, G726 and AAC cases cast the frame to its concrete type, so a frame whose format
        /// does not match its class throws InvalidCastException. Any unlisted format throws
        /// ArgumentException.
        /// </summary>
        public Gardalor.Sound.SoundDecoder CreateSoundDecoder (Gardalor.Sound.SoundFrame frame)
        {
            Gardalor.Sound.SoundDecoder decoder;

            switch (frame.EncodingFormat) {
                case Gardalor.FrameEncodingFormats.PCM:
                    decoder = new Gardalor.Sound.PCMDecoder ();
                    break;
                case Gardalor.FrameEncodingFormats.IMA:
                    decoder = new Gardalor.Sound.IMADecoder (new Gardalor.Sound.IMAFormat (frame.Channels, ((Gardalor.Sound.IMAFrame) frame).BitOrder));
                    break;
                case Gardalor.FrameEncodingFormats.MPEGAudio:
                    decoder = new Gardalor.Sound.MPEGAudioDecoder ();
                    break;
                case Gardalor.FrameEncodingFormats.MSADPCM:
                    decoder = new Gardalor.Sound.MSADPCMDecoder (new Gardalor.Sound.MSADPCMFormat (frame.SamplesPerSecond, frame.Channels));
                    break;
                case Gardalor.FrameEncodingFormats.G711A:
                    decoder = new Gardalor.Sound.G711ADecoder (new Gardalor.Sound.GFormat (frame.SamplesPerSecond, frame.Bitrate));
                    break;
                case Gardalor.FrameEncodingFormats.G711U:
                    decoder = new Gardalor.Sound.G711UDecoder (new Gardalor.Sound.GFormat (frame.SamplesPerSecond, frame.Bitrate));
                    break;
                case Gardalor.FrameEncodingFormats.G7221:
                    decoder = new Gardalor.Sound.G7221Decoder (new Gardalor.Sound.GFormat (frame.SamplesPerSecond, frame.Bitrate));
                    break;
                case Gardalor.FrameEncodingFormats.G726:
                    decoder = new Gardalor.Sound.G726Decoder (new Gardalor.Sound.GFormat (frame.SamplesPerSecond, frame.Bitrate,
                                                                                 ((Gardalor.Sound.G726Frame) frame).BitOrder));
                    break;
                case Gardalor.FrameEncodingFormats.G729A:
                    decoder = new Gardalor.Sound.G729ADecoder (new Gardalor.Sound.GFormat (frame.SamplesPerSecond, frame.Bitrate));
                    break;
                case Gardalor.FrameEncodingFormats.GSMAMR:
                    decoder = new Gardalor.Sound.GSMAMRDecoder (new Gardalor.Sound.GFormat (frame.SamplesPerSecond, frame.Bitrate));
                    break;
                case Gardalor.FrameEncodingFormats.AAC:
                    decoder = new Gardalor.Sound.AACDecoder (new Gardalor.Sound.AACFormat (((Gardalor.Sound.AACFrame) frame).Profile, frame.Bitrate,
                                                                                  frame.BitsPerSample, frame.SamplesPerSecond, frame.Channels));
                    break;
                default:
                    throw new ArgumentException ();
            }

            // Every decoder is initialized here, so callers get one that is ready to use.
            decoder.Initialize ();
            return decoder;
        }

        /// <summary>
        /// Returns a new decoder only when the frame's parameters differ from the ones the given
        /// decoder was built with. A null result means keep the current decoder, and that is also
        /// what PCM, MPEGAudio and any unlisted format always return.
        /// </summary>
        public Gardalor.Sound.SoundDecoder UpdateSoundDecoder (Gardalor.Sound.SoundDecoder decoder,
            Gardalor.Sound.SoundFrame frame)
        {
            Gardalor.Sound.SoundDecoder result = null;

            switch (frame.EncodingFormat) {
                case Gardalor.FrameEncodingFormats.G711A:
                case Gardalor.FrameEncodingFormats.G711U:
                case Gardalor.FrameEncodingFormats.G7221:
                case Gardalor.FrameEncodingFormats.G729A:
                case Gardalor.FrameEncodingFormats.GSMAMR:
                    // The given decoder is cast to the type that matches the frame's format; a
                    // decoder of another type throws InvalidCastException.
                    if (!Gardalor.Sound.GFormat.IsEqualParameters (
                        ((Gardalor.Sound.GStandartDecoder) decoder).Format,
                        new Gardalor.Sound.GFormat (frame.SamplesPerSecond, frame.Bitrate))) {
                        result = CreateSoundDecoder (frame);
                    }
                    break;
                case Gardalor.FrameEncodingFormats.G726:
                    // For G726 the bit order is compared as well as the sample rate and bitrate.
                    if (!Gardalor.Sound.GFormat.IsEqualParameters (
                        ((Gardalor.Sound.GStandartDecoder) decoder).Format,
                        new Gardalor.Sound.GFormat (frame.SamplesPerSecond, frame.Bitrate, ((Gardalor.Sound.G726Frame) frame).BitOrder))) {
                        result = CreateSoundDecoder (frame);
                    }
                    break;
                case Gardalor.FrameEncodingFormats.AAC:
                    if (!Gardalor.Sound.AACFormat.IsEqualParameters (
                        ((Gardalor.Sound.AACDecoder) decoder).Format,
                        new Gardalor.Sound.AACFormat (((Gardalor.Sound.AACFrame) frame).Profile, frame.Bitrate,
                                                    frame.BitsPerSample, frame.SamplesPerSecond, frame.Channels))) {
                        result = CreateSoundDecoder (frame);
                    }
                    break;
                case Gardalor.FrameEncodingFormats.IMA:
                    if (!Gardalor.Sound.IMAFormat.IsEqualParameters (
                        ((Gardalor.Sound.IMADecoder) decoder).Format,
                        new Gardalor.Sound.IMAFormat (frame.Channels, ((Gardalor.Sound.IMAFrame) frame).BitOrder))) {
                        result = CreateSoundDecoder (frame);
                    }
                    break;
                case Gardalor.FrameEncodingFormats.MSADPCM:
                    if (!Gardalor.Sound.MSADPCMFormat.IsEqualParameters (
                        ((Gardalor.Sound.MSADPCMDecoder) decoder).Format,
                        new Gardalor.Sound.MSADPCMFormat (frame.SamplesPerSecond, frame.Channels))) {
                        result = CreateSoundDecoder (frame);
                    }
                    break;
            }

            return result;
        }
    }
}
