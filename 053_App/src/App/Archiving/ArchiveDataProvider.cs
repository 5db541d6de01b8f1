/*
 * Plays an archive continuously across consecutive ranges. Start finds the range for the requested
 * time, clamps the time into it and creates an inner receiver through the factory, with
 * OnFrameAvailable as its callback. Frames inside the current range get the original channel id
 * and go to the registered handlers. When a frame is missing, has no video, or passes the range
 * edge in the play direction, the current receiver is stopped and a new one starts on the next or
 * previous range. If there is no such range, one final frame is raised and playback stops.
 */
using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using AppServices;

namespace App.Archiving
{
    /// Class for receiving and retrieval acrhive data
    internal class FrameStreamController
    {
        private readonly IArchiveSource archiveProvider;
        private readonly IArchiveFramesReceiverFactory archiveReceiver;
        private readonly int channelId;
        private readonly User user;
        private readonly ServerUrls serverUrls;

        /// <summary>
        /// Multicast delegate that receives every frame after its channel reference is rewritten;
        /// StopReceiver sets it to null.
        /// </summary>
        private Action<ArchiveFrame> frameAvailable;

        /// <summary>
        /// Playback state. The builder and params come from Start, archiveData is the range being
        /// played, and remoteArchive is the inner receiver reading it; RestoreSearch replaces both
        /// when playback crosses into another range.
        /// </summary>
        private SearchParamsBuilder archiveParamsProcessor;
        private ArchiveFramesReceiverParams archiveParams;
        private ArchiveRange archiveData;
        private ArchiveFramesReceiverBase remoteArchive;

        public FrameStreamController(
            IArchiveFramesReceiverFactory archiveReceiver,
            IArchiveSource localDataProvider,
            User user,
            ServerUrls serverUrls,
            int channelId)
        {
            this.archiveReceiver = archiveReceiver;
            this.archiveProvider = localDataProvider;
            this.channelId = channelId;

            this.user = user;
            this.serverUrls = serverUrls;
        }

        public void AddFrameHandler(Action<ArchiveFrame> handler)
        {
            frameAvailable += handler;
        }

        public void RemoveFrameHandler(Action<ArchiveFrame> handler)
        {
            frameAvailable -= handler;
        }

        /// <summary>
        /// Must run before any frame arrives, because OnFrameAvailable and RaiseFrameAvaiable use
        /// the builder, params and range set here.
        /// </summary>
        public void Start(ArchiveFramesReceiverParams frameParams)
        {
            archiveParamsProcessor = new SearchParamsBuilder(frameParams);
            archiveParams = frameParams;

            var endDate = archiveParams.VideoLink.timestmp;
            archiveData = archiveProvider.GetDataByDate(endDate);
            var newTimeMark = archiveParamsProcessor.AdjustTimeMarker(archiveData, endDate);
            CreateArchiveFramesReceiver(archiveData, newTimeMark);
        }

        public void StopReceiver()
        {
            // Copied to a local so the null check and the Stop call act on the same receiver.
            var localArchive = remoteArchive;
            if (localArchive != null)
            {
                localArchive.Stop();
            }
            // Clearing all handlers keeps RaiseFrameAvaiable from forwarding anything, even frames
            // the inner receiver delivers after Stop.
            frameAvailable = null;
        }

        /// <summary>
        /// A frame outside the current range is not passed on; it only triggers the switch. Only
        /// non-null frames reach RaiseFrameAvaiable, which matters because AttachChannelRef throws
        /// on null.
        /// </summary>
        void OnFrameAvailable(ArchiveFrame oneFrame)
        {
            if (IfNeedGetLastFrame(oneFrame))
            {
                if (!RestoreSearch())
                {
                    var lastFrame = new ArchiveFrame(archiveParams.SessionId, FrameTypes.Decoded_RGB8_COLOR_320x500, null, null, true);
                    RaiseFrameAvaiable(lastFrame);
                    StopReceiver();
                }
            }
            else
            {
                RaiseFrameAvaiable(oneFrame);
            }
        }

        private bool IfNeedGetLastFrame(ArchiveFrame frame)
        {
            if (frame == null)
            {
                return true;
            }

            if (frame.VideoFrame == null)
            {
                return true;
            }

            var timestmp = frame.VideoFrame.timestmp;
            // Equal timestamps count as inside the range. Example: for a range from 10:00 to 10:30
            // played forward, a frame at 10:30:05 triggers the switch while one at 10:30:00 is
            // passed on; played backward, only frames before 10:00 trigger it.
            return timestmp > archiveData.EndFrame && archiveParams.IsForward ||
                   timestmp < archiveData.BeginFrame && !archiveParams.IsForward;
        }

