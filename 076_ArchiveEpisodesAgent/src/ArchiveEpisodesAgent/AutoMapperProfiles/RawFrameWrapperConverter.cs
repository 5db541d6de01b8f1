/*
 * Two-way AutoMapper conversion between the frame model and its MessagePack DTO. Guid ids become
 * byte arrays, with an empty array for an empty id, and come back as Guids. Both directions reject
 * a frame that has an empty Id but a non-empty PrevId. Going out, the DTO carries the whole
 * reference-data buffer plus its offset and length. Coming in, that slice and AdditionalData are
 * copied into fresh arrays, so the frame shares no buffer with the DTO. destination and context
 * are ignored, and every call builds a new object.
 */
using System;
using AutoMapper;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;
using ArchiveEpisodesAgent.ArchiveEpisodes;
using ArchiveEpisodesAgent.Dtos;

namespace ArchiveEpisodesAgent.AutoMapperProfiles
{
    // Конвертер для десериализации кадра, пришедшего от сервера.
    internal class RawFrameWrapperConverter : 
        ITypeConverter<RawFrameWrapper, RawFrameWrapperDto>,
        ITypeConverter<RawFrameWrapperDto, RawFrameWrapper>
    {
        public RawFrameWrapperDto Convert(RawFrameWrapper rawFrameWrapper, RawFrameWrapperDto destination, ResolutionContext context)
        {
            var ifIdIsEmpty = rawFrameWrapper.Id.IsEmpty();
            var ifPrevIdIsEmpty = rawFrameWrapper.PrevId.IsEmpty();
            
            // A previous-frame link without an own id is treated as malformed. Empty Id with empty
            // PrevId is allowed, and both then travel as empty arrays.
            if (ifIdIsEmpty && !ifPrevIdIsEmpty)
                throw new Exception("ID is empty but PrevId is not");
            
            var frameIdBytes = ifIdIsEmpty
                    ? Array.Empty<byte>()
                    : rawFrameWrapper.Id.ToBinaryGuid();

            var prevFrameIdBytes = ifPrevIdIsEmpty
                    ? Array.Empty<byte>()
                    : rawFrameWrapper.PrevId.ToBinaryGuid();

            // UndecodedRefDataBytes is the full backing array, not the slice. For Offset 4 and
            // Length 10 the whole buffer is sent, and the inbound Convert later copies bytes 4 to
            // 13.
            return new RawFrameWrapperDto
            {
                Timestamp             = rawFrameWrapper.Timestamp,
                UndecodedRefDataOffset     = rawFrameWrapper.UndecodedRefData.Offset,
                UndecodedRefDataLength     = rawFrameWrapper.UndecodedRefData.Length,
                UndecodedRefDataBytes       = rawFrameWrapper.UndecodedRefData.Bytes,
                AdditionalData        = rawFrameWrapper.AdditionalData,
                EncodingFormat        = rawFrameWrapper.EncodingFormat,
                FrameType             = rawFrameWrapper.FrameType,
                DependenciesCount     = rawFrameWrapper.DependenciesCount,
                FrameIdBytes          = frameIdBytes,
                PrevFrameIdBytes      = prevFrameIdBytes,
                IsEndOfArchive        = rawFrameWrapper.IsEndOfArchive,
            };
        }

        public RawFrameWrapper Convert(RawFrameWrapperDto rawFrameWrapperDto, RawFrameWrapper destination, ResolutionContext context)
        {
            var idBytes = rawFrameWrapperDto.FrameIdBytes;
            // Null and zero-length arrays both count as an absent id, so either form maps to
            // Guid.Empty.
            var isNullOfEmptyId = idBytes is null || idBytes.Length is 0;
            
            var prevIdBytes = rawFrameWrapperDto.PrevFrameIdBytes;
            var isNullOrEmptyPrevId = prevIdBytes is null || prevIdBytes.Length is 0;
            
            if (isNullOfEmptyId && !isNullOrEmptyPrevId)
                throw new Exception("ID is empty but PrevId is not");
            
            var frameId = isNullOfEmptyId
                    ? Guid.Empty
                    : idBytes.ToGuid();

            var frameIdPrevId = isNullOrEmptyPrevId
                    ? Guid.Empty
                    : prevIdBytes.ToGuid();

            return new RawFrameWrapper()
            { 
                Id    = frameId,
                PrevId = frameIdPrevId,
                Timestamp   = rawFrameWrapperDto.Timestamp,
                UndecodedRefData = CopySlice(rawFrameWrapperDto.UndecodedRefDataBytes,
                    rawFrameWrapperDto.UndecodedRefDataOffset,
                    rawFrameWrapperDto.UndecodedRefDataLength),
                AdditionalData = (byte[])rawFrameWrapperDto.AdditionalData?.Clone(),
                EncodingFormat   = rawFrameWrapperDto.EncodingFormat,
                FrameType        = rawFrameWrapperDto.FrameType,
                DependenciesCount = rawFrameWrapperDto.DependenciesCount,
                IsEndOfArchive   = rawFrameWrapperDto.IsEndOfArchive
            };
        }

        /// <summary>
        /// Returns null for a null buffer, so a DTO without reference bytes yields a frame without
        /// reference data.
        /// </summary>
        private static byte[] CopySlice(byte[] bytes, int offset, int length)
        {
            if (bytes is null)
                return null;
            var slice = new byte[length];
            // Array.Copy throws if offset or length is negative or if offset plus length runs past
            // the buffer; a length of 0 gives an empty array.
            Array.Copy(bytes, offset, slice, 0, length);
            return slice;
        }
    }

}
