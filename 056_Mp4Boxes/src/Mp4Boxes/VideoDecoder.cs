/*
 * Turns video payloads into RawVideoFrame objects for H.264, HEVC, MPEG-4, JPEG, MJPEG and MxPEG.
 * DecodeSegment dispatches on the runtime type of the CodecSettings. Each codec's assembler is
 * created on its first payload, primed with any parameter sets or extra data from those settings,
 * and then reused, so bytes from earlier calls carry into later ones. Callers mark frame
 * boundaries with endOfFrame, which is when H.264, HEVC and MPEG-4 output is pulled; MJPEG and
 * MxPEG emit on every call, and JPEG emits whenever its assembler raises FrameReady. Every frame
 * leaves through EmitFrame, which timestamps it and invokes FrameReceived.
 */
using System;
using Gardalor.Frames;
using Gardalor.Frames.Video;

namespace Mp4Boxes
{
    public class VideoDecoder
    {
        /// <summary>
        /// These stay null until their codec is first seen; Flush and DrainH264 test them for null
        /// to decide which codec is active.
        /// </summary>
        private HevcDepacketizer hevcDepacketizer;
        private H264FrameAssembler h264Assembler;
        private CommandCodes jpegAssembler;
        private MxPegFrameFactory mxPegFactory;
        private Mpeg4StartCodeScanner mpeg4Scanner;
        private Mpeg4FrameParser mpeg4Parser;
        private ChunkedBuffer mpeg4Buffer;

        private bool isFlushed;
        private readonly DeviceDumper dumper;
        
        /// <summary>
        /// Pool passed to every assembler and used directly for single-payload frames.
        /// </summary>
        protected ArchiveReadContext.BufferPool Pool;

        public Action<RawVideoFrame> FrameReceived;

        public VideoDecoder( ArchiveReadContext.BufferPool pool )
        {
            Pool = pool;
        }

        /// <summary>
        /// Read only when an H.264 assembler is created, so it must be set before the first H.264
        /// payload; changing it later does not affect an existing assembler.
        /// </summary>
        public bool UseSoftResetWhenSkipFrames
        {
            get
            {
                return useSoftResetWhenSkipFrames;
            }
            set
            {
                useSoftResetWhenSkipFrames = value;
            }
        }
        private bool useSoftResetWhenSkipFrames;

        /// <summary>
        /// Decodes the whole array; endOfFrame says this payload completes a frame.
        /// </summary>
        public void Decode( byte[] payload, bool endOfFrame, CodecSettings codec )
        {
            if ( payload == null )
            {
                throw new ArgumentNullException( "payload" );
            }

            DecodeSegment( payload, 0, payload.Length, endOfFrame, codec );
        }

        public void DecodeChunk( ByteBuffer byteDataChunk, bool endOfFrame, CodecSettings codec )
        {
            if ( byteDataChunk == null )
            {
                throw new ArgumentNullException( "byteDataChunk" );
            }

            DecodeSegment( byteDataChunk.GetArray(), byteDataChunk.GetOffset(), byteDataChunk.GetCount(), endOfFrame, codec );
        }

        public void DecodeReferencedBytes( ArchiveReadContext.ByteBuffer referencedBytes, bool endOfFrame, CodecSettings codec )
        {
            // Casting to object makes this a reference comparison, bypassing any == operator that
            // ArchiveReadContext.ByteBuffer may define.
            if ( (object)referencedBytes == null )
            {
                throw new ArgumentNullException( "referencedBytes" );
            }

            DecodeSegment( 
                referencedBytes.GetArray(), referencedBytes.GetOffset(), referencedBytes.GetCount(), endOfFrame, codec );
        }

        /// <summary>
        /// Resets at most one codec: the first non-null of HEVC, H.264, JPEG and MPEG-4, in that
        /// order; for MPEG-4 both the pending bytes and the parser are cleared. The assemblers are
        /// kept rather than recreated, so the parameter sets from settings are not fed again
        /// afterward.
        /// </summary>
        public void Flush()
        {
            if ( hevcDepacketizer != null )
            {
                hevcDepacketizer.Reset();
            }
            else if ( h264Assembler != null )
            {
                h264Assembler.Reset();
            }
            else if ( jpegAssembler != null )
            {
                jpegAssembler.Reset();
            }
            else if ( mpeg4Parser != null )
            {
                mpeg4Buffer.Reset();
                mpeg4Parser.Reset();
            }
        }

