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
