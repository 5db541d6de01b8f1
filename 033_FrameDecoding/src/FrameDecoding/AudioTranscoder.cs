/*
 * Decodes incoming sound frames and re-encodes them as 8 kHz, 16-bit mono audio, either in G.711
 * µ-law or in a format the caller picks, and also builds silent frames that match a decoded
 * frame's layout. Both read methods push the frame through one shared decoding cluster, and a null
 * result from that cluster becomes a null return. Before encoding, decoded PCM is converted to
 * 8000/16/1 unless it is already in that layout, and each path uses its own resampler object.
 * Silence frames go through a second cluster and are stamped with this instance's sequence Guid
 * and a rising number. Dispose releases both clusters.
 */
using System;

using Gardalor;
using Gardalor.Config;
using Gardalor.Frames.Sound;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Sound;
using Gardalor.Util;
using Contracts;
using ImageMath;

namespace FrameDecoding
{
    public class AudioTranscoder : TranscoderBase, IDisposable
    {
        /// <summary>
        /// Decodes the real frames given to ReadG711Frame and ReadEncodedFrame, so both methods
        /// share its state.
        /// </summary>
        private readonly SyncDecodingCluster decodingCluster;
        /// <summary>
        /// A separate cluster for the synthetic frames from CreateSilenceFrame, which keeps them
        /// out of the cluster that holds real frames.
        /// </summary>
        private readonly SyncDecodingCluster silenceDecodingCluster;
        /// <summary>
        /// Used only by EncodeToG711U; SetConversion is called again before each conversion.
        /// </summary>
        private readonly SoundResampler g711Resampler;
        private readonly SoundResampler encodingResampler;
        private readonly BlocksReader blocksReader;
        /// <summary>
        /// Created on the first G.711 µ-law encode and reused after that, unlike EncodeToFormat,
        /// which builds a new encoder on every call.
        /// </summary>
        private SoundEncoder g711Encoder;
        /// <summary>
        /// One id for this transcoder; every silence frame it builds carries it as FrameId.SeqId.
        /// </summary>
        private readonly Guid sequenceId;
        /// <summary>
        /// Post-incremented for each silence frame, so the first one gets 0, the next 1, and so on.
        /// </summary>
        private long sequenceNumber;

        public AudioTranscoder (IDecoderFactory decodersFactory,
                                IChannelsConfigReader channelsConfigReader)
        {
            if (decodersFactory == null)
                throw new ArgumentNullException ("decodersFactory");
            if (channelsConfigReader == null)
                throw new ArgumentNullException ("channelsConfigReader");

            decodingCluster = new SyncDecodingCluster (decodersFactory, channelsConfigReader, false);
            silenceDecodingCluster = new SyncDecodingCluster (decodersFactory, channelsConfigReader, false);

            g711Resampler = new SoundResampler ();
            encodingResampler = new SoundResampler ();
            // Regroups the G.711 µ-law output using the granularity reported by RawG711UFrame.
            blocksReader = new BlocksReader (RawG711UFrame.Granularity ());
            sequenceId = Guid.NewGuid ();
        }

        public BufferContracts.UndecodedData ReadG711Frame (Gardalor.RealTimeFrameProviding.FrameRef soundFrameRef)
        {
            // Any non-sound frame is rejected before it reaches the decoding cluster.
            if (!soundFrameRef.FrameWrapper.IsSoundFrame ())
                throw new ArgumentException ("soundFrameRef");

            // A null result from the cluster is passed straight back as null and nothing is
            // encoded.
            FrameResult decoded = decodingCluster.SubmitFrame (soundFrameRef);
            if (decoded == null)
                return null;

            // Return: RefData of RawMedia 8kHz/16bit/1channel encoded by G.711u
            return EncodeToG711U (decoded);
        }

        public BufferContracts.UndecodedData ReadEncodedFrame (Gardalor.RealTimeFrameProviding.FrameRef soundFrameRef,
                                                               Gardalor.FrameEncodingFormats format)
        {
            if (!soundFrameRef.FrameWrapper.IsSoundFrame ())
                throw new ArgumentException ("soundFrameRef");

            FrameResult decoded = decodingCluster.SubmitFrame (soundFrameRef);
            if (decoded == null)
                return null;

            return EncodeToFormat (decoded, format);
        }

