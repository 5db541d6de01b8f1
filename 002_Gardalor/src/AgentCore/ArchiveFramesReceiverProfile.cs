/*
 * Configures AutoMapper to turn receiver parameters into their MessagePack DTO, deriving the two
 * start times from the linked video and sound timestamps; other members map by matching names.
 */
using System;
using Gardalor.Archiving;
using AutoMapper;
using ArchiveEpisodesAgent.Dtos;

namespace AgentCore
{
    public class ArchiveFramesReceiverProfile : Profile
    {
        public ArchiveFramesReceiverProfile()
        {
            CreateMap<ArchiveFramesReceiverParams, ArchiveFramesReceiverParamsDto>()
                .ForMember(dest => dest.VideoStartTimeUtc, opt => opt.MapFrom((src, dest) =>
                {
                    return src.VideoLink?.Timestmp ?? DateTime.MinValue;
                }))
                .ForMember(dest => dest.SoundStartTimeUtc, opt => opt.MapFrom((src, dest) =>
                {
                    // Sound falls back to the video timestamp, then to DateTime.MinValue; with no
                    // sound link and video at 10:00, both start times come out as 10:00.
                    return src.SoundLink?.Timestmp ?? src.VideoLink?.Timestmp ?? DateTime.MinValue;
                }));
        }
    }
}
