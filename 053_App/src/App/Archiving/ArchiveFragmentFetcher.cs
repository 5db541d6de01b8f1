/*
 * Collects video fragments for one channel and time range from every archive source that the
 * IServerInfoQuery lists for it, then returns them sorted and passed through
 * FragmentAnalyzer.TrimFragmentsToFirstFrames. GetOriginalFragments asks the query for the archive
 * keys. With exactly one key it fetches on the calling thread; otherwise it runs one long-running
 * task per key through FetchWorkItem. Every fetch goes through GetFragments, which consults
 * TestConnection, requests fragments with GetArchiveFragments and appends them to the shared
 * FetchContext results under its SyncRoot lock. A failure in one source is logged and only leaves
 * that source's fragments out of the result.
 */
extern alias rp055;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace App.Archiving {
    public class ArchiveFragmentFetcher : AppServices.FragmentProviderBase
    {
        private readonly IServerInfoQuery _remoteArchivesHelper;
        /// <summary>
        /// Throws ArgumentNullException on a null query, so later calls can use
        /// _remoteArchivesHelper without checks.
        /// </summary>
        public ArchiveFragmentFetcher(IServerInfoQuery remoteArchivesHelper)
        {
            if (remoteArchivesHelper == null)
            {
                throw new ArgumentNullException(nameof(remoteArchivesHelper));
            }
            this._remoteArchivesHelper = remoteArchivesHelper;
        }
        public System.Collections.Generic.List<Gardalor.Archiving.VideoFragment> GetOriginalFragments(System.Guid channelId, System.DateTime from, System.DateTime to, int quality, Gardalor.AuthInfo authInfo)
        {
            // One context is shared by all fetches of this call, and its Results list is only
            // written under SyncRoot.
            FetchContext context = new FetchContext();
            context.Owner = this;
            context.ArchiveId = channelId;
            context.From = from;
            context.To = to;
            context.ChannelIndex = quality;
            context.AuthInfo = authInfo;
            context.SyncRoot = new object();
            context.Results = new System.Collections.Generic.List<Gardalor.Archiving.VideoFragment>();
            System.Collections.Generic.List<ArchiveKey> serversInfo = this._remoteArchivesHelper.GetCameras(context.ArchiveId, context.AuthInfo);
            // With one key the fetch runs synchronously. Zero keys take the else branch, start no
            // task and leave Results empty.
            if (serversInfo.Count == 1)
            {
                this.GetFragments(context.ArchiveId, context.From, context.To, context.ChannelIndex, context.AuthInfo, System.Linq.Enumerable.First<ArchiveKey>(serversInfo), context.SyncRoot, context.Results);
            }
            else
            {
                System.Collections.Generic.List<Task> tasks = new System.Collections.Generic.List<Task>();
                foreach (ArchiveKey serverInfo in serversInfo)
                {
                    FetchWorkItem workItem = new FetchWorkItem();
                    workItem.State = context;
                    workItem.Query = serverInfo;
                    // LongRunning hints the scheduler to give each fetch its own thread, since
                    // each one blocks on a network request.
                    Task task = new Task(new Action(workItem.Run), TaskCreationOptions.LongRunning);
                    task.Start();
                    tasks.Add(task);
                }
                // Waits at most 60000 ms in total. Tasks still running after that keep going, but
                // fragments they add after the snapshot below is copied are not returned.
                Task.WaitAll(tasks.ToArray(), 60000);
            }
            // The lock keeps a late task from changing Results while it is copied, and sorting
            // works on the copy using VideoFragment's default ordering.
            lock (context.SyncRoot)
            {
                System.Collections.Generic.List<Gardalor.Archiving.VideoFragment> sortedFragments = context.Results.ToList<Gardalor.Archiving.VideoFragment>();
                sortedFragments.Sort();
                return FragmentAnalyzer.TrimFragmentsToFirstFrames(sortedFragments);
            }
        }
        /// <summary>
        /// Fetches one archive key and appends its fragments to the shared list under
        /// responseLocker. A true result from TestConnection skips the request and adds nothing.
        /// Connection errors and other exceptions are logged at debug level and swallowed so one
        /// source cannot stop the others; OutOfMemoryException is rethrown.
        /// </summary>
        private void GetFragments(System.Guid channelId, System.DateTime from, System.DateTime to, int quality, Gardalor.AuthInfo authInfo, ArchiveKey archiveKey, object responseLocker, System.Collections.Generic.List<Gardalor.Archiving.VideoFragment> resultFragments)
        {
            try
            {
                System.Collections.Generic.List<Gardalor.Archiving.VideoFragment> archiveFragments = this._remoteArchivesHelper.TestConnection(archiveKey.GetServerUrls(), authInfo) ? new System.Collections.Generic.List<Gardalor.Archiving.VideoFragment>() : this.GetArchiveFragments(channelId, from, to, quality, archiveKey.GetServerUrls(), archiveKey.GetArchiveType(), authInfo);
                lock (responseLocker)
                {
                    resultFragments.AddRange(archiveFragments);
                }
            }
            catch (Gardalor.ClientServer.ClientLib.ServerConnectionException)
            {
                AppServices.ErrorLogger.Debug("Network error when receiving fragments.");
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (Exception exception)
            {
                AppServices.ErrorLogger.Debug(exception, "An error occurred when receiving fragments.");
            }
        }
        private System.Collections.Generic.List<Gardalor.Archiving.VideoFragment> GetArchiveFragments(System.Guid channelId, System.DateTime from, System.DateTime to, int quality, Gardalor.ClientServer.ServerUrls serverUrls, Gardalor.NewArchive.ArchiveTypes archiveTypes, Gardalor.AuthInfo authInfo)
        {
            // The quality argument travels as MaxObjectsNum, and the request allows 30000 ms.
            rp055::ServerCore.GetFragmentsIntervalRequest getFragmentsIntervalRequest = new rp055::ServerCore.GetFragmentsIntervalRequest { ServerUrls = serverUrls, ChannelId = channelId, FromTime = from, ToTime = to, MaxObjectsNum = quality, ArchiveType = archiveTypes, AuthInfo = authInfo };
            getFragmentsIntervalRequest.TimeoutMs = 30000;
            using (AppServices.ArchiveConnection connection = new AppServices.ArchiveConnection(getFragmentsIntervalRequest))
            {
                // Only the first object from the connection is read, and anything that is not a
                // VideoFragment array, including null, yields an empty list. The using block
                // disposes the connection on both paths.
                Gardalor.Archiving.VideoFragment[] fragments = connection.GetNextObject() as Gardalor.Archiving.VideoFragment[];
                if (fragments != null)
                {
                    return fragments.ToList<Gardalor.Archiving.VideoFragment>();
                }
            }
            return new System.Collections.Generic.List<Gardalor.Archiving.VideoFragment>();
        }
        /// <summary>
        /// State shared by all fetches of one GetOriginalFragments call; ChannelIndex holds the
        /// quality value.
        /// </summary>
        private sealed class FetchContext
        {
            public ArchiveFragmentFetcher Owner;
            public Guid ArchiveId;
            public DateTime From;
            public DateTime To;
            public int ChannelIndex;
            public Gardalor.AuthInfo AuthInfo;
            public object SyncRoot;
            public System.Collections.Generic.List<Gardalor.Archiving.VideoFragment> Results;
        }
        /// <summary>
        /// Binds one archive key to the shared context so that Run can serve as a parameterless
        /// task action.
        /// </summary>
        private sealed class FetchWorkItem
        {
            public ArchiveKey Query;
            public FetchContext State;

            internal void Run()
            {
                this.State.Owner.GetFragments(this.State.ArchiveId, this.State.From, this.State.To, this.State.ChannelIndex, this.State.AuthInfo, this.Query, this.State.SyncRoot, this.State.Results);
            }
        }
    }
}
