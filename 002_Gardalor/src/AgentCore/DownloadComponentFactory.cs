/*
 * Builds archive sessions, upload streams and download frame streams by resolving them from an
 * Autofac lifetime scope. The caller's arguments are passed as typed parameters, and the container
 * supplies each remaining constructor dependency. For frame downloads, the receiver parameters are
 * first mapped to their DTO form with AutoMapper, because the stream's constructor takes the DTO.
 */
using Gardalor.Archiving;
using ArchiveEpisodesAgent.Dtos;
using AutoMapper;
using Autofac;
using Microsoft.AspNetCore.SignalR.Client;
using ArchiveEpisodesAgent;

namespace AgentCore
{
    internal class DownloadComponentFactory : IAgentSessionFactory, IHubArchiveInvoker
    {
        private readonly ILifetimeScope _scope;
        private readonly IMapper _mapper;

        public DownloadComponentFactory(ILifetimeScope scope, IMapper mapper)
        {
            _scope = scope;
            _mapper = mapper;
        }

        public IArchiveSession CreateSession(System.Uri baseUrl, string token)
        {
            var urlParameter = new TypedParameter(typeof(System.Uri), baseUrl);
            var tokenParameter = new TypedParameter(typeof(string), token);
            // The URL and token are matched by type to the client's constructor parameters, so a
            // fresh client is resolved for each call.
            return _scope.Resolve<ArchiveHubClient>(urlParameter, tokenParameter);
        }

        public ArchiveEpisodeUploader StartArchiveStream(HubConnection hubConnection, long episodeId,
            IFrameEnumerator receiver)
        {
            // Each TypedParameter is bound to the constructor parameter of the same type, so the
            // order of entries in the array does not matter.
            var parameters = new Autofac.Core.Parameter[]
            {
                new TypedParameter(typeof(HubConnection), hubConnection),
                new TypedParameter(typeof(long), episodeId),
                new TypedParameter(typeof(IFrameEnumerator), receiver),
            };
            return _scope.Resolve<ArchiveEpisodeUploader>(parameters);
        }

        public EpisodeFrameStream StartArchiveFrames(HubConnection hubConnection, long episodeId,
            ArchiveFramesReceiverParams receiverParams, int startIndex)
        {
            // The mapped DTO is what EpisodeFrameStream keeps and later sends to the hub with each
            // stream request.
            var receiverParamsDto = _mapper.Map<ArchiveFramesReceiverParamsDto>(receiverParams);
            var parameters = new Autofac.Core.Parameter[]
            {
                new TypedParameter(typeof(HubConnection), hubConnection),
                new TypedParameter(typeof(long), episodeId),
                new TypedParameter(typeof(ArchiveFramesReceiverParamsDto), receiverParamsDto),
                new TypedParameter(typeof(int), startIndex),
            };
            return _scope.Resolve<EpisodeFrameStream>(parameters);
        }
    }
}
