using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
namespace Gardalor.ArchiveEpisodes
{
    /// <summary>
    /// Result of an episode upload through the archive episodes agent. 0..8 are the agent's values
    /// (sent on the wire); the server-side states of an upload in progress follow.
    /// </summary>
    public enum ArchiveEpisodeUploadStatus
    {
        SuccessfullyUploaded = 0,
        Success = SuccessfullyUploaded,
        UploadPaused = 1,
        Unauthorized = 2,
        EpisodeNotFound = 3,
        NotEnoughSpace = 4,
        ConnectionLost = 5,
        UnknownError = 6,
        QueueError = 7,
        ArchiveNotFound = 8,
        Uploading = 100,
        Disconnected = 101,
        Error = 102,
    }
}
