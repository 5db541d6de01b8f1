/*
 * Handles an episode download command. It asks DownloadingEnumeratorPool to add a downloader for
 * the episode id. If the pool reports an invalid operation, it replies Unknown. If a downloader
 * already exists for that id, it replies Busy. Otherwise it starts the download in the background
 * and replies Ok straight away. The download's status is later passed to CompleteDownloadingAsync
 * together with the same cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Gardalor.OnlineRecognition.AgentLib.Network.WebSockets.Dto;
using Gardalor.Network.WebSockets.Enums;
using Gardalor.RealTimeFrameProviding;
using Microsoft.Extensions.Logging;
using ArchiveEpisodesAgent.ArchiveEpisodes;
using ArchiveEpisodesAgent.Repository;
using ArchiveEpisodesAgent.WebSockets.DTO;
using ArchiveEpisodesAgent.WebSockets.Frames;

namespace ArchiveEpisodesAgent.WebSockets.CommandProcessors
{
    public partial class ArchiveEpisodeDownloadCommandProcessor : BaseCommandProcessor<ArchiveEpisodeDownloadCommand>
    {
        protected override async Task ProcessCommandAsync(ArchiveEpisodeDownloadCommand command)
        {
            CommandResponse commandResponse;

            var dicResult = DownloadingEnumeratorPool.TryAdd(command.EpisodeId, out var downloader);

            if (dicResult.ResultType == AddItemResult.InvalidOperation)
            {
                commandResponse = new ArchiveEpisodeDownloadCommandResponse(command.RequestId, MessageCode.Unknown);
            }
            else if (dicResult.ResultType == AddItemResult.Exists)
            {
                commandResponse = new ArchiveEpisodeDownloadCommandResponse(command.RequestId, MessageCode.Busy);
            }
            else
            {
                var downloadCts = new CancellationTokenSource();

                // The task is discarded, so the Ok reply below goes out without waiting for the
                // download or for CompleteDownloadingAsync to finish.
                _ = Task.Run(async () =>
                {
                    var downloadStatus = await downloader.DownloadAsync(downloadCts.Token);
                    await CompleteDownloadingAsync(command, downloadStatus, downloadCts.Token);
                });

                commandResponse = new ArchiveEpisodeDownloadCommandResponse(command.RequestId, MessageCode.Ok);
            }

            await ConnectionController.SendCommandResponseAsync(commandResponse);
        }
    }
}
