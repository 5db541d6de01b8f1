/*
 * Configures AutoMapper to turn archive receiver parameters into their DTO. Members with matching
 * names map by convention. The two start times come from the links' timestamps, and
 * DateTime.MinValue marks a missing one.
 */
using System;
using ArchiveEpisodesAgent.Dtos;
using Gardalor.Archiving;
using AutoMapper;

namespace ArchiveEpisodesAgent.AutoMapperProfiles
{
    public class ArchiveFramesReceiverParamsProfile : Profile
    {
        public ArchiveFramesReceiverParamsProfile()
        {
            CreateMap<ArchiveFramesReceiverParams, ArchiveFramesReceiverParamsDto>()
                .ForMember(dest => dest.VideoStartTimeUtc, opt => opt.MapFrom((src, dest) => src.VideoLink?.Timestmp ?? DateTime.MinValue))
                .ForMember(dest => dest.SoundStartTimeUtc, opt => opt.MapFrom((src, dest) => src.SoundLink?.Timestmp ?? src.VideoLink?.Timestmp ?? DateTime.MinValue));
        }
    }
}
