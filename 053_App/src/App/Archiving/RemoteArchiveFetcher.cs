/*
 * Fetches coarse fragment lists for several candidate archives in parallel and returns one
 * snapshot per archive. MatchRecordings starts a long-running task for each key that calls
 * GetFragmentPack, collects the results under a shared lock and waits up to 30 seconds. Keys still
 * without an answer by then get an empty snapshot flagged true. GetFragmentPack sends one request
 * with a 10-second timeout and turns the returned video fragments into RecordFragment ranges,
 * flagging the snapshot false only when fragments came back.
 */
extern alias rp055;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.ClientServer.ClientLib;
using Gardalor.NewArchive;
using GetFragmentsRudeRequest = rp055::ServerCore.GetFragmentsRudeRequest;

namespace App.Archiving
{
    internal class RemoteArchiveFetcher : IRecordingMatcher
    {
        private readonly IServerInfoQuery remoteArchivesHelper;

        public RemoteArchiveFetcher(IServerInfoQuery remoteArchivesHelper)
        {
            if (remoteArchivesHelper == null)
                throw new ArgumentNullException("remoteArchivesHelper");

            this.remoteArchivesHelper = remoteArchivesHelper;
        }

        public List<ArchiveSnapshot> MatchRecordings(ArchiveMarker playbackParams, List<ArchiveKey> remoteArchiveInfos)
        {
            object syncRoot = new object();
            List<ArchiveSnapshot> results = new List<ArchiveSnapshot>();
            List<Task> tasks = new List<Task>();

            foreach (ArchiveKey remoteArchiveInfo in remoteArchiveInfos)
            {
                // Each key gets its own long-running task so slow servers do not hold up the
                // others; results arrive in completion order, not key order.
                Task task = new Task(() =>
                {
                    ArchiveSnapshot response = GetFragmentPack(playbackParams, remoteArchiveInfo);
                    lock (syncRoot)
                    {
                        results.Add(response);
                    }
                }, TaskCreationOptions.LongRunning);
                task.Start();
                tasks.Add(task);
            }

            // The wait returns after 30000 ms even if some tasks are still running, and those
            // tasks continue in the background.
            Task.WaitAll(tasks.ToArray(), 30000);

            lock (syncRoot)
            {
                // Copying under the lock means answers that arrive after the timeout go only into
                // results, not into the returned list.
                List<ArchiveSnapshot> responses = results.ToList();
                foreach (ArchiveKey remoteArchiveInfo in remoteArchiveInfos)
                {
                    // Answers are matched by server URLs alone, so a key counts as answered when
                    // any answer carries equal URLs.
                    if (responses.Find(response => object.Equals(response.GetArchiveInfo().GetServerUrls(), remoteArchiveInfo.GetServerUrls())) == null)
                        responses.Add(new ArchiveSnapshot(remoteArchiveInfo, new List<RecordFragment>(), true));
                }
                return responses;
            }
        }

        private ArchiveSnapshot GetFragmentPack(ArchiveMarker playbackParams, ArchiveKey remoteArchiveInfo)
        {
            List<RecordFragment> fragmentList = new List<RecordFragment>();
            // Stays true unless fragments were received, and is passed to ArchiveSnapshot together
            // with the list.
            bool money = true;

            try
            {
                // The request is built only when TestConnection returns false for the key's URLs
                // and auth.
                if (!remoteArchivesHelper.TestConnection(remoteArchiveInfo.GetServerUrls(), remoteArchiveInfo.GetAuth()))
                {
                    var request = new GetFragmentsRudeRequest { ServerUrls = remoteArchiveInfo.GetServerUrls(), ChannelId = playbackParams.GetId(), ArchiveType = remoteArchiveInfo.GetArchiveType(),
                        MediaType = MediaTypes.Video, QueryTimeUtc = playbackParams.GetTimestamp(), AuthInfo = remoteArchiveInfo.GetAuth() };
                    request.TimeoutMs = 10000;
                    using (var receiver = new ServerRequestHelpers.ServerRequestExecutor(request))
                    {
                        // Any reply that is not a VideoFragment array leaves the list empty and
                        // money true.
                        var videoFragments = receiver.GetNextObject() as VideoFragment[];
                        if (videoFragments != null)
                        {
                            IEnumerable<RecordFragment> fragments = getFragments(videoFragments);

                            fragmentList.AddRange(fragments);
                            money = false;
                        }
                    }
                }
            }
            catch (ServerConnectionException)
            {
                ServerRequestHelpers.Logger.Verbose("Network error when receiving gross fragments");
            }
            catch (OutOfMemoryException)
            {
                // Out-of-memory is rethrown; other errors are only logged, and the key gets an
                // empty snapshot.
                throw;
            }
            catch (Exception ex)
            {
                ServerRequestHelpers.Logger.Exception(ex, "Not a successful attempt to request rough fragments of video archive to the server");
            }

            return new ArchiveSnapshot(remoteArchiveInfo, fragmentList, money);
        }



        private static IEnumerable<RecordFragment> getFragments(IEnumerable<VideoFragment> list)
        {
            List<RecordFragment> resultList = new List<RecordFragment>();
            foreach (VideoFragment fragmentDepot_e in list)
            {
                // From each server fragment only the begin and end timestamps and the fragment
                // type are kept.
                DateTime begDate = fragmentDepot_e.begLink.Timestmp;
                DateTime endDate = fragmentDepot_e.endLink.Timestmp;
                resultList.Add(new RecordFragment(begDate, endDate, fragmentDepot_e.FragmentType));
            }
            return resultList;
        }
    }
}
