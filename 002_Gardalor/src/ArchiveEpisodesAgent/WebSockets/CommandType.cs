/*
 * Numbers the commands and message codes used over the WebSocket link.
 */
namespace ArchiveEpisodesAgent.WebSockets
{
    public enum CommandType
    {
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
        /// <summary>
        /// Archive episode commands jump to 30, leaving a gap after 13; every value is explicit, so
        /// the numbers stay fixed if members are reordered.
        /// </summary>
        ArchiveEpisodeUpload = 30,
        ArchiveEpisodeDownload = 31,
    }

    public enum MessageCode
    {
        OkWithEmptyBody = 0,
        OkWithJsonBody = 1,
        Error = 2,
        ForbiddenError = 3,
        VideoFrame = 4,
        EndOfArchive = 5,
        SoundFrame = 6,
        RequestFromServer = 7,
    }
}
