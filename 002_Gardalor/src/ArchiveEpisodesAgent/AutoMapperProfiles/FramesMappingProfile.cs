/*
 * Registers RawFrameWrapper and its DTO in both directions through the same converter type.
 * AutoMapper then hands the whole conversion to that converter and does no member-by-member
 * mapping.
 */
using ArchiveEpisodesAgent.Dtos;
using AutoMapper;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveEpisodesAgent.AutoMapperProfiles
{
    public class FramesMappingProfile : Profile
    {
        public FramesMappingProfile()
        {
            CreateMap<RawFrameWrapper, RawFrameWrapperDto>()
                .ConvertUsing(new RawFrameWrapperConverter());

            CreateMap<RawFrameWrapperDto, RawFrameWrapper>()
                .ConvertUsing(new RawFrameWrapperConverter());
        }
    }
}
