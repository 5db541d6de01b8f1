using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;

namespace ServerCore
{
    /// <summary>
    /// A search over a channel's archive that hands the frames it finds to a callback (ArchiveCamera searches
    /// a channel's video archive; this base refuses).
    /// </summary>
    public class ArchiveSearcher : IDisposable
    {
        protected Action<Guid, ArchiveSearchNotification> frameCallback;

        public void SetFrameCallback(Action<Guid, ArchiveSearchNotification> callback) => frameCallback = callback;

        /// <summary>The RTSP archive session's name of SetFrameCallback.</summary>
        public void SetFramesHandler(Action<Guid, ArchiveSearchNotification> callback) => SetFrameCallback(callback);

        /// <summary>
        /// The RTSP archive session's form of StartSearch: video and sound wanted, speed, one output connection,
        /// the media type, the start (none: the archive's beginning), key frames only, looping, the search type.
        /// </summary>
        public void SetPlay(bool withVideo, double speed, bool oneOutputConnection, bool withSound, int mediaType, DateTime? startTimeUtc,
            bool soundOnly, bool keyFramesOnly, bool loop, SearchTypes searchType) =>
            StartSearch(true, speed, withVideo, withSound, mediaType, startTimeUtc ?? DateTime.MinValue, keyFramesOnly, false, loop, searchType);

        /// <summary>The frame stream's name of SetFrameCallback.</summary>
        public void SetResultHandler(Action<Guid, ArchiveSearchNotification> callback) => SetFrameCallback(callback);

        /// <summary>True when no search runs.</summary>
        public virtual bool IsIdle() => true;

        /// <summary>
        /// SetPlay with the address the frames go to (the callback on this server): video, speed, one output connection, sound,
        /// media type, the address, the search type, the start, sound only, key frames only, looping.
        /// </summary>
        public void StartSearch(bool withVideo, double speed, bool oneOutputConnection, bool withSound, int mediaType, string outputAddress,
            SearchTypes searchType, DateTime startTimeUtc, bool soundOnly, bool keyFramesOnly, bool loop) =>
            SetPlay(withVideo, speed, oneOutputConnection, withSound, mediaType, startTimeUtc, soundOnly, keyFramesOnly, loop, searchType);

        public virtual void StartSearch(bool forward, double speed, bool withVideo, bool withSound, int queryKind, DateTime startTimeUtc,
            bool keyFramesOnly, bool withEvents, bool loop, SearchTypes searchType) =>
            throw new NotSupportedException("The archive frame search is not available on this server");

        public virtual void Stop()
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
