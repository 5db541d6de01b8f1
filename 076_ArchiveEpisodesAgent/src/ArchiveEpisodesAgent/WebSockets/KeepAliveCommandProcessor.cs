/*
 * Answers a keep-alive command. It builds a response from the command's request id and type
 * through the response factory and sends it on the connection. Initialize and ReleaseAsync
 * override the base hooks and keep the same empty behaviour.
 */
using System;
using System.Buffers.Binary;
using System.Threading.Tasks;

using Gardalor.Network.WebSockets.Dto;
using Microsoft.AspNetCore.SignalR.Client;

using ArchiveEpisodesAgent.ArchiveEpisodes;
using ArchiveEpisodesAgent.Hubs;
using ArchiveEpisodesAgent.Repository;
using ArchiveEpisodesAgent.Worker;

namespace ArchiveEpisodesAgent.WebSockets
{
    internal class KeepAliveCommandProcessor : BaseCommandProcessor<KeepAliveCommand>
    {
        protected override async Task ProcessCommandAsync(KeepAliveCommand keepAliveCommand)
        {
            var commandResponse = CommandResponseFactory.Create(keepAliveCommand.RequestId, keepAliveCommand.CommandType);

            await ConnectionController.SendCommandResponseAsync(commandResponse);
        }

        public override void Initialize()
        {
        }

        public override Task ReleaseAsync()
        {
            return Task.CompletedTask;
        }
    }
}