        private HevcDepacketizer CreateHevcDepacketizer()
        {
            return new HevcDepacketizer( Pool );
        }

        protected virtual H264FrameAssembler CreateH264Decoder( bool isAnnexB )
        {
            // Annex B streams get H264ParameterSetHandler and others the plain H264FrameAssembler;
            // IsEnabled is set to the inverse of UseSoftResetWhenSkipFrames.
            H264FrameAssembler assembler = isAnnexB ? new H264ParameterSetHandler( Pool ) : new H264FrameAssembler(
                Pool );

            assembler.IsEnabled = UseSoftResetWhenSkipFrames == false;
            return assembler;
        }

        protected virtual CommandCodes CreateMpeg2Decoder()
        {
            return new CommandCodes( Pool );
        }

        protected virtual Mpeg4FrameParser CreateMpeg4Decoder()
        {
            return new Mpeg4FrameParser( Pool );
        }

        /// <summary>
        /// Callback for Mpeg4StartCodeScanner.Split: each unit goes to the parser, which returns a
        /// frame only when one is complete.
        /// </summary>
        private void OnMpeg4Unit( byte[] data, int offset, int count )
        {
            RawMPEG4Frame frame = mpeg4Parser.PushData( data, offset, count );
            if ( (object)frame != null )
            {
                EmitFrame( frame );
            }
        }

        /// <summary>
        /// The first matching settings type wins, and an unmatched type throws
        /// UnsupportedException. There is one FrameReceived field, so an instance fed two codecs
        /// sends both codecs' frames to the same handler.
        /// </summary>
        public void DecodeSegment( byte[] payload, int offset, int count, bool endOfFrame, CodecSettings codec )
        {
            if ( payload == null )
            {
                throw new ArgumentNullException( "payload" );
            }

            if ( codec == null )
            {
                throw new ArgumentNullException( "codec" );
            }

            H264Settings h264Settings = codec as H264Settings;
            if ( h264Settings != null )
            {
                DecodeH264( payload, offset, count, endOfFrame, h264Settings );
                return;
            }

            JpegSettings jpegSettings = codec as JpegSettings;
            if ( jpegSettings != null )
            {
                DecodeJpeg( payload, offset, count, jpegSettings );
                return;
            }

            Mpeg4Settings mpeg4Settings = codec as Mpeg4Settings;
            if ( mpeg4Settings != null )
            {
                DecodeMpeg4( payload, offset, count, endOfFrame, mpeg4Settings );
                return;
            }

            if ( codec is MjpegSettings )
            {
                DecodeMjpeg( payload, offset, count );
                return;
            }

            HevcSettings hevcSettings = codec as
                HevcSettings;
            if ( hevcSettings != null )
            {
                DecodeHevc( payload, offset, count, endOfFrame, hevcSettings );
                return;
            }

            if ( codec is MxpegSettings )
            {
                DecodeMxPeg( payload, offset, count );
                return;
            }

            throw new Basic.Exceptions.UnsupportedException( "Unsupported video codec" );
        }

        private void DecodeMjpeg( byte[] payload, int offset, int count )
        {
            RawMJPEGFrame frame = new RawMJPEGFrame( Pool.Allocate( payload, 
                offset, count ) );
            EmitFrame( frame );
        }

        private void DecodeMpeg4( byte[] payload, int offset, int count, bool endOfFrame, Mpeg4Settings settings )
        {
            // On first use the scanner, parser and buffer are created together, and the settings'
            // ExtraData, if present, is split and pushed before any payload so the parser sees it
            // first; any frame it yields is emitted at once.
            if ( mpeg4Parser == null )
            {
                mpeg4Scanner = new Mpeg4StartCodeScanner();
                mpeg4Parser = CreateMpeg4Decoder();
                mpeg4Buffer = new ChunkedBuffer( 10 );
                if ( settings.ExtraData != null )
                {
                    mpeg4Scanner.Split( OnMpeg4Unit, settings.ExtraData, 0, (settings.ExtraData)
                        .Length );
                }
            }

            // Payloads are appended to mpeg4Buffer, and only on endOfFrame is the accumulated data
            // split into units and parsed.
            mpeg4Buffer.AppendRange( payload, offset, count );
            if ( endOfFrame )
            {
                ByteBuffer segment = mpeg4Buffer.ToSegment();
                mpeg4Scanner.Split( OnMpeg4Unit, segment.GetArray(), segment.GetOffset(), segment.GetCount() );
            }
        }

