/*
 * Builds an episode uploader that reads from a raw frame reader, or a downloader for one stream
 * index, over a WebSocket connection.
 */
using Gardalor.Archiving;

namespace RequestProcessors
{
    public interface IEpisodeFrameFetcher
    {
        ArchiveEpisodeUploader OpenFrameStream(WebSocketConnection connection, long episodeId, IRawFrameReader reader);
        ArchiveEpisodeDownloader OpenEpisodeStream(WebSocketConnection connection, ArchiveFramesReceiverParams receiverParams, int streamIndex, long episodeId);
    }
}
