/*
 * Download side of the frame-enumerator contract. Each MoveToNextFrameAsync call awaits
 * DownloadFramesAsync and then reports CurrentStatus, so the caller sees whatever status that step
 * left in the privately set property.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Archiving;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;
using ArchiveEpisodesAgent.Dtos;
using AutoMapper;
using Microsoft.AspNetCore.SignalR.Client;

namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    internal partial class SignalrArchiveEpisodeDownloader : IArchiveEpisodeDownloadFramesEnumerator
    {
        public RawFrameWrapper CurrentFrame { get; private set; }
        public ArchiveEpisodeDownloadStatus CurrentStatus { get; private set; }

        public void StartDownload(CancellationToken cancellationToken)
        {
            
        }

        public async Task<ArchiveEpisodeDownloadStatus> MoveToNextFrameAsync()
        {
            var task = DownloadFramesAsync();

            await task;

            // The status is read only after the await, so it reflects the finished step; an
            // exception from DownloadFramesAsync reaches the caller instead of a status.
            return CurrentStatus;
        }
    }
}
