using Gardalor;
using System;
using System.Linq;
using System.Collections.Generic;
using Gardalor.RealTimeFrameProviding;


// Controller of the channel archive event analyzers.
namespace App.Secrets
{
    // Keeps the analyzers of the main, backup and replication channels.
    internal class ChannelAnalyzerController : HostHelpers.ChannelAnalysersController, HostHelpers.IAnalyzerRegistry, PluginContracts.IAnalysisService
    {
        /// <summary>
        /// Read by CreateAnalyzer, so analyzers created later start with the flag last set by
        /// SetAllEnabled.
        /// </summary>
        public bool IsEnabled() => isEnabled;

        private void SetEnabled(bool value) => isEnabled = value;



        private bool isEnabled;
        private bool isInitialized;

        /// <summary>
        /// The three maps are keyed by channel id and hold at most one analyzer per channel each.
        /// Writes to them and the Start, Stop and Wait loops go through syncRoot.
        /// </summary>
        private readonly Dictionary<Guid, HostHelpers.ChannelAnalyser> mainAnalyzers;
        private readonly Dictionary<Guid, HostHelpers.ChannelAnalyser> backupAnalyzers;
        private readonly Dictionary<Guid, HostHelpers.ChannelAnalyser> replicationAnalyzers;

        private readonly object syncRoot = new object();

        private readonly HostHelpers.AnalyzerMode analyzerMode;
        private readonly Gardalor.Config.IMultiServerConfigReader multiServerConfigReader;
        private readonly Gardalor.Config.IChannelsConfigReader channelsConfigReader;
        private readonly HostHelpers.ArchiveAnalysisHub analysisHub;
        private ChannelAnalyserFactory analyserFactory;



        // Constructor of the controller.
        //
        // @param [IN] commonConfigReader - Reader of the common configuration.
        //
        // @param [IN] archiveEventsReaderFactory - Factory of the archive events reader.
        //
        // @param [IN] analyzerMode - Mode of the analyzers.
        //
        // @param [IN] analysisHost - Host of the analysis.
        public ChannelAnalyzerController(Gardalor.Config.ICommonConfigReader commonConfigReader,
            HostHelpers.IArchiveEventsReaderFactory archiveEventsReaderFactory, HostHelpers.AnalyzerMode analyzerMode,
            PluginContracts.AnalysisHost analysisHost)
        {
            // Null checks run before anything is created, so a bad argument leaves no half-built
            // reader or hub behind.
            if(commonConfigReader == null)
                throw new ArgumentNullException("commonConfigReader");

            if(archiveEventsReaderFactory == null)
                throw new ArgumentNullException("archiveEventsReaderFactory");

            this.analyzerMode = analyzerMode;
            // One events reader is created here and shared by the hub for every analyzer this
            // controller makes.
            var eventsReader = archiveEventsReaderFactory.CreateReader();



            this.mainAnalyzers = new Dictionary<Guid, HostHelpers.ChannelAnalyser>();
            this.backupAnalyzers = new Dictionary<Guid, HostHelpers.ChannelAnalyser>();
            this.replicationAnalyzers = new Dictionary<Guid, HostHelpers.ChannelAnalyser>();



            this.channelsConfigReader = new Gardalor.Config.ChannelsConfigReader(commonConfigReader);
            this.multiServerConfigReader = new Gardalor.Config.MultiServerConfigReader(commonConfigReader);

            var clock = new HostHelpers.ClockAdapter();
            var eventAdapter = new HostHelpers.AnalysisEventAdapter();
            // The hub is built once per controller and passed to the factory in Initialize, so all
            // analyzers share it.
            this.analysisHub = new HostHelpers.ArchiveAnalysisHub(commonConfigReader, eventsReader, clock, eventAdapter, analysisHost);
        }



