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
namespace Gardalor.ClientServer.WebSockets
{
    /// <summary>
    /// WebSocket command types, sent on the wire as 2-byte numbers. 0..13, 30 and 31 are the values the
    /// archive episodes agent uses too; the server-only ones follow.
    /// </summary>
    public enum CommandType
    {
        None = -1,
        Authorize = 0,
        StartMediaStream = 1,
        StopMediaStreams = 2,
        KeepAlive = 3,
        ReceivedMessagesReport = 4,
        SubscribeEvents = 5,
        UnsubscribeEvents = 6,
        CreateVideoAnalyticsServerCamera = 7,
        ExecutePluginCommand = 8,
        TryAddClientConnection = 9,
        RemoveClientsConnections = 10,
        ForceAddClientConnections = 11,
        StartSmartAssistantConnection = 12,
        GetStreamsStatistics = 13,
        Event = 14,
        MessageToClient = 15,
        CreateAutomaticVideoAnalyticsServerCamera = 16,
        ArchiveEpisodeUpload = 30,
        ArchiveEpisodeDownload = 31,
        // The archive-episodes agent answers an upload or a download under the command's own type.
        PushDTO = ArchiveEpisodeUpload,
        ArchiveMessageCode = ArchiveEpisodeDownload,
    }

    /// <summary>
    /// Message codes, sent as 2-byte numbers.
    /// </summary>
    public enum MessageCode
    {
        Success = 0,
        SuccessData = 1,
        Error = 2,
        Forbidden = 3,
        VideoFrame = 4,
        EndOfArchive = 5,
        AudioFrame = 6,
        RequestFromServer = 7,
        Closed = 8,
        BufferCapacityStateUpdate = 9,
        FrameShouldSkip = 10,
        Ok = 11,
        Response = 12,
        Result = 13,
        // The agent's codes: its go-ahead is the empty OK, its upload and download statuses the OK with a JSON body.
        StartUpload = Success,
        ArchiveEpisodeDownload = SuccessData,
        GetArchiveEpisodeFramesResponse = SuccessData,
    }
}
