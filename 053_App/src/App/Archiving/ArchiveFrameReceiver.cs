/*
 * Acts as the entry point for archive playback. It builds a RemoteArchiveFetcher wrapped in an
 * ArchiveSeeker, then forwards playback starts, frame timestamps, direction reloads and resume
 * requests to that seeker. The seeker reports its choice synchronously through the Recorded event,
 * whose handler stores the archive type, server URLs and start time and raises the pending flag,
 * while the Started event lowers that flag. Callers poll HasPendingArchive, read the selected
 * values through the getters and then call ClearActiveArchive so the same choice is not acted on
 * twice.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Frames.Video;
using Gardalor.NewArchive;

namespace App.Archiving
{
    /// <summary>
    /// Фасадd для получения архивных кадров
    /// </summary>
    internal class ArchiveFrameReceiver
    {
        /// <summary>
        /// Selection state is written only by the seeker's event handlers; these values keep the
        /// last chosen archive even after the pending flag is cleared.
        /// </summary>
        private DateTime currPlaybackTime;
        private ArchiveTypes currType;
        private ServerUrls currServerUrls;
        /// <summary>
        /// Raised when the seeker has chosen an archive to load from; lowered by
        /// StartArchivePlayback, by the seeker's Started event and by ClearActiveArchive.
        /// </summary>
        private bool stopMediaStreaming;


        private readonly IArchiveEvents internalFramesLoader;
        private readonly IServerInfoQuery remoteArchivesHelper;


        public ArchiveFrameReceiver(IServerInfoQuery remoteArchivesHelper)
        {
            if (remoteArchivesHelper == null)
                throw new ArgumentNullException("remoteArchivesHelper");

            // The fetcher queries each candidate archive for fragments, and the seeker uses those
            // answers to choose and switch archives.
            IRecordingMatcher recordingMatcher = new RemoteArchiveFetcher(remoteArchivesHelper);
            internalFramesLoader = new ArchiveSeeker(recordingMatcher);

            this.remoteArchivesHelper = remoteArchivesHelper;
            // Because of this subscription, every selection the seeker makes, including ones
            // triggered later by frame timestamps, updates this object's state.
            internalFramesLoader.Recorded += start_On_NextFramesLoadingBegin_Happened;
            internalFramesLoader.Started += start_On_FramesLoadingBegin_Happened;
        }


        public DateTime GetSelectedTime()
        {
            return currPlaybackTime;
        }

        public ArchiveTypes GetSelectedArchiveType()
        {
            return currType;
        }

        public ServerUrls GetSelectedServerUrls()
        {
            return currServerUrls;
        }


        public bool HasPendingArchive()
        {
            return stopMediaStreaming;
        }


        public void ClearActiveArchive()
        {
            stopMediaStreaming = false;
        }


        /// <summary>
        /// Обновляется для определения смены режима назад-вперед
        /// </summary>
        public void OnFrameReceived(RawVideoFrame frame)
        {
            if (frame == null)
                throw new ArgumentNullException("frame");

            // Each frame timestamp goes to the seeker, which compares it with the previous one and
            // may switch archives when playback jumps further than its tolerance.
            internalFramesLoader.PurgeBefore(frame.TimeStamp);
        }

        public void FlushFragments()
        {
            internalFramesLoader.RebootLoadingForPlaybackDirection();
        }

        public void ContinuePlayback()
        {
            internalFramesLoader.Close();
        }


        /// <summary>
        /// Запускает загрузку кадров видеоархива
        /// </summary>
        /// <param name="receiverParams">Параметры загрузки кадров </param>
        public void StartArchivePlayback(ArchiveFramesReceiverParams receiverParams, ServerUrls serverUrls, AuthInfo auth)
        {
            if (receiverParams == null)
                throw new ArgumentNullException("archiveFramesReceiverParams");

            // Cleared before loading, so the flag ends up set only if the seeker makes a selection
            // during this call and raises Recorded synchronously.
            stopMediaStreaming = false;

            List<ArchiveKey> remoteArchiveInfos;
            // With explicit URLs, two candidate keys for the same server are built, a Main and a
            // NewCompressed archive; otherwise the candidates come from the helper's camera lookup
            // for the channel.
            if (!ServerUrlsExtensions.IsUrlsNullOrEmpty(serverUrls))
            {
                remoteArchiveInfos = new List<ArchiveKey>();
                ArchiveKey remoteArchiveInfoMain = new ArchiveKey(serverUrls, ArchiveTypes.Main, auth, 0, 120);
                ArchiveKey remoteArchiveInfoGross = new ArchiveKey(serverUrls, ArchiveTypes.NewCompressed, auth, 20, 120);
                remoteArchiveInfos.Add(remoteArchiveInfoMain);
                remoteArchiveInfos.Add(remoteArchiveInfoGross);
            }
            else
            {
                remoteArchiveInfos = remoteArchivesHelper.GetCameras(receiverParams.ChannelId, auth);
            }

            // With no candidates the seeker is not called and no event fires, so the pending flag
            // stays false.
            if (remoteArchiveInfos.Count == 0)
                return;

            writeLogInfoAboutFoundRemoteArchives(remoteArchiveInfos);

            ArchiveMarker playbackParams = new ArchiveMarker(receiverParams.ChannelId,
                                                               receiverParams.VideoLink.Timestmp, receiverParams.IsForward);
            internalFramesLoader.ArchiveRecords(playbackParams, remoteArchiveInfos);
        }



        private void start_On_NextFramesLoadingBegin_Happened(ArchiveKey remoteArchiveInfo, ArchiveMarker playbackParams)
        {
            currType = remoteArchiveInfo.GetArchiveType();
            currServerUrls = remoteArchiveInfo.GetServerUrls();
            currPlaybackTime = playbackParams.GetTimestamp();
            stopMediaStreaming = true;
        }


        private void start_On_FramesLoadingBegin_Happened()
        {
            stopMediaStreaming = false;
        }


        private static void writeLogInfoAboutFoundRemoteArchives(IEnumerable<ArchiveKey> remoteArchiveInfos)
        {
            StringBuilder builder = new StringBuilder("Found archives: ");
            foreach (ArchiveKey remoteArchiveInfo in remoteArchiveInfos)
            {
                // A key without server URLs is logged with an empty URL, and the prior field shows
                // the key's channel id.
                string url = remoteArchiveInfo.GetServerUrls() == null ? string.Empty : remoteArchiveInfo.GetServerUrls().ToString();
                builder.AppendFormat("urls={0},type={1}, prior={2}; ",
                                     url, remoteArchiveInfo.GetArchiveType(), remoteArchiveInfo.GetChannelId());
            }

            ArchiveServerResolver.Log.Verbose(builder.ToString());
        }
    }
}
