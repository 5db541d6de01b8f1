using System;
using BufferContracts;
using Gardalor;
using Gardalor.Decoders.CodecWrapper;
using Gardalor.DecodingSystem;

namespace Infrastructure
{
    /// <summary>Run once when the program has started.</summary>
    public interface IStartupHook
    {
        void Initialize();
    }
}

namespace Decoding
{
    /// <summary>A decoded picture: BGR24 rows of Width * 3 bytes.</summary>
    public class DecodedPicture
    {
        public DecodedPicture(int width, int height, byte[] bgr)
        {
            Width = width;
            Height = height;
            Bgr = bgr;
        }

        public int Width { get; }
        public int Height { get; }
        public byte[] Bgr { get; }
    }

    /// <summary>The channel a subscriber decodes, and where its pictures go.</summary>
    public interface IDecodingContext
    {
        Guid ChannelId { get; }

        void OnDecoded(DecodedPicture picture);
    }

    /// <summary>What a subscriber wants of the decoded pictures; a 0 size keeps the stream's own.</summary>
    public interface IDecodingSettings
    {
        int OutputWidth { get; }
        int OutputHeight { get; }
        bool UseHardwareAcceleration { get; }
    }

    /// <summary>Takes the channel's encoded H.264 frames and hands decoded pictures to its context.</summary>
    public interface IDecodingSubscriber : IDisposable
    {
        Guid ChannelId { get; }

        /// <summary>Decodes one frame; false while waiting for a key frame or when the frame gives no picture.</summary>
        bool OnFrame(bool isKeyFrame, UndecodedData frame);
    }

    /// <summary>
    /// Decodes a channel's frames with a decoder from the codec-wrapper factory (033): nothing before
    /// the first key frame, then every frame; each picture goes to the context as BGR.
    /// </summary>
    public abstract class DecodingSubscriberBase : IDecodingSubscriber
    {
        private readonly IDecodingContext context;
        private readonly IDecodingSettings settings;
        private readonly ICodecWrapperDecoderFabric decoderFabric;
        private readonly object sync = new object();
        private ICodecWrapperH264HwDecoder decoder;
        private byte[] bgr;
        private byte[] blocks;

        protected DecodingSubscriberBase(IDecodingContext context, IDecodingSettings settings, ICodecWrapperDecoderFabric decoderFabric)
        {
            this.context = context ?? throw new ArgumentNullException(nameof(context));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.decoderFabric = decoderFabric ?? throw new ArgumentNullException(nameof(decoderFabric));
        }

        public Guid ChannelId => context.ChannelId;

        public bool OnFrame(bool isKeyFrame, UndecodedData frame)
        {
            lock (sync) {
                if (decoder == null) {
                    if (!isKeyFrame) {
                        return false;
                    }
                    decoder = CreateDecoder();
                }

                VideoRequiredTypes types = VideoRequiredTypes.ImageBgrBuffer;
                if (!decoder.DecodeBuffer(isKeyFrame, frame, ref types, ref bgr, ref blocks)
                    || !types.HasFlag(VideoRequiredTypes.ImageBgrBuffer)) {
                    return false;
                }

                context.OnDecoded(new DecodedPicture(decoder.FrameWidth, decoder.FrameHeight, (byte[]) bgr.Clone()));
                return true;
            }
        }

        private ICodecWrapperH264HwDecoder CreateDecoder()
        {
            var parameters = new DecodingSubscriberParams {
                VideoRequiredType = VideoRequiredTypes.ImageBgrBuffer,
                UsingHardwareAcceleration = settings.UseHardwareAcceleration,
                PostDecodingParameters = new VideoConvertorParameters {
                    ScaledWidth = settings.OutputWidth,
                    ScaledHeight = settings.OutputHeight,
                },
            };
            ICodecWrapperH264HwDecoder created = decoderFabric.CreateDecoderInstance(parameters);
            int status = created.InitCpu(null);
            if (status != 0) {
                created.Dispose();
                throw new InvalidOperationException("The H.264 decoder could not be initialised: " + status);
            }
            return created;
        }

        public void Dispose()
        {
            lock (sync) {
                decoder?.Dispose();
                decoder = null;
            }
        }
    }
}
