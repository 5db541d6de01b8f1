/*
 * Turns a channel id into the list of archive sources to query, and decides for a server address
 * whether a source should be skipped or offers the NewCompressed archive. GetCameras reads the
 * channel bindings from the channels config. It then resolves the main, replication, reserved and
 * previous servers through the config's server resolver and builds one ArchiveKey per archive type
 * that each server may offer. TestConnection and SupportsNewCompressed both match a server's URLs
 * against the archive servers in the ArchiveServerStore, whose addresses come from the
 * multi-server config. Until the startup period checked by InitialPeriodPassed has elapsed, they
 * return fixed answers, false and true, using a static flag shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;

namespace App.Archiving
{
    internal class ArchiveServerResolver : IServerInfoQuery, DeviceTypes.IArchiveServerLocator
    {
        /// <summary>
        /// Static and one-way: once set, it stays true for the process and the elapsed-time check
        /// stops running.
        /// </summary>
        private static bool _initialPeriodPassed;

        private readonly AppServices.ArchiveServerStore _archiveServerStore;

        private readonly IChannelsConfigReader _channelsConfig;

        private readonly Gardalor.Config.IMultiServerConfigReader _multiServerConfig;

        private static DeviceTypes.Logger _log;

        public static DeviceTypes.Logger Log
        {
            get
            {
                // Created on first access and cached in _log for later calls.
                return ArchiveServerResolver._log ?? (ArchiveServerResolver._log = AppServices.ErrorLogger.GetLogger("RemoteArchives"));
            }
        }
        /// <summary>
        /// GetCameras returns an empty list when the channels config is null, while the store and
        /// the multi-server config are used without checks.
        /// </summary>
        public ArchiveServerResolver(AppServices.ArchiveServerStore archiveServerStore, IChannelsConfigReader channelsConfig, Gardalor.Config.IMultiServerConfigReader multiServerConfig)
        {
            this._archiveServerStore = archiveServerStore;
            this._channelsConfig = channelsConfig;
            this._multiServerConfig = multiServerConfig;
        }
        /// <summary>
        /// Builds the ordered key list: the main server's Main archive, then NewCompressed and
        /// Snapshots when available, then the replication, reserved and previous servers. It
        /// returns an empty list when the config, the channel or its main server is missing. A
        /// missing replication or reserved server is skipped, and a missing previous server ends
        /// the method with the keys gathered so far. Example after the startup period: a channel
        /// with snapshots, a replication binding and no NewCompressed support yields Main,
        /// Snapshots and the replication Main key.
        /// </summary>
        public List<ArchiveKey> GetCameras(Guid channelId, Gardalor.AuthInfo authInfo)
        {
            List<ArchiveKey> list = new List<ArchiveKey>();
            if (this._channelsConfig == null)
            {
                return list;
            }
            ServerCore.ChannelFullConfig channelFullConfig = this._channelsConfig.FindChannelConfig(channelId);
            if (channelFullConfig is null)
            {
                return list;
            }
            Gardalor.Config.SecChannel chDef = this._channelsConfig.FindChannelConfig(channelId).ChDef;
            Guid replicationServerId = channelFullConfig.Bindings.ReplicationServerId;
            Guid reservedServerId = channelFullConfig.Bindings.ReservedServerId;
            Gardalor.Config.ConfigProviding.IServerForChannelResolver serverForChannelResolver = this._channelsConfig.ServerForChannelResolver;
            Gardalor.Config.SecServer secServer = serverForChannelResolver.FindServerByChannel(channelId);
            if (secServer is null)
            {
                return list;
            }
            // Snapshot support comes from the channel definition and the protocol from the
            // session, and every server's URLs below are taken for that same protocol.
            bool hasSnapshot = AppServices.ChannelRules.IsSnapshotSupported(chDef);
            Gardalor.Network.NetworkProtocol protocol = AppServices.AppSession.GetNetworkProtocol();
            Gardalor.ClientServer.ServerUrls serverUrls = secServer.GetServerUrls(protocol);
            list.Add(new ArchiveKey(serverUrls, Gardalor.NewArchive.ArchiveTypes.Main, authInfo, 0, 120));
            if (this.SupportsNewCompressed(serverUrls, authInfo))
            {
                list.Add(new ArchiveKey(serverUrls, Gardalor.NewArchive.ArchiveTypes.NewCompressed, authInfo, 5, 15));
            }
            if (hasSnapshot)
            {
                list.Add(new ArchiveKey(serverUrls, Gardalor.NewArchive.ArchiveTypes.Snapshots, authInfo, -10, 15));
            }
            // Guid.Empty means there is no replication binding. The server lookup can still return
            // null, and then no key is added.
            if (replicationServerId != Guid.Empty)
            {
                Gardalor.Config.SecServer replicationServer = serverForChannelResolver.FindReplicationServerByChannel(channelId);
                if (replicationServer is object)
                {
                    Gardalor.ClientServer.ServerUrls replicationServerUrls = replicationServer.GetServerUrls(protocol);
                    list.Add(new ArchiveKey(replicationServerUrls, Gardalor.NewArchive.ArchiveTypes.Main, authInfo, 20, 120));
                    if (this.SupportsNewCompressed(replicationServerUrls, authInfo))
                    {
                        list.Add(new ArchiveKey(replicationServerUrls, Gardalor.NewArchive.ArchiveTypes.NewCompressed, authInfo, 25, 120));
                    }
                }
            }
            if (reservedServerId != Guid.Empty)
            {
                Gardalor.Config.SecServer reservedServer = serverForChannelResolver.FindReservingServerByChannel(channelId);
                if (reservedServer is object)
                {
                    Gardalor.ClientServer.ServerUrls reservedServerUrls = reservedServer.GetServerUrls(protocol);
                    list.Add(new ArchiveKey(reservedServerUrls, Gardalor.NewArchive.ArchiveTypes.Reserved, authInfo, 30, 15));
                    if (this.SupportsNewCompressed(reservedServerUrls, authInfo))
                    {
                        list.Add(new ArchiveKey(reservedServerUrls, Gardalor.NewArchive.ArchiveTypes.NewCompressed, authInfo, 35, 15));
                    }
                }
            }
            // Unlike the replication and reserved branches, the previous server is looked up by
            // its id and only its Main archive is added.
            if (channelFullConfig.Bindings.PreviousServerId != Guid.Empty)
            {
                Gardalor.Config.SecServer previousServer = serverForChannelResolver.FindServer(channelFullConfig.Bindings.PreviousServerId);
                if (previousServer is null)
                {
                    return list;
                }
                Gardalor.ClientServer.ServerUrls previousServerUrls = previousServer.GetServerUrls(protocol);
                list.Add(new ArchiveKey(previousServerUrls, Gardalor.NewArchive.ArchiveTypes.Main, authInfo, 0, 15));
            }
            return list;
        }
        /// <summary>
        /// A true result makes ArchiveFragmentFetcher skip the source. Before the startup period
        /// ends this returns false, so every source is queried. After that, without a multi-server
        /// config it returns true. Otherwise it scans the stored archive servers. A server whose
        /// configured URLs equal serverUrls decides by whether its stored info is null. A non-null
        /// info whose own ServerUrls match gives false, and so does one whose ServerUrl equals the
        /// local URL when those ServerUrls are empty. No match gives true.
        /// </summary>
        public bool TestConnection(Gardalor.ClientServer.ServerUrls serverUrls, Gardalor.AuthInfo authInfo)
        {
            if (!this.InitialPeriodPassed())
            {
                return false;
            }
            if (this._multiServerConfig.ConfigExists)
            {
                foreach (KeyValuePair<Guid, Gardalor.Archiving.ArchiveServerInfo> archiveInfo in this._archiveServerStore.GetArchiveServers())
                {
                    Guid archiveId = archiveInfo.Key;
                    // Starts as empty URLs, so a failing config lookup counts as no configured
                    // address instead of ending the scan.
                    Gardalor.ClientServer.ServerUrls archiveServerUrls = new Gardalor.ClientServer.ServerUrls(string.Empty, string.Empty);
                    try
                    {
                        archiveServerUrls = this._multiServerConfig.GetServerUrls(archiveId);
                    }
                    catch (Exception)
                    {
                    }
                    // Configured URLs are checked before the stored info's own URLs, so an entry
                    // that matches on both returns through this branch.
                    if (!Gardalor.ClientServer.ServerUrlsExtensions.IsUrlsNullOrEmpty(archiveServerUrls) && archiveServerUrls.Equals(serverUrls))
                    {
                        Gardalor.Archiving.ArchiveServerInfo value = archiveInfo.Value;
                        return value is null;
                    }
                    if (archiveInfo.Value is object)
                    {
                        if (!Gardalor.ClientServer.ServerUrlsExtensions.IsUrlsNullOrEmpty(archiveInfo.Value.ServerUrls))
                        {
                            if (archiveInfo.Value.ServerUrls.Equals(serverUrls))
                            {
                                return false;
                            }
                        }
                        else if (archiveInfo.Value.ServerUrl == serverUrls.LocalUrl)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Shared by TestConnection and SupportsNewCompressed. It checks
        /// AppServices.TimeHelper.IsElapsed against _startTickCount, taken once at type
        /// initialization, with a 120000 interval. After the first success the static flag
        /// short-circuits the check.
        /// </summary>
        private bool InitialPeriodPassed()
        {
            if (ArchiveServerResolver._initialPeriodPassed)
            {
                return true;
            }
            if (AppServices.TimeHelper.IsElapsed(ArchiveServerResolver._startTickCount, 120000.0))
            {
                ArchiveServerResolver._initialPeriodPassed = true;
            }
            return ArchiveServerResolver._initialPeriodPassed;
        }
        /// <summary>
        /// During the startup period this answers true for every server, so GetCameras adds
        /// NewCompressed keys unconditionally. After that it is true only when a stored server
        /// whose configured URLs equal serverUrls has info listing NewCompressed among its
        /// AvailableArchiveTypes. A matching entry with null info returns false at once, a matching
        /// entry without NewCompressed lets the scan continue, and no match gives false.
        /// </summary>
        private bool SupportsNewCompressed(Gardalor.ClientServer.ServerUrls serverUrls, Gardalor.AuthInfo authInfo)
        {
            if (!this.InitialPeriodPassed())
            {
                return true;
            }
            if (this._multiServerConfig.ConfigExists)
            {
                foreach (KeyValuePair<Guid, Gardalor.Archiving.ArchiveServerInfo> archiveInfo in this._archiveServerStore.GetArchiveServers())
                {
                    Guid archiveId = archiveInfo.Key;
                    Gardalor.ClientServer.ServerUrls archiveServerUrls = new Gardalor.ClientServer.ServerUrls(string.Empty, string.Empty);
                    try
                    {
                        archiveServerUrls = this._multiServerConfig.GetServerUrls(archiveId);
                    }
                    catch (Exception)
                    {
                    }
                    if (!Gardalor.ClientServer.ServerUrlsExtensions.IsUrlsNullOrEmpty(archiveServerUrls) && archiveServerUrls.Equals(serverUrls))
                    {
                        if (archiveInfo.Value is null)
                        {
                            return false;
                        }
                        Gardalor.Archiving.ArchiveServerInfo value = archiveInfo.Value;
                        if (value.AvailableArchiveTypes is object && value.AvailableArchiveTypes.Contains(Gardalor.NewArchive.ArchiveTypes.NewCompressed))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Captured once at type initialization, so the startup period is shared by all instances
        /// instead of counting from each construction.
        /// </summary>
        private static readonly int _startTickCount = Environment.TickCount;
    }
}
