// STAND-IN: a small working replacement for the long-term archive (LTA) server that the
// archive-episodes agent (002_Gardalor) talks to. It is not the real archive. It serves a SignalR
// hub at <url>/hub on loopback, MessagePack protocol, Basic authorisation checked against one
// configured user, and keeps the episodes it is sent in memory:
//   UploadArchiveEpisode(episodeId, stream of frames) -> upload status (SuccessfullyUploaded);
//       each frame kept is confirmed through "SendFramesPackageUploadStatus" (a package is one frame here)
//   DownloadArchiveEpisode(downloadId, episodeId, lastFrameTime, receiverParams, startIndex)
//       -> stream of the kept frames later than lastFrameTime; an unknown episode is reported
//          through "SendDownloadStatusAsync"(downloadId, EpisodeNotFound).
// Start: dotnet ArchiveHubStandIn.dll [url] [user:password]   (default http://127.0.0.1:5078 agent:agent)
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MessagePack;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;

namespace ArchiveHubStandIn
{
    public static class ArchiveHubServer
    {
        public static void Main(string[] args)
        {
            var app = Create(args.Length > 0 ? args[0] : "http://127.0.0.1:5078", args.Length > 1 ? args[1] : "agent:agent");
            app.Run();
        }

        /// <summary>Builds the hub server listening on url; Basic credentials must equal userAndPassword.</summary>
        public static WebApplication Create(string url, string userAndPassword)
        {
            var builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls(url);
            builder.Services.AddSingleton(new EpisodeStore());
            builder.Services.AddSignalR(o => o.MaximumReceiveMessageSize = null).AddMessagePackProtocol();
            var app = builder.Build();
            var expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(userAndPassword));
            app.Use(async (context, next) =>
            {
                if (context.Request.Headers.Authorization != expected)
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }
                await next();
            });
            app.MapHub<ArchiveHub>("/hub");
            return app;
        }
    }

    /// <summary>Episodes kept by id, frames in the order received.</summary>
    public class EpisodeStore
    {
        public readonly ConcurrentDictionary<long, List<FrameDto>> Episodes = new();
    }

    public class ArchiveHub : Hub
    {
        private readonly EpisodeStore _store;

        public ArchiveHub(EpisodeStore store)
        {
            _store = store;
        }

        public async Task<ArchiveEpisodeUploadStatus> UploadArchiveEpisode(long episodeId, IAsyncEnumerable<FrameDto> frames)
        {
            var received = new List<FrameDto>();
            try
            {
                await foreach (var frame in frames)
                {
                    // The agent marks the end of an episode with a frame that carries only this flag.
                    if (frame.IsEndOfArchive)
                        break;
                    received.Add(frame);
                    // Each frame kept is a package confirmed: the agent passes it on to its client as the go-ahead.
                    await Clients.Caller.SendAsync("SendFramesPackageUploadStatus");
                }
            }
            catch (Exception)
            {
                return ArchiveEpisodeUploadStatus.UnknownError;
            }
            _store.Episodes[episodeId] = received;
            return ArchiveEpisodeUploadStatus.SuccessfullyUploaded;
        }

        public async IAsyncEnumerable<FrameDto> DownloadArchiveEpisode(Guid downloadId, long episodeId, DateTime lastFrameTime,
            ReceiverParamsDto receiverParams, int startIndex, [EnumeratorCancellation] CancellationToken cancellationToken)
        {
            if (!_store.Episodes.TryGetValue(episodeId, out var frames))
            {
                await Clients.Caller.SendAsync("SendDownloadStatusAsync", downloadId, ArchiveEpisodeDownloadStatus.EpisodeNotFound, cancellationToken);
                yield break;
            }
            // A resumed download asks for the frames after the last one it got.
            foreach (var frame in frames.Where(f => f.Timestamp > lastFrameTime))
            {
                cancellationToken.ThrowIfCancellationRequested();
                yield return frame;
            }
        }
    }

    // SignalR's MessagePack protocol writes enums by name, so these carry the agent's names and
    // the frame DTO keeps the agent's enum fields as names.
    public enum ArchiveEpisodeUploadStatus
    {
        SuccessfullyUploaded = 0,
        UnknownError = 6,
    }

    public enum ArchiveEpisodeDownloadStatus
    {
        EpisodeNotFound = 5,
    }

    /// <summary>Same MessagePack layout as the agent's RawFrameWrapperDto.</summary>
    [MessagePackObject]
    public class FrameDto
    {
        [Key(0)] public DateTime Timestamp { get; set; }
        [Key(1)] public int UndecodedRefDataOffset { get; set; }
        [Key(2)] public int UndecodedRefDataLength { get; set; }
        [Key(3)] public byte[] UndecodedRefDataBytes { get; set; }
        [Key(4)] public byte[] AdditionalData { get; set; }
        [Key(5)] public string EncodingFormat { get; set; }
        [Key(6)] public string FrameType { get; set; }
        [Key(7)] public int DependenciesCount { get; set; }
        [Key(8)] public byte[] FrameIdBytes { get; set; }
        [Key(9)] public byte[] PrevFrameIdBytes { get; set; }
        [Key(10)] public bool IsEndOfArchive { get; set; }
    }

    /// <summary>Same MessagePack layout as the agent's ArchiveFramesReceiverParamsDto.</summary>
    [MessagePackObject]
    public class ReceiverParamsDto
    {
        [Key(0)] public Guid GroupId { get; set; }
        [Key(1)] public Guid ChannelId { get; set; }
        [Key(2)] public DateTime VideoStartTimeUtc { get; set; }
        [Key(3)] public DateTime SoundStartTimeUtc { get; set; }
        [Key(4)] public Guid SessionId { get; set; }
        [Key(5)] public bool IsForward { get; set; }
        [Key(6)] public double Speed { get; set; }
        [Key(7)] public bool CanSkipFrames { get; set; }
        [Key(8)] public bool ForceOnlyI { get; set; }
        [Key(9)] public bool OneVideoFrameOnly { get; set; }
        [Key(10)] public string SearchType { get; set; }
    }
}