        public FrameResult CreateSilenceFrame (FrameResult source,
                                               double durationMs)
        {
            // The math runs in double because durationMs is a double, and the cast truncates.
            // Example: 20 ms at 8000 Hz, 1 channel, 16 bits gives 20*8000*1*16/8/1000 = 320 bytes.
            int portionLength = (int) (durationMs * source.SamplesPerSecond () * source.Channels () *
                                       source.BitsPerSample () / 8 / 1000);

            PinnedBuffer<byte> buffer;
            // Only 8- and 16-bit sources are handled; any other bit depth returns null and no
            // frame is submitted.
            switch (source.BitsPerSample ()) {
                case 8: {
                    buffer = new PinnedBuffer<byte> (new byte [portionLength]);
                    for (int i = 0, count = buffer.GetLength (); i < count; i++) {
                        buffer.SetItem (i, (byte) 0x7F);
                    }
                    break;
                }

                case 16: {
                    // Rounds the length down to a whole number of 2-byte samples, so 321 becomes
                    // 320.
                    buffer = new PinnedBuffer<byte> (new byte [portionLength / 2 * 2]);
                    for (int i = 0, count = buffer.GetLength (); i < count; i++) {
                        buffer.SetItem (i, (byte) 0xFF);
                    }
                    break;
                }
                default:
                    return null;
            }

            Gardalor.Frames.RawFrame silenceFrame = new RawPCMFrame (
                new ByteArrayData (buffer), source.SamplesPerSecond (),
                source.BitsPerSample (), source.Channels (),
                GBitOrder.BigEndian);

            // Each silence frame gets a fresh Guid for its reference, while its FrameId ties it to
            // this transcoder's sequence.
            Gardalor.RealTimeFrameProviding.FrameRef frameRef = new Gardalor.RealTimeFrameProviding.FrameRef (
                Gardalor.RealTimeFrameProviding.RawFrameWrapper.CreateFromRawFrame (silenceFrame),
                Guid.NewGuid ()
            );
            frameRef.FrameWrapper.Id = new Gardalor.RealTimeFrameProviding.FrameId
            {
                SeqId = sequenceId,
                NumInSeq = sequenceNumber++
            };

            return silenceDecodingCluster.SubmitFrame (frameRef);
        }

        /// <summary>
        /// Feeds PCM that is already 8000/16/1 in unchanged; anything else is resampled first. The
        /// encoder's first output frame is then passed through blocksReader.
        /// </summary>
        private BufferContracts.UndecodedData EncodeToG711U (FrameResult decoded)
        {
            byte [] samples;
            if (decoded.SamplesPerSecond () == 8000 &&
                decoded.BitsPerSample () == 16 &&
                decoded.Channels () == 1) {
                samples = decoded.Data ();
            } else {
                g711Resampler.SetConversion (decoded.SamplesPerSecond (),
                                             decoded.BitsPerSample (),
                                             decoded.Channels (),
                                             8000, 16, 1);
                g711Resampler.Convert (decoded.Data (), out samples);
            }

            if (g711Encoder == null)
                g711Encoder = new G711UEncoder (8000, 0);

            BufferContracts.UndecodedData encoded = g711Encoder.Encode (
                new RawPCMFrame (
                    ArrayConverter.FromByteArray (samples),
                    8000, 16, 1, GBitOrder.BigEndian)) [0].UndecodedRefData.ToUndecodedData ();

            return ArrayConverter.FromByteArray (blocksReader.ProcessData (encoded.GetBuffer (), encoded.GetOffset (), encoded.GetLength ()));
        }

        /// <summary>
        /// Follows the same layout check as EncodeToG711U but builds a new encoder for each call;
        /// returns null when the encoder gives no frames.
        /// </summary>
        private BufferContracts.UndecodedData EncodeToFormat (FrameResult decoded, 
            Gardalor.FrameEncodingFormats format)
        {
            byte [] samples;
            if (decoded.SamplesPerSecond () != 8000 ||
                decoded.BitsPerSample () != 16 ||
                decoded.Channels () != 1) {
                encodingResampler.SetConversion (decoded.SamplesPerSecond (),
                                                 decoded.BitsPerSample (),
                                                 decoded.Channels (),
                                                 8000, 16, 1);
                encodingResampler.Convert (decoded.Data (), out samples);
            } else {
                samples = decoded.Data ();
            }

            SoundEncoder encoder;
            switch (format) {
                case Gardalor.FrameEncodingFormats.G711A:
                    encoder = new G711AEncoder (8000, 0);
                    break;
                case Gardalor.FrameEncodingFormats.PCM:
                    encoder = new PCMEncoder (8000, 16, 1, 0);
                    break;
                case Gardalor.FrameEncodingFormats.IMA:
                    encoder = new IMAEncoder (GBitOrder.BigEndian, 0);
                    break;
                // Any format value not listed above, including G711U, falls through to µ-law.
                default: //Gardalor.FrameEncodingFormats.G711U
                    encoder = new G711UEncoder (8000, 0);
                    break;
            }
            RawSoundFrame [] encodedFrames = encoder.Encode (
                new RawPCMFrame (
                    ArrayConverter.FromByteArray (samples),
                    8000, 16, 1, GBitOrder.BigEndian));

            if (encodedFrames == null)
                return null;
            // Only the first encoded frame is returned.
            return encodedFrames [0].UndecodedRefData.ToUndecodedData ();
        }

        /// <summary>
        /// Disposes both clusters; the resamplers, encoders and blocksReader are not touched here.
        /// </summary>
        public void Dispose ()
        {
            decodingCluster.Dispose ();
            silenceDecodingCluster.Dispose ();
        }
    }
}