        // Initializes the factory of the analyzers.
        //
        // @param [IN] archiveWriter - Writer of the archive.
        //
        // @param [IN] archiveSynchronizer - Synchronizer of the archive.
        //
        // @param [IN] replicationArchiveProvider - Provider of the replication archive.
        public void Initialize(HostHelpers.IArchiveWriter archiveWriter,
            HostHelpers.IArchiveSynchronizer archiveSynchronizer, Gardalor.ConfigProviding.IReplicationArchiveProvider replicationArchiveProvider)
        {
            // A second call is logged and ignored. Its arguments are not checked and the first
            // factory stays in use.
            if(this.isInitialized)
            {
                HostHelpers.AppLogger.Warn("Repeated initialization of the factory of the analizers in the controller of channel analyzers.");
                return;
            }

            if(archiveWriter == null)
                throw new ArgumentNullException("archiveWriter");

            if(archiveSynchronizer == null)
                throw new ArgumentNullException("archiveSynchronizing");

            if(replicationArchiveProvider == null)
                throw new ArgumentNullException("replicationArchiveProvider");

            // The factory exists only after this call. Until then CreateAnalyzer throws.
            analyserFactory = new ChannelAnalyserFactory(this.channelsConfigReader, analyzerMode, multiServerConfigReader, archiveWriter,
                archiveSynchronizer, replicationArchiveProvider, analysisHub);
            // Set last, so a throw from the null checks or the factory leaves the controller
            // uninitialized and Initialize can be retried.
            isInitialized = true;
        }





        // Creates the analyzer of a channel.
        //
        // @param [IN] channelId - Identifier of the channel.
        //
        // @param [IN] eventReceiver - Receiver of the server events.
        //
        // @param [IN] channelInServerType - Type of the channel on the server.
        public HostHelpers.ChannelAnalyser CreateAnalyzer(Guid channelId, ServerEventReceiver eventReceiver,
            Gardalor.Config.ChannelInServerType channelInServerType)
        {
            // An unknown channel throws before the factory is touched, so no analyzer is built for
            // it.
            ServerCore.ChannelFullConfig channelConfig = this.channelsConfigReader.FindChannelConfig(channelId);

            if(channelConfig == null)
                throw new ServerCore.ServerCoreException(string.Format("Channel {0} not found in the system.It is impossible to create analizer.", channelId));

            Gardalor.Config.SecChannel channel = channelConfig.ChDef;


            if(this.analyserFactory == null)
                throw new ServerCore.ServerCoreException("The factory of channel analysts was not initialized.");

            // The analyzer is created outside the lock. The current enabled flag is captured at
            // creation time.
            var analyser = analyserFactory.CreateAnalyser(channel, eventReceiver, channelInServerType, IsEnabled());
            // Replication analyzers return here, so each type goes into exactly one of the three
            // maps.
            if(channelInServerType == Gardalor.Config.ChannelInServerType.Replication)
            {
                lock(syncRoot)
                {
                    // An older analyzer for the same channel is stopped before it is overwritten,
                    // so it keeps no running work once its map entry is gone. The same instance is
                    // kept and not stopped.
                    if(replicationAnalyzers.ContainsKey(channel.Id) && (replicationAnalyzers[channel.Id] != analyser))
                    {
                        HostHelpers.AppLogger.Warn("The identifier of the channel is already present in the list of replication analyzers.Let's try to remove the old Analyser, if this is not added");

                        // Only Stop is called here, not StopAnalyzer, so there is no 60-second
                        // join or abort while the lock is held.
                        replicationAnalyzers[channel.Id].Stop();
                    }

                    // The indexer adds or replaces, so a duplicate channel id never throws.
                    replicationAnalyzers[channel.Id] = analyser;
                }

                return analyser;
            }

            if(channelInServerType == Gardalor.Config.ChannelInServerType.Reserved)
            {
                lock(syncRoot)
                {
                    if(backupAnalyzers.ContainsKey(channel.Id) && (backupAnalyzers[channel.Id] != analyser))
                    {
                        HostHelpers.AppLogger.Warn("The display of the backup analyzers already present the identifier of the channel added.Let's try to remove the old Analyser, if this is not added");

                        // Same replacement rule as for replication: stop the differing old
                        // analyzer, then overwrite.
                        backupAnalyzers[channel.Id].Stop();
                    }

                    backupAnalyzers[channel.Id] = analyser;
                }
            }
            else
            {
                // Every type other than Replication and Backup is stored as a main analyzer.
                lock(syncRoot)
                {
                    if(mainAnalyzers.ContainsKey(channel.Id) && (mainAnalyzers[channel.Id] != analyser))
                    {
                        HostHelpers.AppLogger.Warn("The list of analyzers already present the identifier of the added channel.Let's try to remove the old Analyser, if this is not added");

                        mainAnalyzers[channel.Id].Stop();
                    }

                    mainAnalyzers[channel.Id] = analyser;
                }
            }

            return analyser;
        }





