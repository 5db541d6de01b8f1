/*
 * Builds frame objects for the rest of the program: raw undecoded frames chosen by type and
 * format, fully decoded BMP frames from pixel arrays, cropped or scaled copies of decoded frames,
 * rendered region frames, and stream subscriptions. The constructor keeps the decoder factory and
 * channel config reader, and builds one FrameQueueManager that both stream-opening methods share.
 * The transcoder and decoding-cluster factories receive the two stored dependencies directly.
 * Every BMP-based method passes its decoder through PrepareDecoded before wrapping it, so the
 * frames it returns are already decoded and carry current UTC time stamps.
 */
using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

namespace FrameDecoding
{
    #region class ChannelFrameFactory

    /// <summary>
    /// One object serves both the FrameDecodingService and the IDecodingFactory contracts, so the
    /// frame, reader and stream methods all reach the same stored dependencies and the same queue
    /// manager.
    /// </summary>
    internal class ChannelFrameFactory : Contracts.FrameDecodingService, BufferContracts.IDecodingFactory
    {
        /// <summary>
        /// Passed unchanged to every AudioTranscoder and SyncDecodingCluster this factory creates,
        /// and also used to build the stream factory.
        /// </summary>
        private readonly IDecoderFactory mDecoderFactory;
        private readonly Gardalor.Config.IChannelsConfigReader mChannelsConfigReader;
        /// <summary>
        /// Created once per factory and kept for its lifetime, so every subscription opened through
        /// this instance goes through one manager.
        /// </summary>
        private readonly FrameQueueManager mFrameQueueManager;

        public ChannelFrameFactory(IDecoderFactory decoderFactory,
                                   Gardalor.Config.IChannelsConfigReader channelsConfigReader)
        {
            mDecoderFactory = decoderFactory;
            mChannelsConfigReader = channelsConfigReader;

            // The stream factory gets the same decoder factory and config reader, so queued
            // streams decode with the same components that the reader and cluster methods use.
            var streamFactory = new DecoderStreamFactory(decoderFactory, channelsConfigReader);
            mFrameQueueManager = new FrameQueueManager(streamFactory);
        }


        #region CreateRawFrame

