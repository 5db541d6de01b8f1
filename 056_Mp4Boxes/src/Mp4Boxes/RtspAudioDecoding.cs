/*
 * Turns raw audio payloads into typed sound frames, using small settings classes derived from
 * AudioCodecSettings to describe each codec. AudioDecoder.DecodeSegment picks a branch by the
 * runtime type of the settings object and wraps the bytes, or re-chunked bytes, in a buffer from
 * FrameFactory. It then hands the frame to EmitFrame, which timestamps it and raises
 * FrameReceived. G.711, G.726 and granular PCM data pass through BlockSplitter instances created
 * once per decoder, and AAC config data goes through one AacFrameReader, so state from one call
 * carries into the next on the same instance.
 */
using System;
using Gardalor.Frames;
using Gardalor.Frames.Sound;

namespace Mp4Boxes
{
    /// <summary>
    /// Shared base for the G.711 settings; DecodeSegment treats any instance that is not a
    /// G711uCodec as A-law and emits RawG711AFrameEx for it.
    /// </summary>
    public abstract class G711CodecBase : AudioCodecSettings
    {
        public int SampleRate;
        public int Channels;

        protected G711CodecBase( int sampleRate, int channels )
        {
            SampleRate = sampleRate;
            Channels = channels;
        }
    }

    public class G711uCodec : G711CodecBase
    {
        /// <summary>
        /// Defaults to 8000 Hz mono.
        /// </summary>
        public G711uCodec()
            : base( 8000, 1 )
        {
        }

        public G711uCodec( int sampleRate )
            : base( sampleRate, 1 )
        {
        }

        public G711uCodec( int sampleRate, int channels )
            : base( sampleRate, channels )
        {
        }

        /// <summary>
        /// Static and declared with new, so it hides rather than overrides the base Name: code that
        /// reads the name through the AudioCodecSettings type gets the base member, not this value.
        /// </summary>
        public new static string Name
        {
            get
            {
                return "G711U";
            }
        }
    }

    public class G7221Codec : AudioCodecSettings
    {
        public readonly int Bitrate;
        public readonly int SampleRate;

        /// <summary>
        /// Rejects zero or negative bitrates; sampleRate is not checked and defaults to 16000.
        /// </summary>
        public G7221Codec( int bitrate, int sampleRate = 16000 )
        {
            if ( bitrate <= 0 )
            {
                throw new ArgumentException( "Must be greater than zero", "bitrate" );
            }

            Bitrate = bitrate;
            SampleRate = sampleRate;
        }

        public new static string Name
        {
            get
            {
                return "G722.1";
            }
        }
    }

    public class G726Codec : AudioCodecSettings
    {
        public readonly int Bitrate;
        public readonly GBitOrder BitOrder;
        public int SampleRate;

        /// <summary>
        /// No argument is checked; the sample rate defaults to 8000.
        /// </summary>
        public G726Codec( int bitrate, GBitOrder bitOrder, int sampleRate = 8000 )
        {
            Bitrate = bitrate;
            BitOrder = bitOrder;
            SampleRate = sampleRate;
        }

        public new static string Name
        {
            get
            {
                return "G726";
            }
        }
    }

    public class G729ACodec : AudioCodecSettings
    {
        public G729ACodec()
        {
        }
    }

    public class GsmAmrCodec : AudioCodecSettings
    {
        public new static string Name
        {
            get
            {
                return "GSMAMR";
            }
        }

        public GsmAmrCodec()
        {
        }
    }

    public class ImaAdpcmCodec : AudioCodecSettings
    {
        public readonly int SampleRate;
        public readonly int BitsPerSample;
        public readonly int Channels;
        public readonly GBitOrder BitOrder;

        /// <summary>
        /// This short form fixes BitsPerSample at 16 and Channels at 1; the other constructor lets
        /// the caller set all four.
        /// </summary>
        public ImaAdpcmCodec( int sampleRate = 8000, GBitOrder bitOrder = default( GBitOrder ) )
        {
            SampleRate = sampleRate;
            BitsPerSample = 16;
            Channels = 1;
            BitOrder = bitOrder;
        }

        public ImaAdpcmCodec( int sampleRate, GBitOrder bitOrder, int bitsPerSample, int channels )
        {
            SampleRate = sampleRate;
            BitsPerSample = bitsPerSample;
            Channels = channels;
            BitOrder = bitOrder;
        }

        public new static string Name
        {
            get
            {
                return "IMA";
            }
        }
    }

    public class MpegAudioCodec : AudioCodecSettings
    {
        public new static string Name
        {
            get
            {
                return "MPEG Audio";
            }
        }

        public MpegAudioCodec()
        {
        }
    }

    public class MsAdpcmCodec : AudioCodecSettings
    {
        public MsAdpcmCodec()
        {
        }
    }

