/*
 * Tracks reservation state for channels and their servers. It keeps a license-capped list of
 * channel ids currently being reserved, plus a counter for each server that hosts a reserved
 * channel, counting how many times in a row that server was reported unavailable.
 * FillMyReservedChannels stores the reserved channel list and rebuilds that counter map from the
 * common config's channel bindings. UpdateServerUnavailableStatus then increments or resets those
 * counters. CheckReservedModeActive reports active only when some channel is being reserved and
 * some counter exceeds 3. Two locks guard the id list and the counter map; the channel lists
 * themselves are not locked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Abstractions;
using Gardalor.Config;
using AppServices;

namespace App.Client
{
    class ChannelReservationManager : IServerReserving, IServerHost
    {
        private readonly ComponentLogger m_log;

        private List<SecChannel> m_disabledReservedChannels; //SecChannel.IsDisabled == true
        /// <summary>
        /// Null until FillMyReservedChannels gets a non-empty list; until then, status updates are
        /// ignored and reservation mode reads as inactive.
        /// </summary>
        private Dictionary<Guid, long> m_serversUnavailability; //Servers of the reserved channels and how many times in a row each was unavailable
        private List<SecChannel> m_myReservedChannels;

        //Ids of the channels that are being reserved.
        private readonly List<Guid> m_reservingChannelIds = new List<Guid>(); 

        private readonly List<SecChannel> m_changedReservedChannels = new List<SecChannel>();

        private readonly ICommonConfigReader m_commonConfigReader;
        private readonly ILicenseParametersReader m_licenseParametersReader;
        private readonly object m_unavailabilityLock = new object();
        private readonly object m_reservingLock = new object();

        /// <summary>
        /// Read and replaced only through Get/SetReservedChannels; no other member here uses it.
        /// </summary>
        private List<SecChannel> m_reservedChannels = new List<SecChannel>();

        public ChannelReservationManager(ICommonConfigReader commonConfigReader,
            ILicenseParametersReader licParameters)
        {
            m_commonConfigReader = commonConfigReader;
            m_licenseParametersReader = licParameters;

            m_log = Logger.GetLogger("Reserving");

            m_disabledReservedChannels = new List<SecChannel>();
            m_myReservedChannels = new List<SecChannel>();
        }

        public List<SecChannel> GetReservedChannels()
        {
            return m_reservedChannels;
        }

        public void SetReservedChannels(List<SecChannel> value)
        {
            m_reservedChannels = value;
        }

        public IEnumerable<SecChannel> GetAllReservedChannels() => m_myReservedChannels;

        public int DisabledChannelsCount => m_disabledReservedChannels.Count;

        public List<SecChannel> GetChangedReservedChannels() => m_changedReservedChannels;

        /// <summary>
        /// Evaluated on every read and takes both locks in turn.
        /// </summary>
        public bool IsReservedModeActived => CheckReservedModeActive();

        public void AddChangedReserverdChannel(SecChannel newChannel)
        {
            GetChangedReservedChannels().Add(newChannel);
        }

        public bool IsReserving(Guid reservedChannelId)
        {
            lock (m_reservingLock)
            {
                return m_reservingChannelIds.Contains(reservedChannelId);
            }
        }

        public bool StartReserveUnavailableServers(Guid id)
        {
            lock (m_reservingLock)
            {
                // The license limit is checked before the duplicate check. With
                // MaxReservedChannels 2 and ids A and B already present, calling this with A
                // returns false.
                if (m_reservingChannelIds.Count >= m_licenseParametersReader.LicenseParameters.MaxReservedChannels)
                {
                    m_log.Info("There is not enough licenses for starting reservation.");
                    return false;
                }

                // An id already present returns true without being added again or logged.
                if (m_reservingChannelIds.Contains(id))
                {
                    return true;
                }

                m_reservingChannelIds.Add(id);
                m_log.Info($"Start back reservation: {id}");
            }

            return true;
        }

        public void StopReserveAvailableServers(Guid id)
        {
            lock (m_reservingLock)
            {
                // Unknown ids are ignored, so stopping twice is harmless.
                if (!m_reservingChannelIds.Contains(id))
                {
                    return;
                }

                m_reservingChannelIds.Remove(id);
                m_log.Info($"The end of the reservation of the channel: {id}");
            }
        }

        public void UpdateServerUnavailableStatus(Guid serverId, bool isAvailable)
        {
            lock (m_unavailabilityLock)
            {
                // Only servers placed in the map by FillMyReservedChannels are counted; reports
                // for other servers are dropped.
                if (m_serversUnavailability == null || !m_serversUnavailability.ContainsKey(serverId))
                {
                    return;
                }

                if (isAvailable)
                {
                    // Resetting on any available report makes the counter a run of consecutive
                    // failures, not a total.
                    m_serversUnavailability[serverId] = 0;
                    return;
                }

                m_serversUnavailability[serverId]++;
            }
        }

        public void AddDisabledReservedChannel(SecChannel reserveChannel)
        {
            m_disabledReservedChannels.Add(reserveChannel);
        }

        public void RefillDisabledReservedChannels()
        {
            // Replaces the list, so entries added through AddDisabledReservedChannel survive only
            // if they are disabled channels in m_myReservedChannels.
            m_disabledReservedChannels = m_myReservedChannels.Where(channelDef => channelDef.IsDisabled).ToList();
        }

        public void ClearChangedReservedChannels()
        {
            m_changedReservedChannels.Clear();
        }

        public void FillMyReservedChannels(List<SecChannel> myChannelsToAdd)
        {
            // The caller's list itself is stored and later returned and cleared, so changes on
            // either side are shared.
            m_myReservedChannels = myChannelsToAdd;

            // On null or empty input the previous counter map is kept unchanged.
            if (m_myReservedChannels == null || m_myReservedChannels.Count == 0)
            {
                return;
            }

            if (m_myReservedChannels.Count > 0)
            {
                m_log.Info($"Reservation Channels: {m_myReservedChannels.Count}");
            }
            // Lazy query, re-evaluated for every binding checked in the Where below.
            var ids = m_myReservedChannels.Select(m => m.Id);
            var configuration = m_commonConfigReader.GetCommonConfig();

            lock (m_unavailabilityLock)
            {
                // Takes the bindings of the reserved channels and collects their distinct server
                // ids, each starting at 0. Channels c1 and c2 on server S1 and c3 on S2 give {S1:
                // 0, S2: 0}. A refill therefore resets all counts.
                m_serversUnavailability = configuration.ChannelsBindings.Where(pair => ids.Contains(pair.Key))
                                           .Select(pair => pair.Value)
                                           .Select(bindings => bindings.ServerId).Distinct()
                                           .ToDictionary(key => key, element => (long)0);
            }
        }

        /// <summary>
        /// Clears the list instance passed to FillMyReservedChannels; the counter map is left as it
        /// was.
        /// </summary>
        public void ClearReservedChannels() => m_myReservedChannels.Clear();

        /// <summary>
        /// Whether the reservation mode is currently activated
        /// </summary>
        private bool CheckReservedModeActive()
        {
            // The two locks are taken one after the other, never nested, so the result can mix
            // states from two moments.
            lock(m_reservingLock)
            {
                if (!m_reservingChannelIds.Any())
                {
                    return false;
                }
            }

            // Strictly greater than 3, so a server needs at least 4 consecutive unavailable
            // reports: a count of 3 gives false, 4 gives true.
            const int maxInaccessibility = 3;

            lock (m_unavailabilityLock)
            {
                return m_serversUnavailability != null && m_serversUnavailability.Any(pair => pair.Value > maxInaccessibility);
            }
        }

        /// <summary>
        /// The explicit interface members return the same lists as the public getters.
        /// </summary>
        IEnumerable<SecChannel> IServerReserving.AllReservedChannels => GetAllReservedChannels();
        IEnumerable<SecChannel> IServerReserving.ChangedReservedChannels => GetChangedReservedChannels();
    }
}
