/*
 * Serves archive intervals and video fragments for one episode, whose id is fixed at construction.
 * Both come from the server through an ArchiveEpisodeLoader built from the config reader and the
 * archive services. GetArchiveIntervalsAsync reports the whole episode span as one interval.
 * GetOriginalFragments runs the loader's fragment search synchronously and wraps each returned
 * span in a VideoFragment tied to the requested source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.ServerWeb.Interfaces.Auth;
using Gardalor.Util.TaskUtility;
using Gardalor.Util.ToStringCustomizing;
using AppServices;
using DeviceTypes;

namespace Gardalor.GUI.ArchiveEpisodes
{
    public class ArchiveEpisodeIntervalsProvider :
        IArchiveIntervalsProvider,
        IArchiveServerLocator,
        FragmentProviderBase
    {
        #region Private Fields

        /// <summary>
        /// Every request this instance makes is scoped to this single episode.
        /// </summary>
        private readonly long _episodeId;
        private readonly ArchiveEpisodeLoader _archiveEpisodeLoader;

        #endregion


        #region Ctor

        public ArchiveEpisodeIntervalsProvider(long episodeId, ICommonConfigReader commonConfigReader,
            ArchiveServices userAuthenticationService)
        {
            _episodeId = episodeId;
            _archiveEpisodeLoader = new ArchiveEpisodeLoader(commonConfigReader, userAuthenticationService);
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// The channels and time bounds are not used. The result holds at most one interval, the
        /// episode's full start-to-end span, with Guid.Empty as its channel.
        /// </summary>
        public async Task<List<ArchiveDateTimeInterval>> GetArchiveIntervalsAsync(List<Guid> channels,
            DateTime fromTimeUtc,
            DateTime toTimeUtc)
        {
            var intervals = new List<ArchiveDateTimeInterval>();

            var archiveEpisode = await _archiveEpisodeLoader.GetArchiveEpisodeFromServerAsync(_episodeId);
            // Id 0 is what the loader returns on a non-success status or a caught exception, so
            // that case yields an empty list.
            if (archiveEpisode.Id == 0)
            {
                return intervals;
            }

            var archiveDateTimeInterval = new ArchiveDateTimeInterval(archiveEpisode.StartTimeUtc, archiveEpisode.EndTimeUtc, Guid.Empty);
            intervals.Add(archiveDateTimeInterval);
            return intervals;
        }

        /// <summary>
        /// maxObjectsNum and authInfo are not used. Authorization comes from the loader's own
        /// session, and the time window is sent to the server as given.
        /// </summary>
        public List<VideoFragment> GetOriginalFragments(Guid srcId, DateTime fromTime, DateTime toTime,
            int maxObjectsNum, AuthInfo authInfo)
        {
            var fragments = new List<VideoFragment>();

            var requestInfo = new ArchiveEpisodeFragmentsRequestDto
            {
                EpisodeId = _episodeId,
                FromTimeUtc = fromTime,
                ToTimeUtc = toTime
            };

            // Runs the asynchronous search and uses its list directly, so the caller's thread
            // waits until the server replies.
            var archiveEpisodeFragments = TaskLauncher.RunTaskSynchronously(async () =>
            {
                return await _archiveEpisodeLoader.GetArchiveEpisodeFragmentsAsync(requestInfo);
            });

            if (!archiveEpisodeFragments.Any())
            {
                return fragments;
            }

            foreach (var archiveEpisodeFragment in archiveEpisodeFragments)
            {
                // Both frame links use the requested srcId, not an id from the server.
                var startFramelLink = new FrameLink(srcId, archiveEpisodeFragment.FromTimeUtc, null);
                var endFrameLink    = new FrameLink(srcId, archiveEpisodeFragment.ToTimeUtc, null);
                // Each fragment gets a fresh random id, so the same span gets a different id on
                // every call.
                var videoFragment   = new VideoFragment(Guid.NewGuid(), startFramelLink, endFrameLink);
                fragments.Add(videoFragment);
            }

            return fragments;
        }

        #endregion
    }
}