    public class PcmCodec : AudioCodecSettings
    {
        public int SampleRate;
        public int Channels;
        public int BitsPerSample;
        /// <summary>
        /// Block size handed to BlockSplitter; 0, which the first constructor leaves in place,
        /// makes DecodeSegment emit each payload as one PCM frame without splitting.
        /// </summary>
        public int Granularity;
        public readonly GBitOrder BitOrder;

        public PcmCodec( int sampleRate, int channels, int bitsPerSample, GBitOrder bitOrder = default( GBitOrder ) )
        {
            SampleRate = sampleRate;
            Channels = channels;
            BitsPerSample = bitsPerSample;
            BitOrder = bitOrder;
        }

        /// <summary>
        /// Chains to the other constructor with the default bit order and then sets BitOrder
        /// itself, which a readonly field allows inside a constructor.
        /// </summary>
        public PcmCodec( int sampleRate, int channels, int bitsPerSample, int granularity, GBitOrder bitOrder = default( GBitOrder ) )
            : this( sampleRate, channels, bitsPerSample, default( GBitOrder ) )
        {
            Granularity = granularity;
            BitOrder = bitOrder;
        }

        public new static string Name
        {
            get
            {
                return "PCM";
            }
        }
    }

    public class AudioDecoder
    {
        /// <summary>
        /// Pool that supplies the buffer each emitted frame wraps; set once by the constructor.
        /// </summary>
        protected ArchiveReadContext.BufferPool FrameFactory;
        
        /// <summary>
        /// Each splitter is created on first use and reused afterward, so its block size persists
        /// across calls; g711Splitter is shared by the u-law and A-law branches.
        /// </summary>
        private BlockSplitter g711Splitter;
        private BlockSplitter g726Splitter;
        private BlockSplitter pcmSplitter;
        private AacFrameReader aacReader;

        /// <summary>
        /// Public delegate field, not an event, so any caller may replace or clear it; while it is
        /// null, frames are still built and timestamped but go nowhere.
        /// </summary>
        public Action<RawSoundFrame> FrameReceived;

        public AudioDecoder( ArchiveReadContext.BufferPool frameFactory )
        {
            FrameFactory = frameFactory;
        }

        public void Decode( byte[] payload, AudioCodecSettings codec )
        {
            DecodeSegment( payload, 0, (payload)
                .Length, codec );
        }

        /// <summary>
        /// Override to supply a different AAC reader; it is called once, on the first
        /// AacAudioConfig payload.
        /// </summary>
        protected virtual AacFrameReader CreateAacDecoder()
        {
            return new AacFrameReader( FrameFactory );
        }

