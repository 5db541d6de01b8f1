using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Gardalor.Archiving;

namespace AppServices
{
    /// <summary>Archive time intervals of channels, from whatever source the implementation reads.</summary>
    public interface IArchiveIntervalsProvider
    {
        Task<List<ArchiveDateTimeInterval>> GetArchiveIntervalsAsync(List<Guid> channels, DateTime fromTimeUtc, DateTime toTimeUtc);
    }
}

namespace AppServices
{
    /// <summary>Archive intervals of sources, read from the archive servers that hold them.</summary>
    public interface IRemoteArchiveIntervalsReceiver
    {
        Task<List<ArchiveDateTimeInterval>> GetIntervalsAsync(List<Guid> sourceIds, DateTime startDateTimeUtc, DateTime endDateTimeUtc);
    }

    /// <summary>The features the servers report (server information).</summary>
    public interface IServersFeaturesProvider
    {
    }

    /// <summary>Original video fragments of a source between two times.</summary>
    public interface FragmentProviderBase
    {
        List<Gardalor.Archiving.VideoFragment> GetOriginalFragments(Guid srcId, DateTime fromTime, DateTime toTime, int maxObjectsNum, Gardalor.AuthInfo authInfo);
    }

    /// <summary>
    /// What the client knows of each archive server (by archive id); null info while it has not
    /// answered.
    /// </summary>
    public class ArchiveServerStore
    {
        private readonly System.Collections.Concurrent.ConcurrentDictionary<Guid, ArchiveServerInfo> _servers = new System.Collections.Concurrent.ConcurrentDictionary<Guid, ArchiveServerInfo>();

        public void SetArchiveServer(Guid archiveId, ArchiveServerInfo info) => _servers[archiveId] = info;

        public List<KeyValuePair<Guid, ArchiveServerInfo>> GetArchiveServers() => new List<KeyValuePair<Guid, ArchiveServerInfo>>(_servers);

        /// <summary>The known servers' archive information by id (the archive search reads the archive types each offers).</summary>
        public Dictionary<Guid, ArchiveServerInfo> GetServerInfoCache() => new Dictionary<Guid, ArchiveServerInfo>(_servers);
    }
}

namespace AppServices
{
    /// <summary>Creates the receivers of archive frames (playback; its members come with the playback files left out).</summary>
    public interface IArchiveFramesReceiverFactory
    {
    }

    /// <summary>The client's frame decoders (the archive search's frame; its members come with it).</summary>
    public interface IConnectionPool
    {
    }
}