        // Returns all analyzers of the archive events.
        public IReadOnlyCollection<HostHelpers.ChannelAnalyser> GetAllAnalyzers()
        {
            // A copied list is returned, so callers can enumerate it while the maps change under
            // the lock.
            lock(this.syncRoot)
                return new List<HostHelpers.ChannelAnalyser>(CollectAllAnalyzers()).AsReadOnly();
        }

        public IReadOnlyCollection<HostHelpers.ChannelAnalyser> GetMainAnalyzers()
        {
            lock(this.syncRoot)
                return new List<HostHelpers.ChannelAnalyser>(this.mainAnalyzers.Values).AsReadOnly();
        }

        public IReadOnlyCollection<HostHelpers.ChannelAnalyser> GetReplicationAnalyzers()
        {
            lock(this.syncRoot)
                return new List<HostHelpers.ChannelAnalyser>(this.replicationAnalyzers.Values).AsReadOnly();
        }

        public IReadOnlyCollection<HostHelpers.ChannelAnalyser> GetBackupAnalyzers()
        {
            lock(this.syncRoot)
                return new List<HostHelpers.ChannelAnalyser>(this.backupAnalyzers.Values).AsReadOnly();
        }





        // Checks for an analyzer of the channel on the main servers.
        //
        // @param [IN] channelId - Identifier of the channel.
        //
        // @return Presence flag.
        public bool HasMainAnalyzer(Guid channelId)
        {
            lock(this.syncRoot)
                return this.mainAnalyzers.ContainsKey(channelId);
        }

        // Checks for an analyzer of the channel on the replication servers.
        //
        // @param [IN] channelId - Identifier of the channel.
        //
        // @return Presence flag.
        public bool HasReplicationAnalyzer(Guid channelId)
        {
            lock(this.syncRoot)
                return this.replicationAnalyzers.ContainsKey(channelId);
        }

        // Checks for an analyzer of the channel on the backup servers.
        //
        // @param [IN] channelId - Identifier of the channel.
        //
        // @return Presence flag.
        public bool HasBackupAnalyzer(Guid channelId)
        {
            lock(this.syncRoot)
                return this.backupAnalyzers.ContainsKey(channelId);
        }





        // Always reports the analyzer of the channel as not active.
        public bool IsAnalyzerActive(Guid channelId)
        {
            // The channel id is not used, and the result never depends on the maps.
            return false;
        }




        // Returns the analyzer of the channel on the main servers.
        //
        // @param [IN] channelId - Identifier of the channel.
        //
        // @return Analyzer.
        public HostHelpers.ChannelAnalyser GetMainAnalyzer(Guid channelId)
        {
            // A missing channel throws instead of returning null. FindAnalyzer is the variant that
            // returns null.
            if(!this.mainAnalyzers.ContainsKey(channelId))
                throw new ServerCore.ServerCoreException(string.Format("Not found analizer {0}.", channelId));

            return this.mainAnalyzers[channelId];
        }

        // Returns the analyzer of the channel on the replication servers.
        //
        // @param [IN] channelId - Identifier of the channel.
        //
        // @return Analyzer.
        public HostHelpers.ChannelAnalyser GetReplicationAnalyzer(Guid channelId)
        {
            if(!replicationAnalyzers.ContainsKey(channelId))
                throw new ServerCore.ServerCoreException(string.Format("Not found analizer {0}.", channelId));

            return this.replicationAnalyzers[channelId];
        }
        
        // Returns the analyzer of the channel on the backup servers.
        //
        // @param [IN] channelId - Identifier of the channel.
        //
        // @return Analyzer.
        public HostHelpers.ChannelAnalyser GetBackupAnalyzer(Guid channelId)
        {
            if(!this.backupAnalyzers.ContainsKey(channelId))
                throw new ServerCore.ServerCoreException(string.Format("Not found analizer {0}.", channelId));

            return this.backupAnalyzers[channelId];
        }





