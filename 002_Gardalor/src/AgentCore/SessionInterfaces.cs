/*
 * Declares the session-side contracts for moving archive episodes: HTTP authorization yielding a
 * socket handler, a factory opening a session from a server address and token, hub calls starting
 * upload or download streams, a frame buffer registry keyed by id, and the frame iterators
 * involved. An upload consumes an IFrameEnumerator and resolves to an upload status. A download
 * resolves to an IArchiveEpisodeStream.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;
using ArchiveEpisodesAgent.ArchiveEpisodes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR.Client;

namespace AgentCore
{
    public interface IHttpAuthorizer
    {
        ArchiveSocketHandler Authorize(HttpContext context);
    }

    public interface IAgentSessionFactory
    {
        IArchiveSession CreateSession(Uri serverUri, string token);
    }

    internal interface IHubArchiveInvoker
    {
        ArchiveEpisodeUploader StartArchiveStream(HubConnection connection, long archiveId, IFrameEnumerator frames);

        EpisodeFrameStream StartArchiveFrames(HubConnection connection, long archiveId, ArchiveFramesReceiverParams receiverParams, int bufferSize);
    }

    public interface IFrameBufferRegistry
    {
        IFrameEnumerator GetFrameEnumerator(Guid id);

        Task StoreFrame(Guid id, RawFrameWrapper frame);

        /// <summary>
        /// The boolean result reports whether a buffer was removed under that id.
        /// </summary>
        Task<bool> RemoveBufferAsync(Guid id);
    }

    public interface IArchiveSession
    {
        void Closed(Action handler);

        void Reconnected(Action handler);

        Task<ArchiveEpisodeUploadStatus> UploadEpisodeAsync(long archiveId, IFrameEnumerator frames, CancellationToken cancellationToken);

        Task<IArchiveEpisodeStream> DownloadEpisodeAsync(long archiveId, ArchiveFramesReceiverParams receiverParams, int bufferSize, CancellationToken cancellationToken);
    }

    public interface IArrayPool<T>
    {
        T[] Rent(int minimumLength);

        void Return(T[] array);
    }

    public interface IRateLimiter
    {
        void IncreaseRate(int value);

        void DecreaseRate(int value);
    }

    public interface IFrameEnumerator
    {
        RawFrameWrapper Current { get; }

        Task<bool> MoveNextAsync();
    }

    public interface IArchiveEpisodeStream
    {
        RawFrameWrapper Current { get; }

        ArchiveEpisodeDownloadStatus Status { get; }

        /// <summary>
        /// Returns a download status instead of a bool, so a caller can tell end of episode apart
        /// from cancellation, lost connection or errors.
        /// </summary>
        Task<ArchiveEpisodeDownloadStatus> MoveNextAsync();
    }

    public interface IReferenceCopyable : IDisposable
    {
        IReferenceCopyable CreateReferencedCopy();
    }
}
