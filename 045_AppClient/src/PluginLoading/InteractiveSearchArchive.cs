using System;
using System.Collections.Generic;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.NewArchive;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// The server's archive as the interactive search (004) reads it: the footage range of each
    /// channel (014's server info). The moving objects themselves are in the object database (039
    /// writes them there as they come), so the archive holds none waiting; it keeps no secondary
    /// data and no tracks to search.
    /// </summary>
    public class InteractiveSearchArchive : Timing.IArchive
    {
        public DateTime? oA95r8fLJIi() => null;

        public bool GetArchiveInfo(bool withChannels, ArchiveChannelType channelType, out ArchiveServerInfo info)
        {
            info = null;
            return ServerCore.ServerCoreAccessor.GetArchiveService().TryGetServerInfo(true, channelType, out info) && info != null;
        }

        public int SearchSecondaryData(List<Guid> channels, InteractiveSearchParams searchParams, ArchiveTypes archiveType, ref List<FramePartLink> frameParts) =>
            throw new NotSupportedException("The archive keeps no secondary data to search.");

        public int SearchTrackFrameParts(List<Guid> channels, InteractiveSearchParams searchParams, ArchiveTypes archiveType, out List<FramePartLink> frameParts) =>
            throw new NotSupportedException("The archive keeps no tracks to search.");
    }
}