        // Finds the analyzer of the channel.
        //
        // @param [IN] channelId - Identifier of the channel.
        //
        // @param [IN] searchMain - Search among the analyzers of the main servers.
        //
        // @param [IN] searchBackup - Search among the analyzers of the backup servers.
        //
        // @param [IN] searchReplication - Search among the analyzers of the replication servers.
        //
        // @return Found analyzer or null.
        public HostHelpers.ChannelAnalyser FindAnalyzer(Guid channelId, bool searchMain = true, bool searchBackup = false, bool searchReplication = false)
        {
            // The search order is main, then replication, then backup, whatever the parameter
            // order. The first hit wins.
            HostHelpers.ChannelAnalyser analyser = null;
            if(searchMain)
            {
                // A linear scan over the pairs. Each map holds at most one entry per id, so
                // FirstOrDefault returns that entry or null.
                analyser = mainAnalyzers.Where((KeyValuePair<Guid, HostHelpers.ChannelAnalyser> pair) => {
                    return pair.Key == channelId;
                }).Select((KeyValuePair<Guid, HostHelpers.ChannelAnalyser> pair) => {
                    return pair.Value;
                }).FirstOrDefault();
            }


            if(analyser != null)
                return analyser;

            if(searchReplication)
            {
                analyser = replicationAnalyzers.Where((KeyValuePair<Guid, HostHelpers.ChannelAnalyser> pair) => {
                    return pair.Key == channelId;
                }).Select((KeyValuePair<Guid, HostHelpers.ChannelAnalyser> pair) => {
                    return pair.Value;
                }).FirstOrDefault();
            }


            if(analyser != null)
                 return analyser;

            // Backup is searched only when nothing was found earlier. With the default arguments
            // only main is searched.
            if(searchBackup)
            {
                analyser = backupAnalyzers.Where((KeyValuePair<Guid, HostHelpers.ChannelAnalyser> pair) => {
                    return pair.Key == channelId;
                }).Select((KeyValuePair<Guid, HostHelpers.ChannelAnalyser> pair) => {
                    return pair.Value;
                }).FirstOrDefault();
            }


            return analyser;
        }





        // Sets the enabled flag of all analyzers.
        //
        // @param [IN] value - New value of the flag.
        public void SetAllEnabled(bool value)
        {
            // The controller flag is set before the existing analyzers are updated, so analyzers
            // created in between also get the new value.
            SetEnabled(value);
            lock(this.syncRoot)
                foreach(var analyser in CollectAllAnalyzers())
                    analyser.Settings.Enabled = value;
        }

        // Starts all analyzers.
        public void StartAll()
        {
            // Analyzers are started in the order main, backup, replication, as built by
            // CollectAllAnalyzers.
            lock(this.syncRoot)
                foreach(var analyser in this.CollectAllAnalyzers())
                    analyser.Start();
        }

        // Starts the analyzers of the main servers.
        public void StartMainAnalyzers()
        {
            lock(this.syncRoot)
                foreach(var analyser in this.mainAnalyzers.Values)
                    analyser.Start();
        }

        // Starts the analyzers of the backup servers.
        public void StartBackupAnalyzers()
        {
            lock(this.syncRoot)
                foreach(var analyser in this.backupAnalyzers.Values)
                    analyser.Start();
        }

        // Starts the analyzers of the replication servers.
        public void StartReplicationAnalyzers()
        {
            lock(this.syncRoot)
                foreach(var analyser in this.replicationAnalyzers.Values)
                    analyser.Start();
        }





        // Stops the analyzer of the channel on the main servers.
        //
        // @param [IN] channelId - Identifier of the channel.
        public void StopMainAnalyzer(Guid channelId)
        {
            // The check, stop and removal happen under one lock, so no other thread sees a stopped
            // analyzer still in the map.
            lock(this.syncRoot)
            {
                if(!this.mainAnalyzers.ContainsKey(channelId))
                    throw new ServerCore.ServerCoreException(string.Format("Not found analizer {0} To stop.", channelId));

                // This can block for up to 60 seconds inside the lock before the abort. Other
                // calls that need syncRoot wait that long too.
                StopAnalyzer(this.mainAnalyzers[channelId]);
                // Removed only after it has stopped or been aborted. A missing id throws and
                // changes nothing.
                this.mainAnalyzers.Remove(channelId);
            }
        }

        // Stops the analyzer of the channel on the backup servers.
        //
        // @param [IN] channelId - Identifier of the channel.
        public void StopBackupAnalyzer(Guid channelId)
        {
            lock(this.syncRoot)
            {
                if(!this.backupAnalyzers.ContainsKey(channelId))
                    throw new ServerCore.ServerCoreException(string.Format("Not found analizer {0} To stop.", channelId));

                StopAnalyzer(this.backupAnalyzers[channelId]);
                this.backupAnalyzers.Remove(channelId);
            }
        }

