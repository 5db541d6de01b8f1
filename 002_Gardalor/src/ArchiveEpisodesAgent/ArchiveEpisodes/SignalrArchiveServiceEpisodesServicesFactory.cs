/*
 * Builds archive service connections and per-episode SignalR uploaders and downloaders by
 * resolving them from the Autofac lifetime scope. Call-specific values are passed as typed
 * parameters, and the container supplies the remaining constructor arguments, such as the logger
 * and mapper.
 */
using AutoMapper;
using System;
using ArchiveEpisodesAgent.Dtos;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using Autofac;
using Autofac.Core;

#nullable enable

namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    class SignalrArchiveServiceEpisodesServicesFactory : IArchiveServiceConnectionFactory, ISignalrArchiveEpisodesLoadersFactory
    {
        private readonly ILifetimeScope _scope;
        private readonly IMapper _mapper;
        public SignalrArchiveServiceEpisodesServicesFactory(ILifetimeScope scope, IMapper mapper)
        {
            _scope = scope;
            _mapper = mapper;
        }

        public IArchiveServiceConnection CreateConnection(Uri archiveService, string basicAuthToken)
        {
            // TypedParameter matches by type alone, so the token is passed to every string
            // constructor parameter of the connection class.
            var serviceParameter = new TypedParameter(typeof(Uri), archiveService);
            var tokenParameter = new TypedParameter(typeof(string), basicAuthToken);
            var connection = _scope.Resolve<SignalrArchiveServiceConnection>(serviceParameter, tokenParameter);
            return connection;
        }

        public SignalrArchiveEpisodeUploader CreateUploader(HubConnection archiveServerConnection, long episodeId, IFramesEnumerator framesEnumerator)
        {
            // The HubConnection, the long episode id and the IFramesEnumerator each fill the
            // uploader constructor parameter of that type.
            var parameters = new Parameter[]
            { 
                new TypedParameter(typeof(HubConnection), archiveServerConnection),
                new TypedParameter(typeof(long), episodeId),
                new TypedParameter(typeof(IFramesEnumerator), framesEnumerator)
            };
            var uploader = _scope.Resolve<SignalrArchiveEpisodeUploader>(parameters);
            return uploader;
        }

        public SignalrArchiveEpisodeDownloader CreateDownloader(
            HubConnection ltaConnection,
            long episodeId,
            Gardalor.Archiving.ArchiveFramesReceiverParams archiveFramesReceiverParams,
            int bufferedReadPortion
            )
        {
            // Mapped here so the downloader holds the DTO form it sends with every stream request.
            var archiveReceiverParamsDto = _mapper.Map<ArchiveFramesReceiverParamsDto>(archiveFramesReceiverParams);
            var parameters = new Parameter[]
            {
                new TypedParameter(typeof(HubConnection), ltaConnection),
                new TypedParameter(typeof(long), episodeId),
                new TypedParameter(typeof(ArchiveFramesReceiverParamsDto), archiveReceiverParamsDto),
                new TypedParameter(typeof(int), bufferedReadPortion)
            };
            // The int parameter binds to bufferedReadPortion because it is the downloader's only
            // int constructor parameter; another int parameter would receive the same value.
            var downloader = _scope.Resolve<SignalrArchiveEpisodeDownloader>(parameters);
            return downloader;
        }
    }
}