        /// <summary>
        /// Создать не декодированный кадр по типу и необработанным данным.
        /// </summary>
        public Gardalor.RealTimeFrameProviding.RawFrameWrapper CreateRawFrame(Gardalor.FrameTypes frameType,
                                                                            Gardalor.FrameEncodingFormats format,
                                                                            ImageMath.PinnedBuffer<byte> stream)
        {
            // Every branch of the switch below either assigns this variable or throws, which is
            // why it can be used after the switch without an initial value.
            Gardalor.RealTimeFrameProviding.RawFrameWrapper frame;
            // Two-level dispatch: the frame type picks the video or audio table, and the format
            // then picks the concrete raw frame class. For example, Video with H264_P gives a
            // wrapper around RawH264PFrame. An audio format passed with Video, or the reverse,
            // falls to that table's default and throws.
            switch (frameType)
            {
                case Gardalor.FrameTypes.Video:
                    {
                        switch (format)
                        {
                            case Gardalor.FrameEncodingFormats.MJPEG:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Video.RawMJPEGFrame());
                                    break;
                                }

                            case Gardalor.FrameEncodingFormats.MPEG4_I:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Video.RawMPEG4IFrame());
                                    break;
                                }
                            case Gardalor.FrameEncodingFormats.MPEG4_P:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Video.RawMPEG4PFrame());
                                    break;
                                }
                            case Gardalor.FrameEncodingFormats.H264_I:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Video.RawH264IFrame());
                                    break;
                                }
                            case Gardalor.FrameEncodingFormats.H264_P:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Video.RawH264PFrame());
                                    break;
                                }
                            case Gardalor.FrameEncodingFormats.H264_B:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Video.RawH264BFrame());
                                    break;
                                }
                            case Gardalor.FrameEncodingFormats.HevcI:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Video.RawHevcIFrame());
                                    break;
                                }
                            case Gardalor.FrameEncodingFormats.HevcP:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Video.RawHevcPFrame());
                                    break;
                                }
                            case Gardalor.FrameEncodingFormats.HevcB:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Video.RawHevcBFrame());
                                    break;
                                }
                            case Gardalor.FrameEncodingFormats.MxPegI:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Video.RawMxPegIFrame());
                                    break;
                                }
                            case Gardalor.FrameEncodingFormats.MxPegP:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Video.RawMxPegPFrame());
                                    break;
                                }
                            default:
                                {
                                    // Throws before the stream is attached, so no wrapper is
                                    // returned for an unknown video format.
                                    throw new ArchiveFrameReaders.ArchiveException(string.Format("Cannot create frame: Unexpected video FrameEncodingFormat - {0}", format));
                                }
                        }

                        // Leaves the outer switch after a video format has matched; execution then
                        // continues to the data attachment below.
                        break;
                    }
                case Gardalor.FrameTypes.Audio:
                    {
                        switch (format)
                        {
                            case Gardalor.FrameEncodingFormats.PCM:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Sound.RawPCMFrame());
                                    break;
                                }
                            case Gardalor.FrameEncodingFormats.IMA:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Sound.RawIMAFrame());
                                    break;
                                }
                            case Gardalor.FrameEncodingFormats.MPEGAudio:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Sound.RawMPEGAudioFrame());
                                    break;
                                }
                            case Gardalor.FrameEncodingFormats.MSADPCM:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Sound.RawMSADPCMFrame());
                                    break;
                                }
                            case Gardalor.FrameEncodingFormats.G711A:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Sound.RawG711AFrame());
                                    break;
                                }
                            case Gardalor.FrameEncodingFormats.G711U:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Sound.RawG711UFrame());
                                    break;
                                }
                            case Gardalor.FrameEncodingFormats.G7221:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Sound.RawG7221Frame());
                                    break;
                                }
                            case Gardalor.FrameEncodingFormats.G726:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Sound.RawG726Frame());
                                    break;
                                }
                            case Gardalor.FrameEncodingFormats.G729A:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Sound.RawG729AFrame());
                                    break;
                                }
                            case Gardalor.FrameEncodingFormats.GSMAMR:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Sound.RawGSMAMRFrame());
                                    break;
                                }

                            case Gardalor.FrameEncodingFormats.AAC:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Sound.RawAACFrame());
                                    break;
                                }

                            case Gardalor.FrameEncodingFormats.RTPAAC:
                                {
                                    frame = Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame(new Gardalor.Frames.Sound.RawRTPAACFrame());
                                    break;
                                }
                            default:
                                {
                                    // Same failure path as the video table, with the audio wording
                                    // in the message.
                                    throw new ArchiveFrameReaders.ArchiveException(string.Format("Cannot create frame: Unexpected audio FrameEncodingFormat - {0}", format));
                                }
                        }

                        break;
                    }
                default:
                    {
                        // Any frame type other than Video or Audio is rejected here, whatever the
                        // format is.
                        throw new ArchiveFrameReaders.ArchiveException(string.Format("Cannot create frame: Unexpected FrameType - {0}", frameType));
                    }
            }

            // The switch builds each wrapper without payload. The caller's buffer is attached only
            // here, wrapped in ByteArrayData, after the concrete frame class is known.
            frame.UndecodedRefData = new Contracts.ByteArrayData(stream);

            return frame;
        }
        #endregion

        /// <summary>
        /// Each call returns a new SoundEncoderFactory; it takes none of this factory's state.
        /// </summary>
        public Gardalor.Sound.ISoundEncoderFabric CreateSoundEncoderFactory()
        {
            return new SoundEncoderFactory();
        }

        /// <summary>
        /// Each call creates a new AudioTranscoder that shares this factory's decoder factory and
        /// channel config.
        /// </summary>
        public Contracts.TranscoderBase CreateChannelReader()
        {
            return new AudioTranscoder(mDecoderFactory, mChannelsConfigReader);
        }

        #region Frames

        /// <summary>
        /// The source must implement both DecodedVideoFrameInfo and DecodedFrame, because it is
        /// cast to both. If it does not, the casts throw InvalidCastException. Timestamp and
        /// capture time come from the source, while width, height and rotation come from the
        /// region.
        /// </summary>
        public Contracts.IFrameSource CreateFrameRenderer(BufferContracts.RegionSource region,
                                                          Contracts.IFrameSource source,
                                                          Gardalor.McPixelFormats pixelFormat)
        {
            // The region view is disposed when the using block ends, right after the SharedFrame
            // has been built and handed back to the caller.
            using (IReferencedFrame frameReference = new FrameRegionView(region))
            {
                return new SharedFrame(
                    new FrameRenderInfo((Contracts.DecodedVideoFrameInfo)source, ((Contracts.DecodedFrame)source).Timestamp(),
                                        ((Contracts.DecodedVideoFrameInfo)source).CaptureTime(),
                                        region.GetSize().Width, region.GetSize().Height, pixelFormat, region.Rotation()),
                    frameReference);
            }
        }

        /// <summary>
        /// Differs from CreateFrameDecoder only in the wrapper it returns: VideoFrameView here,
        /// VideoFrameReference there.
        /// </summary>
        public Contracts.DecodedVideoFrame CreateFrameBuffer(byte[] data, int width, int height)
        {
            // Width and height are passed through as given, and the bytes first go through
            // ArrayConverter.FromByteArray.
            var decoder = new BmpFrameDecoder(Gardalor.Util.ArrayConverter.FromByteArray(data), width, height);
            PrepareDecoded(decoder);
            return new VideoFrameView(decoder);
        }

        /// <summary>
        /// Same decoder setup as CreateFrameBuffer, but the result is wrapped in a
        /// VideoFrameReference exposed as IFrameBase.
        /// </summary>
        public Contracts.IFrameBase CreateFrameDecoder(byte[] data, int width, int height)
        {
            var decoder = new BmpFrameDecoder(Gardalor.Util.ArrayConverter.FromByteArray(data), width, height);
            PrepareDecoded(decoder);
            return new VideoFrameReference(decoder);
        }

        /// <summary>
        /// Cuts the given rectangle out of an existing decoded frame into a new BMP decoder, then
        /// prepares it like the other BMP frames.
        /// </summary>
        public Contracts.DecodedVideoFrame CreateRegionFrame(Contracts.DecodedVideoFrame frame, System.Windows.Int32Rect region)
        {
            BmpFrameDecoder decoder = BmpFrameDecoder.CropFrame(frame, region);
            PrepareDecoded(decoder);
            return new VideoFrameView(decoder);
        }

        /// <summary>
        /// Like the crop overload, but ScaleFrame also resizes the selected region to the requested
        /// size.
        /// </summary>
        public Contracts.DecodedVideoFrame CreateRegionFrame(Contracts.DecodedVideoFrame frame, System.Windows.Int32Rect region, Size size)
        {
            BmpFrameDecoder decoder = BmpFrameDecoder.ScaleFrame(frame, region, size);
            PrepareDecoded(decoder);
            return new VideoFrameView(decoder);
        }

        #endregion

        #region Streams

        /// <summary>
        /// Returns a new SyncDecodingCluster on each call. The synchronous flag defaults to false
        /// and is passed through unchanged.
        /// </summary>
        public Contracts.IDecodingCluster CreateFrameReader(bool synchronous = false)
        {
            return new SyncDecodingCluster(mDecoderFactory, mChannelsConfigReader, synchronous);
        }

        /// <summary>
        /// Subscribes through the shared queue manager's SubscribeAsync with rotation forced to
        /// None, and returns the async distributor.
        /// </summary>
        public Contracts.DecodedAsyncDistributor OpenRotatedStream(Gardalor.RealTimeFrameProviding.IRawFramesProvider provider,
                                                                   Gardalor.IpDevices.ChannelStreamTypes streamType,
                                                                   Contracts.DecoderSubscriber subscriber)
        {
            return mFrameQueueManager.SubscribeAsync(provider, streamType, Gardalor.Config.RotationModes.None, subscriber);
        }

        /// <summary>
        /// Subscribes through the shared queue manager's SubscribeSync with rotation forced to
        /// None, and returns the resulting FrameChannel.
        /// </summary>
        public Contracts.FrameChannel OpenRotatedStreamAsync(Gardalor.RealTimeFrameProviding.IRawFramesProvider provider,
                                                             Gardalor.IpDevices.ChannelStreamTypes streamType,
                                                             Contracts.DecoderSubscriber subscriber)
        {
            return mFrameQueueManager.SubscribeSync(provider, streamType, Gardalor.Config.RotationModes.None, subscriber);
        }

        #endregion

        /// <summary>
        /// Decoding runs first with FrameDecodings.Full, so the time stamps set afterwards record
        /// the moment decoding finished. UtcNow is read twice, so TimeStamp and ReceivedTime can
        /// differ by a few ticks.
        /// </summary>
        private void PrepareDecoded(BmpFrameDecoder decoder)
        {
            decoder.DecodeFrame(Gardalor.Decoders.DecodingSystem.FrameDecodings.Full);
            decoder.TimeStamp = DateTime.UtcNow;
            decoder.ReceivedTime = DateTime.UtcNow;
        }
    }
    #endregion
}