        private void DecodeJpeg( byte[] payload, int offset, int count, JpegSettings settings )
        {
            // Width and height come from the first JpegSettings only, and EmitFrame is subscribed
            // once; frames arrive through FrameReady, so this method never emits directly.
            if ( jpegAssembler == null )
            {
                jpegAssembler = CreateMpeg2Decoder();
                jpegAssembler.SetWidth( settings.Width );
                jpegAssembler.SetHeight( settings.Height );
                jpegAssembler.FrameReady += EmitFrame;
            }

            jpegAssembler.Push( payload, offset, count );
        }

        private void DecodeH264( byte[] payload, int offset, int count, bool endOfFrame, H264Settings settings )
        {
            // Parameter sets are fed once, SPS then PPS, when the assembler is created. A set that
            // starts with StartCode is passed without it: with a start code of length L and a
            // 24-byte SPS, ProcessNalUnit gets offset L and count 24 − L. A set without the prefix
            // is passed whole, and an empty one that does not match is skipped.
            if ( h264Assembler == null )
            {
                h264Assembler = CreateH264Decoder( settings.GetIsAnnexB() );
                bool flag = settings.ParameterSets != null;
                if ( flag )
                {
                    bool flag2 = ByteSearch.MatchesAt( settings.ParameterSets.Sps, 0, (settings.ParameterSets.Sps)
                        .Length, H264FrameAssembler.StartCode );
                    if ( flag2 )
                    {
                        h264Assembler.ProcessNalUnit( settings.ParameterSets.Sps, (H264FrameAssembler.StartCode)
                            .Length, (settings.ParameterSets.Sps)
                            .Length - (H264FrameAssembler.StartCode)
                            .Length );
                    }
                    else if ( (settings.ParameterSets.Sps)
                        .Length != 0 )
                    {
                        h264Assembler.ProcessNalUnit( settings.ParameterSets.Sps, 0, (settings.ParameterSets.Sps)
                            .Length );
                    }

                    bool flag3 = ByteSearch.MatchesAt( settings.ParameterSets.Pps, 0, settings
                        .ParameterSets.Pps.Length, H264FrameAssembler.StartCode );
                    if ( flag3 )
                    {
                        h264Assembler.ProcessNalUnit( settings.ParameterSets.Pps, H264FrameAssembler.StartCode
                            .Length, settings.ParameterSets.Pps.Length - H264FrameAssembler.StartCode
                            .Length );
                    }
                    else if ( (settings.ParameterSets.Pps)
                        .Length != 0 )
                    {
                        h264Assembler.ProcessNalUnit( settings.ParameterSets.Pps, 0, (settings.ParameterSets.Pps)
                            .Length );
                    }
                }
            }

            // The payload is always fed, but a frame is requested only at endOfFrame, and this
            // path emits at most one frame per call.
            h264Assembler.Feed( payload, offset, count );
            if ( endOfFrame )
            {
                RawH264Frame rawH264Frame = h264Assembler.GetNextFrame();
                if ( rawH264Frame != null )
                {
                    EmitFrame( rawH264Frame );
                }
            }
        }

