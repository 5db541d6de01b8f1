/*
 * Converts frame wrappers to and from a flat DTO that can be serialized for transport. The
 * end-of-archive marker travels as a single flag. A real frame carries its byte buffer with an
 * offset and length, its IDs as byte arrays, and its metadata. The reverse direction builds the
 * concrete frame class from the encoding format before restoring the wrapper's fields.
 */
using System;
using ArchiveEpisodesAgent.Dtos;
using ArchiveEpisodesAgent.WebSockets.Frames;
using Gardalor;
using Gardalor.Frames;
using Gardalor.Frames.Sound;
using Gardalor.Frames.Video;
using Gardalor.RealTimeFrameProviding;
using Gardalor.ReusableStorages;
using AutoMapper;

namespace ArchiveEpisodesAgent.AutoMapperProfiles
{
    internal class RawFrameWrapperConverter : ITypeConverter<RawFrameWrapper, RawFrameWrapperDto>
                                            , ITypeConverter<RawFrameWrapperDto, RawFrameWrapper>
    {
        public RawFrameWrapperDto Convert(RawFrameWrapper rawFrameWrapper, RawFrameWrapperDto destination, ResolutionContext context)
        {
            // The marker is checked first because its DTO sets only the flag and leaves every
            // other field at its default.
            if (rawFrameWrapper is EndOfArchiveFrame)
            {
                return new RawFrameWrapperDto
                {
                    IsEndOfArchive = true
                };
            }

            // The whole backing buffer goes into the DTO together with offset and length, so a
            // reader must apply both. For example, offset 16 and length 100 locate the frame in
            // bytes 16 to 115.
            var destinationDto = new RawFrameWrapperDto
            {
                UndecodedRefDataLength = rawFrameWrapper.UndecodedRefData.Length,
                UndecodedRefDataOffset = rawFrameWrapper.UndecodedRefData.Offset,
                UndecodedRefDataBytes = rawFrameWrapper.UndecodedRefData.Buffer,
                AdditionalData = rawFrameWrapper.GetAdditionalData(),
                DependenciesCount = rawFrameWrapper.DependenciesCount,
                EncodingFormat = rawFrameWrapper.EncodingFormat,
                FrameIdBytes = rawFrameWrapper.Id.ToByteArray(),
                PrevFrameIdBytes = rawFrameWrapper.PrevFrameId?.ToByteArray(),
                FrameType = rawFrameWrapper.FrameType,
                Timestamp = rawFrameWrapper.TimeStamp,
                IsEndOfArchive = false
            };
            return destinationDto;
        }

        /// <summary>
        /// The end-of-archive flag maps back to the marker; otherwise every field, including the
        /// frame ID bytes, is read as frame data.
        /// </summary>
        public RawFrameWrapper Convert(RawFrameWrapperDto rawFrameWrapperDto, RawFrameWrapper destination, ResolutionContext context)
        {
            if (rawFrameWrapperDto.IsEndOfArchive)
            {
                return new EndOfArchiveFrame();
            }

            // Rebuilds the same offset and length window over the received buffer, so the frame
            // data keeps its position.
            var undecodedRefData = new ReusableArray<byte>(rawFrameWrapperDto.UndecodedRefDataBytes,
                rawFrameWrapperDto.UndecodedRefDataOffset, rawFrameWrapperDto.UndecodedRefDataLength);

            var refData = new ReferencedBytes(undecodedRefData);

            // An encoding format with no matching case throws here, before any wrapper is built.
            RawFrame rawFrame = GetRawFrameInstance(rawFrameWrapperDto.EncodingFormat);

            // Data and timestamp go on the raw frame before wrapping. Additional data, ID and
            // dependencies count are set on the wrapper after CreateFromRawFrame.
            rawFrame.UndecodedRefData = refData;
            rawFrame.TimeStamp = rawFrameWrapperDto.Timestamp;

            FrameId frameId = new FrameId();
            // The ID is read from index 0, so FrameIdBytes must start with the ID.
            frameId.FromByteArray(rawFrameWrapperDto.FrameIdBytes, 0);

            var destinationObject = RawFrameWrapper.CreateFromRawFrame(rawFrame);
            destinationObject.SetAdditionalData(rawFrameWrapperDto.AdditionalData);
            destinationObject.Id = frameId;
            destinationObject.DependenciesCount = rawFrameWrapperDto.DependenciesCount;

            // When no previous ID was sent, PrevFrameId keeps whatever CreateFromRawFrame gave the
            // wrapper.
            if (rawFrameWrapperDto.PrevFrameIdBytes != null)
            {
                FrameId prevFrameId = new FrameId();
                prevFrameId.FromByteArray(rawFrameWrapperDto.PrevFrameIdBytes, 0);
                destinationObject.PrevFrameId = prevFrameId;
            }

            return destinationObject;
        }

        /// <summary>
        /// Picks the raw frame class for each encoding format. A format added to the enum needs a
        /// case here, or frames in that format fail to convert back.
        /// </summary>
        private static RawFrame GetRawFrameInstance(FrameEncodingFormats encodingFormat)
        {
            RawFrame rawFrame;

            switch (encodingFormat)
            {
                case FrameEncodingFormats.MJPEG:
                    rawFrame = new RawMJPEGFrame();
                    break;
                case FrameEncodingFormats.HevcI:
                    rawFrame = new RawHevcIFrame();
                    break;
                case FrameEncodingFormats.HevcB:
                    rawFrame = new RawHevcBFrame();
                    break;
                case FrameEncodingFormats.HevcP:
                    rawFrame = new RawHevcPFrame();
                    break;
                case FrameEncodingFormats.H264_I:
                    rawFrame = new RawH264IFrame();
                    break;
                case FrameEncodingFormats.H264_B:
                    rawFrame = new RawH264BFrame();
                    break;
                case FrameEncodingFormats.H264_P:
                    rawFrame = new RawH264PFrame();
                    break;
                case FrameEncodingFormats.MPEG4_I:
                    rawFrame = new RawMPEG4IFrame();
                    break;
                case FrameEncodingFormats.MPEG4_P:
                    rawFrame = new RawMPEG4PFrame();
                    break;
                case FrameEncodingFormats.MxPegI:
                    rawFrame = new RawMxPegIFrame();
                    break;
                case FrameEncodingFormats.MxPegP:
                    rawFrame = new RawMxPegPFrame();
                    break;
                case FrameEncodingFormats.AAC:
                    rawFrame = new RawAACFrame();
                    break;
                case FrameEncodingFormats.PCM:
                    rawFrame = new RawPCMFrame();
                    break;
                case FrameEncodingFormats.G711A:
                    rawFrame = new RawG711AFrame();
                    break;
                case FrameEncodingFormats.G711U:
                    rawFrame = new RawG711UFrame();
                    break;
                case FrameEncodingFormats.G7221:
                    rawFrame = new RawG7221Frame();
                    break;
                case FrameEncodingFormats.G726:
                    rawFrame = new RawG726Frame();
                    break;
                case FrameEncodingFormats.G729A:
                    rawFrame = new RawG729AFrame();
                    break;
                case FrameEncodingFormats.GSMAMR:
                    rawFrame = new RawGSMAMRFrame();
                    break;
                case FrameEncodingFormats.IMA:
                    rawFrame = new RawIMAFrame();
                    break;
                case FrameEncodingFormats.MSADPCM:
                    rawFrame = new RawMSADPCMFrame();
                    break;
                case FrameEncodingFormats.RTPAAC:
                    rawFrame = new RawRTPAACFrame();
                    break;
                case FrameEncodingFormats.MPEGAudio:
                    rawFrame = new RawMPEGAudioFrame();
                    break;
                // This also covers numeric values outside the listed members, which a deserialized
                // DTO can carry.
                default:
                    throw new ArgumentOutOfRangeException(nameof(encodingFormat), encodingFormat, null);
            }

            return rawFrame;
        }
    }
}