        // Stops the analyzer of the channel on the replication servers.
        //
        // @param [IN] channelId - Identifier of the channel.
        public void StopReplicationAnalyzer(Guid channelId)
        {
            lock(this.syncRoot)
            {
                if(!this.replicationAnalyzers.ContainsKey(channelId))
                    throw new ServerCore.ServerCoreException(string.Format("Not found analizer {0} To stop.", channelId));

                StopAnalyzer(this.replicationAnalyzers[channelId]);
                this.replicationAnalyzers.Remove(channelId);
            }
        }





        // Stops the analyzers of the main servers.
        public void StopMainAnalyzers()
        {
            lock(this.syncRoot)
            {
                // Stops run one after another, so N hung analyzers can hold the lock for up to N ×
                // 60 seconds.
                foreach(var analyser in mainAnalyzers.Values)
                    this.StopAnalyzer(analyser);

                // Cleared only after every analyzer has been stopped. If StopAnalyzer throws, the
                // map is left unchanged.
                this.mainAnalyzers.Clear();
            }
        }

        // Stops the analyzers of the backup servers.
        public void StopBackupAnalyzers()
        {
            lock(this.syncRoot)
            {
                foreach(var analyser in this.backupAnalyzers.Values)
                    StopAnalyzer(analyser);

                this.backupAnalyzers.Clear();
            }
        }

        // Stops the analyzers of the replication servers.
        public void StopReplicationAnalyzers()
        {
            lock(this.syncRoot)
            {
                foreach(var analyser in this.replicationAnalyzers.Values)
                    this.StopAnalyzer(analyser);

                this.replicationAnalyzers.Clear();
            }
        }

        // Waits for all analyzers.
        //
        // @param [IN] timeout - Total timeout in milliseconds.
        public void WaitForAllAnalyzers(int timeout)
        {
            // The timeout is shared by all analyzers, not given to each. For example, with timeout
            // 5000, if the first join takes 3000 ms the next gets at most 2000 ms.
            int deadline = Environment.TickCount + timeout;

            lock(this.syncRoot)
                foreach(var analyser in this.CollectAllAnalyzers())
                {
                    // Unchecked int subtraction stays correct when TickCount wraps past
                    // int.MaxValue, as long as the timeout is under about 24.8 days.
                    int remaining = deadline - Environment.TickCount;
                    // Once the deadline has passed, the rest are skipped instead of being joined
                    // with zero or a negative value.
                    if(remaining > 0)
                        analyser.Join(remaining);
                }
        }





        // Starts the replication of the channel analyzer.
        //
        // @param [IN] channelId - Identifier of the channel.
        public void StartReplicationAnalyzer(Guid channelId)
        {
            lock(this.syncRoot)
            {
                if(!this.replicationAnalyzers.ContainsKey(channelId))
                    throw new ServerCore.ServerCoreException($"Not Found Analizer for Channel {channelId} - It is not possible to launch replication Channel Analizer.");

                // This only starts replication on an existing analyzer. It does not create one. A
                // missing channel throws.
                replicationAnalyzers[channelId].StartReplication();
            }
        }







        // Collects all analyzers.
        private List<HostHelpers.ChannelAnalyser> CollectAllAnalyzers()
        {
            // Returns a new list in the order main, backup, replication. The callers here hold
            // syncRoot while it is built.
            List<HostHelpers.ChannelAnalyser> l = new List<HostHelpers.ChannelAnalyser>(this.mainAnalyzers.Values);
            l.AddRange(this.backupAnalyzers.Values);
            l.AddRange(this.replicationAnalyzers.Values);

            return l;
        }

        // Stops the analyzer, aborting it when it does not finish in time.
        //
        // @param [IN] analyser - Analyzer of the archive events.
        private void StopAnalyzer(HostHelpers.ChannelAnalyser analyser)
        {
            // Join waits up to 60 000 ms (60 × 1000). Abort is called only when Join returns
            // false, meaning it did not finish in time.
            analyser.Stop();
            if(!analyser.Join(60 * 1000))
                analyser.Abort();
        }
    }
}