        private void DecodeHevc( byte[] payload, int offset, int count, bool endOfFrame, HevcSettings settings )
        {
            // HEVC parameter sets are fed in PPS, VPS, SPS order with the same rule as for H.264:
            // a leading StartCodeLong is stripped, and other non-empty sets go in whole.
            if ( hevcDepacketizer == null )
            {
                hevcDepacketizer = CreateHevcDepacketizer();
                HevcParameterSets parameterSets = settings.ParameterSets;
                if ( parameterSets != null )
                {
                    bool flag = ByteSearch.MatchesAt( parameterSets.Pps, 0, (parameterSets.Pps)
                        .Length, HevcDepacketizer.StartCodeLong );
                    if ( flag )
                    {
                        hevcDepacketizer.ProcessNalUnit( parameterSets.Pps, HevcDepacketizer.StartCodeLong
                            .Length, (parameterSets.Pps)
                            .Length - HevcDepacketizer.StartCodeLong.Length );
                    }
                    else if ( (parameterSets.Pps)
                        .Length != 0 )
                    {
                        hevcDepacketizer.ProcessNalUnit( parameterSets.Pps, 0, (parameterSets.Pps)
                            .Length );
                    }

                    bool flag2 = ByteSearch.MatchesAt( parameterSets.Vps, 0, (parameterSets.Vps)
                        .Length, HevcDepacketizer.StartCodeLong );
                    if ( flag2 )
                    {
                        hevcDepacketizer.ProcessNalUnit( parameterSets.Vps, HevcDepacketizer.StartCodeLong.Length, parameterSets.Vps.Length - 
                            HevcDepacketizer.StartCodeLong.Length );
                    }
                    else if ( (parameterSets.Vps)
                        .Length != 0 )
                    {
                        hevcDepacketizer.ProcessNalUnit( parameterSets.Vps, 0, (parameterSets.Vps)
                            .Length );
                    }

                    bool flag3 = ByteSearch.MatchesAt( parameterSets.Sps, 0, parameterSets.Sps.Length, 
                        HevcDepacketizer.StartCodeLong );
                    if ( flag3 )
                    {
                        hevcDepacketizer.ProcessNalUnit( parameterSets.Sps, HevcDepacketizer.StartCodeLong.Length, parameterSets.Sps.Length - 
                            HevcDepacketizer.StartCodeLong.Length );
                    }
                    else if ( (parameterSets.Sps)
                        .Length != 0 )
                    {
                        hevcDepacketizer.ProcessNalUnit( parameterSets.Sps, 0, (parameterSets.Sps)
                            .Length );
                    }
                }
            }

            hevcDepacketizer.PushPacket( payload, offset, count );
            bool flag4 = !endOfFrame;
            // At end of frame up to two frames may be emitted: CurrentFrame, if the depacketizer
            // holds one, then whatever GetNextFrame returns.
            if ( !flag4 )
            {
                bool flag5 = hevcDepacketizer.CurrentFrame != null;
                if ( flag5 )
                {
                    EmitFrame( hevcDepacketizer.CurrentFrame );
                }

                RawHevcFrame rawHevcFrame = hevcDepacketizer.GetNextFrame();
                if ( rawHevcFrame != null )
                {
                    EmitFrame(rawHevcFrame);
                }
            }
        }

        private void DecodeMxPeg( byte[] payload, int offset, int count )
        {
            if ( mxPegFactory == null )
            {
                mxPegFactory = new MxPegFrameFactory( Pool );
            }

            // Each payload becomes one frame; the factory is the only state kept between calls.
            RawMxPegFrame rawMxPegFrame = mxPegFactory.CreateFrame( payload, offset, count );
            EmitFrame( rawMxPegFrame );
        }

        /// <summary>
        /// Pulls one pending H.264 frame without new input; does nothing if no H.264 payload has
        /// been decoded.
        /// </summary>
        public void DrainH264()
        {
            if ( h264Assembler != null )
            {
                RawH264Frame rawH264Frame = h264Assembler.GetNextFrame();
                if ( rawH264Frame != null )
                {
                    EmitFrame( rawH264Frame );
                }
            }
        }

        /// <summary>
        /// The timestamp is the emission time and is set before the handler check; the delegate is
        /// copied to a local so a handler cleared concurrently cannot turn null between the check
        /// and the call.
        /// </summary>
        protected void EmitFrame( RawVideoFrame frame )
        {
            ((RawFrame)( frame )).TimeStamp = DateTime.UtcNow;
            Action<RawVideoFrame> action = FrameReceived;
            if ( action == null )
            {
                return;
            }

            action( frame );
        }
    }
}