        private bool RestoreSearch()
        {
            if (remoteArchive != null)
            {
                remoteArchive.Stop();
            }

            var newArchiveData = archiveParams.IsForward
                ? archiveProvider.GetNextDataByDate(archiveData)
                : archiveProvider.GetPrevDataByDate(archiveData);

            // The old receiver is already stopped at this point. Returning false leaves
            // archiveData on the old range.
            if (newArchiveData == null)
            {
                return false;
            }

            archiveData = newArchiveData;
            // Forward playback enters the new range at its BeginFrame and backward playback at its
            // EndFrame, so BuildSearchParams chooses a begin or end position search.
            CreateArchiveFramesReceiver(newArchiveData, archiveParams.IsForward ? newArchiveData.BeginFrame : newArchiveData.EndFrame);
            return true;
        }

        private void CreateArchiveFramesReceiver(ArchiveRange archiveData, DateTime firstFrame)
        {
            // OnFrameAvailable is passed as the receiver's sender, so every inner receiver reports
            // back to this controller.
            var params1 = new CallbackReceiverSettings(OnFrameAvailable);
            var params2 = archiveParamsProcessor.BuildSearchParams(archiveData, firstFrame);
            remoteArchive = archiveReceiver.CreateReceiver(params2, params1, channelId, user, serverUrls);
            remoteArchive.Start();
        }

        private void RaiseFrameAvaiable(ArchiveFrame frame)
        {
            var frameAvailableLocal = frameAvailable;
            // The frame is rewritten even when no handler is attached.
            var identifiedFrame = AddIndetificatorToFrame(frame);
            if (frameAvailableLocal != null)
            {
                frameAvailableLocal(identifiedFrame);
            }
        }

        private ArchiveFrame AddIndetificatorToFrame(ArchiveFrame frameWithReqId)
        {
            return archiveParamsProcessor.AttachChannelRef(frameWithReqId);
        }
    }

    internal class SearchParamsBuilder
    {
        private readonly ArchiveFramesReceiverParams oldParams;

        public SearchParamsBuilder(ArchiveFramesReceiverParams oldParams)
        {
            this.oldParams = oldParams;
        }

        /// <summary>
        /// Keeps the session, direction, speed and flags of the original request but targets the
        /// range's archive number, with Guid.Empty as source id. The search type depends on where
        /// the timestamp falls: equal to BeginFrame gives BeginPositionSearch, which wins for a
        /// zero-length range because it is checked first; equal to EndFrame gives
        /// EndPositionSearch; anything else gives CordSearch.
        /// </summary>
        public ArchiveFramesReceiverParams BuildSearchParams(ArchiveRange archiveData, DateTime frameTimemark)
        {
            var videoLink = new FrameLink(Guid.Empty, frameTimemark, null);
            var audioLink = new FrameLink(Guid.Empty, frameTimemark, null);
            SearchTypes searchType;
            if (frameTimemark == archiveData.BeginFrame)
            {
                searchType = SearchTypes.BeginPositionSearch;
            }
            else if (frameTimemark == archiveData.EndFrame)
            {
                searchType = SearchTypes.EndPositionSearch;
            }
            else
            {
                searchType = SearchTypes.CordSearch;
            }

            return new ArchiveFramesReceiverParams(
                oldParams.GroupId,
                archiveData.ArchiveNumber,
                videoLink,
                audioLink,
                oldParams.SessionId,
                oldParams.IsForward,
                oldParams.Speed,
                oldParams.CanSkipFrames,
                oldParams.ForceOnlyI,
                oldParams.ForceOnlyIfromDb,
                oldParams.OneVideoFrameOnly,
                searchType, oldParams.DisableOldArchive);
        }

        /// <summary>
        /// Example: for a range from 10:00 to 10:30, 09:55 becomes 10:00, 10:40 becomes 10:30 and
        /// 10:15 stays as is.
        /// </summary>
        public DateTime AdjustTimeMarker(ArchiveRange archiveData, DateTime timeMarker)
        {
            if (timeMarker < archiveData.BeginFrame)
                return archiveData.BeginFrame;
            if (timeMarker > archiveData.EndFrame)
                return archiveData.EndFrame;
            return timeMarker;
        }

        /// Обрабатываем данные для того чтобы в них затеслался идентификатор на источник изображения
        public ArchiveFrame AttachChannelRef(ArchiveFrame frameWithReqId)
        {
            if (frameWithReqId == null)
            {
                throw new ArgumentNullException("frameWithReqIdEx");
            }
            // Changes are made on the result of Clone. The video source id and the frame reference
            // both take the ChannelId of the original request, and the new FrameRef keeps the old
            // FrameWithDepends.
            ArchiveFrame result = frameWithReqId.Clone();

            if (result.VideoFrame != null)
            {
                result.VideoFrame.srcid = oldParams.ChannelId;
            }
            if (((IFrameWithRef)result).FrameRef != null)
            {
                var newFrameRef = new FrameRef(((IFrameWithRef)result).FrameRef.FrameWithDepends, oldParams.ChannelId);
                ((IFrameWithRef)result).FrameRef = newFrameRef;
            }

            return result;
        }
    }
}