        /// <summary>
        /// Type tests run in a fixed order and the first match wins. G711uCodec must be tested
        /// before G711CodecBase because it derives from it; reversed, u-law data would be emitted
        /// as A-law frames. An unknown settings type throws UnsupportedException and nothing is
        /// emitted.
        /// </summary>
        public void DecodeSegment( byte[] payload, int offset, int count, AudioCodecSettings codec )
        {
            if ( payload == null )
            {
                throw new ArgumentNullException( "payload" );
            }

            if ( codec == null )
            {
                throw new ArgumentNullException( "codec" );
            }

            G711uCodec g711u = codec as G711uCodec;
            if ( g711u != null )
            {
                if ( g711Splitter == null )
                {
                    g711Splitter = new BlockSplitter( RawG711UFrame.Granularity() );
                }

                // FeedRange returns null when no chunk is ready, and then this call emits nothing.
                ByteBuffer chunk = g711Splitter.FeedRange( payload, offset, count );
                if ( chunk == null )
                {
                    return;
                }

                EmitFrame( new RawG711UFrameEx( FrameFactory.Allocate( chunk.GetArray(), chunk.GetOffset(), chunk.GetCount() ), 
                    g711u.SampleRate, g711u.Channels ) );
                return;
            }

            G711CodecBase g711 = codec as G711CodecBase;
            if ( g711 != null )
            {
                if ( g711Splitter == null )
                {
                    g711Splitter = new BlockSplitter( RawG711UFrame.Granularity() );
                }

                ByteBuffer chunk = g711Splitter.FeedRange( payload, offset, count );
                if ( chunk == null )
                {
                    return;
                }

                EmitFrame( new RawG711AFrameEx( FrameFactory.Allocate( chunk.GetArray(), chunk.GetOffset(), chunk.GetCount() ), 
                    g711.SampleRate, g711.Channels ) );
                return;
            }

            AacAudioConfig aacConfig = codec as AacAudioConfig;
            if ( aacConfig != null )
            {
                // The reader is configured only from the first AacAudioConfig seen; a later config
                // with other values does not reach this instance's reader.
                if ( aacReader == null )
                {
                    aacReader = CreateAacDecoder();
                    aacReader.ApplyConfiguration( aacConfig );
                }

                // One payload may yield zero, one or several AAC frames, each emitted in order.
                foreach ( RawAACFrame current in aacReader.ParseFrames( payload, offset, count ) )
                {
                    EmitFrame( current );
                }

                return;
            }

            AacAudioFormat aacFormat = codec as AacAudioFormat;
            // With AacAudioFormat the payload is taken as exactly one frame, described by the
            // format's fields and not parsed.
            if ( aacFormat != null )
            {
                EmitFrame( new RawAACFrame( FrameFactory.Allocate( payload, offset, count ), aacFormat.Profile, aacFormat.SampleRate, aacFormat.Channels, aacFormat.Bitrate, aacFormat.FrameLength ) );
                return;
            }

            G726Codec g726 = codec as G726Codec;
            if ( g726 != null )
            {
                if ( g726Splitter == null )
                {
                    g726Splitter = new BlockSplitter( RawG726Frame.Granularity() );
                }

                ByteBuffer chunk = g726Splitter.FeedRange( payload, offset, count );
                if ( chunk == null )
                {
                    return;
                }

                EmitFrame( new RawG726Frame( FrameFactory.Allocate( chunk.GetArray(), chunk.GetOffset(), chunk.GetCount() ), g726.Bitrate, g726.BitOrder, g726.SampleRate ) );
                return;
            }

            G7221Codec g7221 = codec as G7221Codec;
            if ( g7221 != null )
            {
                EmitFrame( new RawG7221Frame( FrameFactory.Allocate( payload, offset, count ), 
                    g7221.SampleRate, g7221.Bitrate ) );
                return;
            }

            if ( codec is GsmAmrCodec )
            {
                EmitFrame( new RawGSMAMRFrame( FrameFactory.Allocate( payload, offset, count ) ) );
                return;
            }

            ImaAdpcmCodec ima = codec as ImaAdpcmCodec;
            if ( ima != null )
            {
                EmitFrame( new RawIMAFrame( FrameFactory.Allocate( payload, offset, count ), ima.SampleRate, ima.BitsPerSample, 
                    ima.Channels, ima.BitOrder ) );
                return;
            }

            if ( codec is MpegAudioCodec )
            {
                EmitFrame( new RawMPEGAudioFrame( FrameFactory.Allocate( payload, 
                offset, count ) ) );
                return;
            }

            PcmCodec pcm = codec as PcmCodec;
            if ( pcm != null )
            {
                // Granularity 0 skips the splitter so each payload becomes one frame as it is.
                // Otherwise the splitter's block size is fixed from the first PcmCodec seen, and a
                // later codec with another Granularity still uses that first size.
                if ( pcm.Granularity == 0 )
                {
                    EmitFrame( new RawPCMFrame( FrameFactory.Allocate( payload, offset, count ), 
                    pcm.SampleRate, pcm.Channels, pcm.BitsPerSample, pcm.BitOrder ) );
                    return;
                }

                if ( pcmSplitter == null )
                {
                    pcmSplitter = new BlockSplitter( pcm.Granularity );
                }

                ByteBuffer chunk = pcmSplitter.FeedRange( payload, offset, count );
                if ( chunk != null )
                {
                    EmitFrame( new RawPCMFrame( FrameFactory.Allocate( 
                    chunk.GetArray(), chunk.GetOffset(), chunk.GetCount() ), pcm.SampleRate, pcm.Channels, 
                    pcm.BitsPerSample, pcm.BitOrder ) );
                }

                return;
            }

            if ( codec is G729ACodec )
            {
                EmitFrame( new RawG729AFrame( FrameFactory.Allocate( payload, offset, count ) ) );
                return;
            }

            if ( codec is MsAdpcmCodec )
            {
                EmitFrame( new RawMSADPCMFrame( FrameFactory.Allocate( payload, offset, count ) ) );
                return;
            }

            throw new Basic.Exceptions.UnsupportedException( "Unsupported audio codec" );
        }

        /// <summary>
        /// Same as DecodeSegment over the buffer's array, offset and count; a null chunk throws
        /// NullReferenceException here, before DecodeSegment's checks.
        /// </summary>
        public void DecodeChunk( ByteBuffer chunk, AudioCodecSettings codec )
        {
            DecodeSegment( chunk.GetArray(), chunk.GetOffset(), chunk.GetCount(), codec );
        }

        /// <summary>
        /// The timestamp is the time of emission, not of capture, and is set even when no handler
        /// is attached. Copying the delegate to a local means a handler cleared by another thread
        /// between the null check and the call cannot cause a NullReferenceException.
        /// </summary>
        protected void EmitFrame( RawSoundFrame frame )
        {
            ((RawFrame)( frame )).TimeStamp = DateTime.UtcNow;
            Action<RawSoundFrame> handler = FrameReceived;
            if ( handler == null )
            {
                return;
            }

            handler(frame);
        }
    }
}
