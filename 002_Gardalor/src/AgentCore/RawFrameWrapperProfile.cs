/*
 * Converts archive frames to and from their MessagePack DTO, with both directions going through
 * one converter. Outgoing, an end-of-archive sentinel frame becomes a DTO with only the flag set,
 * and any other frame is flattened into its buffer, offset, length, IDs, codec and extra data.
 * Incoming, the flag recreates the sentinel. Otherwise the codec picks the concrete frame class,
 * the byte segment is rebuilt from buffer, offset and length, and the result is wrapped with its
 * IDs, dependency count and additional data.
 */
using System;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.Frames;
using Gardalor.Frames.Sound;
using Gardalor.Frames.Video;
using Gardalor.RealTimeFrameProviding;
using Gardalor.ReusableStorages;
using AutoMapper;
using ArchiveEpisodesAgent.Dtos;

namespace AgentCore
{
    public class RawFrameWrapperProfile : Profile
    {
        public RawFrameWrapperProfile()
        {
            CreateMap<RawFrameWrapper, RawFrameWrapperDto>()
                .ConvertUsing(new RawFrameWrapperConverter());
            CreateMap<RawFrameWrapperDto, RawFrameWrapper>()
                .ConvertUsing(new RawFrameWrapperConverter());
        }
    }

    /// <summary>
    /// Implements both ITypeConverter directions so AutoMapper picks the overload by source and
    /// destination types.
    /// </summary>
    class RawFrameWrapperConverter : ITypeConverter<RawFrameWrapper, RawFrameWrapperDto>, ITypeConverter<RawFrameWrapperDto, RawFrameWrapper>
    {
        public RawFrameWrapperDto Convert(RawFrameWrapper source, RawFrameWrapperDto destination, ResolutionContext context)
        {
            // A StandardRawFrame is the end-of-archive marker: none of its data is read, and every
            // other DTO member stays at its default.
            if (source is StandardRawFrame)
            {
                return new RawFrameWrapperDto
                {
                    IsEndOfArchive = true
                };
            }
            
            var destinationDto = new RawFrameWrapperDto
            {
                UndecodedRefDataLength = source.UndecodedRefData.Length,
                UndecodedRefDataOffset = source.UndecodedRefData.Offset,
                UndecodedRefDataBytes = source.UndecodedRefData.Buffer,
                AdditionalData = source.GetAdditionalData(),
                DependenciesCount = source.DependenciesCount,
                EncodingFormat = source.EncodingFormat,
                FrameIdBytes = source.Id.ToByteArray(),
                PrevFrameIdBytes = source.PrevFrameId?.ToByteArray(),
                FrameType = source.FrameType,
                Timestamp = source.TimeStamp,
                IsEndOfArchive = false
            };

            return destinationDto;
        }

        /// <summary>
        /// Rebuilds a frame wrapper from the DTO; an EncodingFormat missing from
        /// CreateFrameFromFormat throws ArgumentOutOfRangeException and fails the whole conversion.
        /// </summary>
        public RawFrameWrapper Convert(RawFrameWrapperDto source, RawFrameWrapper destination, ResolutionContext context)
        {
            // Only the flag is sent for the end of the archive, so it maps back to StandardRawFrame.
            if (source.IsEndOfArchive)
            {
                return new StandardRawFrame();
            }

            var dataSegment = new ReusableArraySegment<byte>(source.UndecodedRefDataBytes, source.UndecodedRefDataOffset,
                source.UndecodedRefDataLength);
            var refBytes = new ReferencedBytes(dataSegment);
            // The raw frame receives the byte data and timestamp before it is wrapped; identity
            // and dependency data are set on the wrapper afterwards.
            var frame = CreateFrameFromFormat(source.EncodingFormat);
            frame.UndecodedRefData = refBytes;
            frame.TimeStamp = source.Timestamp;
            
            var frameId = new FrameId();
            // FrameId is read from offset 0 of the byte array, matching ToByteArray on the sending
            // side.
            frameId.FromByteArray(source.FrameIdBytes, 0);

            var frameWrapper = RawFrameWrapper.CreateFromRawFrame(frame);
            frameWrapper.SetAdditionalData(source.AdditionalData);
            frameWrapper.Id = frameId;
            frameWrapper.DependenciesCount = source.DependenciesCount;
            if (source.PrevFrameIdBytes != null)
            {
                var prevFrameId = new FrameId();
                prevFrameId.FromByteArray(source.PrevFrameIdBytes, 0);
                frameWrapper.PrevFrameId = prevFrameId;
            }
            
            return frameWrapper;
        }
        
        /// <summary>
        /// Maps each codec to a new, empty concrete frame of that codec, with separate classes for
        /// I, B and P frames where a codec has them; any format not listed throws.
        /// </summary>
        private static RawFrame CreateFrameFromFormat(FrameEncodingFormats encodingFormat)
        {
            switch (encodingFormat)
            {
                case FrameEncodingFormats.MJPEG:
                    return new RawMJPEGFrame();
                    
                case FrameEncodingFormats.HevcI:
                    return new RawHevcIFrame();
                    
                case FrameEncodingFormats.HevcB:
                    return new RawHevcBFrame();
                    
                case FrameEncodingFormats.HevcP:
                    return new RawHevcPFrame();

                case FrameEncodingFormats.H264_I:
                    return new RawH264IFrame();

                case FrameEncodingFormats.H264_B:
                    return new RawH264BFrame();

                case FrameEncodingFormats.H264_P:
                    return new RawH264PFrame();

                case FrameEncodingFormats.MPEG4_I:
                    return new RawMPEG4IFrame();

                case FrameEncodingFormats.MPEG4_P:
                    return new RawMPEG4PFrame();
                    
                case FrameEncodingFormats.MxPegI:
                    return new RawMxPegIFrame();

                case FrameEncodingFormats.MxPegP:
                    return new RawMxPegPFrame();

                case FrameEncodingFormats.AAC:
                    return new RawAACFrame();

                case FrameEncodingFormats.PCM:
                    return new RawPCMFrame();

                case FrameEncodingFormats.G711A:
                    return new RawG711AFrame();

                case FrameEncodingFormats.G711U:
                    return new RawG711UFrame();

                case FrameEncodingFormats.G7221:
                    return new RawG7221Frame();

                case FrameEncodingFormats.G726:
                    return new RawG726Frame();
                    
                case FrameEncodingFormats.G729A:
                    return new RawG729AFrame();

                case FrameEncodingFormats.GSMAMR:
                    return new RawGSMAMRFrame();

                case FrameEncodingFormats.IMA:
                    return new RawIMAFrame();

                case FrameEncodingFormats.MSADPCM:
                    return new RawMSADPCMFrame();

                case FrameEncodingFormats.RTPAAC:
                    return new RawRTPAACFrame();
                    
                case FrameEncodingFormats.MPEGAudio:
                    return new RawMPEGAudioFrame();
                        
                // A format added to FrameEncodingFormats needs a case here, or incoming frames in
                // it cannot be rebuilt.
                default:
                    throw new ArgumentOutOfRangeException(nameof(encodingFormat), encodingFormat, null);
            }
        }
    }
}
