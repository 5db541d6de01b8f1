using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveCommon
{
    /// <summary>
    /// Reading the archive by frame links: frames from a link, links near a time, fragments.
    /// </summary>
    public interface IArchiveQuery
    {
        int GetFrames(FrameLink frameLink, int left, int right, bool preferSibling, bool needPreviewImage,
            double scale, bool uiPlayback, out RawFrameWrapper[] allFramesRead, out FrameLink[] frameSources);

        FrameLink FindFrameLink(FrameLink frameLink, FrameTypes frameType, bool preferSibling, bool backwards);

        int QueryFramesWithLinks(FrameLink frameLink, int left, int right, bool preferSibling, RawFrameWrapper[] allFramesRead, FrameLink[] frameSources,
            bool uiPlayback, out int actualFrameLeftOffset, out RawFrameWrapper[] allFramesOut, out FrameLink[] frameSourcesOut);

        FrameLink FindLatestFrameLink(Guid channelId, DateTime dateTime, bool? preferSibling, FrameTypes frameType);

        List<FrameLink> ListFrameLinks(Guid sourceId, DateTime dateTime, bool preferSibling, int framesCount, FrameTypes frames);

        int FindFragments(Guid channelGuid, DateTime fragmentSearchLeftBound, DateTime fragmentSearchRightBound, int zeroJitter, out VideoFragment[] videoFragments);

        long GetTotalDriveSizeMb();
    }
}
