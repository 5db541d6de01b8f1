/*
 * Keeps one sound encoder session per client id, built from the output sound codec of the
 * channel's device type, and drops sessions that stop sending. Every lookup and change of the
 * dictionary goes through one lock. A timer checks the sessions every 10 seconds, but only while
 * the pool holds at least one of them. It starts when a session is added and stops when the last
 * one is released, including a release made by the cleanup itself.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Gardalor.Config;
using Gardalor.IpDevices.OutputSoundCodecs;
using Gardalor.Sound;
using ServerCore;

using TimeHelper = ServerCore.TimeHelper;
namespace RequestProcessors
{
    internal class SoundCodecPool
    {
        private readonly Timer _cleanupTimer;

        private readonly ISoundEncoderFabric _encoderFabric;

        /// <summary>
        /// Keyed by the id passed to GetOrCreateEntry; each session separately stores the id of its
        /// channel.
        /// </summary>
        private readonly Dictionary<Guid, ClientSession> _sessions = new Dictionary<Guid, ClientSession>();
        private readonly object _syncRoot = new object();
        internal SoundCodecPool(ISoundEncoderFabric encoderFabric)
        {
            _encoderFabric = encoderFabric;
            // Created with a schedule and stopped at once, so it runs only after
            // StartCleanupTimer.
            _cleanupTimer = new Timer(OnCleanupTimer, this, TimeSpan.FromMilliseconds(500d), TimeSpan.FromSeconds(10d));
            StopCleanupTimer();
        }

        public ClientSession GetOrCreateEntry(Guid id, SecChannel channel)
        {
            ClientSession session;
            lock (_syncRoot)
            {
                if (_sessions.TryGetValue(id, out session))
                {
                    return session;
                }
            }

            // The codec and the encoder are built outside the lock, so other callers are not held
            // while they are created; the lock is taken again only to store the session.
            if (!TryGetStaticCodec(channel, out OutputSoundCodec codec))
            {
                codec = CreateDynamicCodec(channel);
            }

            session = new ClientSession(_encoderFabric.CreateFrom(codec), channel.Id);
            lock (_syncRoot)
            {
                // Indexer assignment replaces any session stored under the same id in the
                // meantime.
                _sessions[id] = session;
                // Calling this on a timer that is already running resets it to a 500 ms first run
                // followed by a 10 s period.
                StartCleanupTimer();
            }

            return session;
        }

        public void ReleaseEntry(Guid id)
        {
            lock (_syncRoot)
            {
                // An id that is not in the dictionary makes the indexer throw
                // KeyNotFoundException; the session is released before its entry is removed.
                _sessions[id].Release();
                _sessions.Remove(id);
                if (_sessions.Count == 0)
                {
                    StopCleanupTimer();
                }
            }
        }

        private void StartCleanupTimer()
        {
            TimeSpan dueTime = TimeSpan.FromMilliseconds(500d);
            TimeSpan period = TimeSpan.FromSeconds(10d);
            _cleanupTimer.Change(dueTime, period);
        }

        private void StopCleanupTimer()
        {
            // -1 ms equals Timeout.Infinite, which disables both the first run and the period.
            TimeSpan infinite = TimeSpan.FromMilliseconds(-1d);
            _cleanupTimer.Change(infinite, infinite);
        }

        private void RemoveExpiredEntries()
        {
            lock (_syncRoot)
            {
                Dictionary<Guid, ClientSession> sessions = _sessions;
                List<Guid> expiredIds = new List<Guid>();
                // Expired ids are collected first because removing entries from the dictionary
                // while enumerating its keys would throw.
                foreach (Guid id in sessions.Keys)
                {
                    ClientSession session = sessions[id];
                    // Uses a limit of 5000 ms, measured from the session's last sent packet.
                    if (TimeHelper.IsTimeoutExceeded(DateTime.UtcNow, session.LastPacketSendTime, 5000d, true))
                    {
                        expiredIds.Add(id);
                    }
                }

                foreach (Guid expiredId in expiredIds)
                {
                    // This thread already holds _syncRoot, and Monitor locks are re-entrant, so
                    // ReleaseEntry can lock again; releasing the last session also stops the
                    // timer.
                    ReleaseEntry(expiredId);
                }
            }
        }

        private static bool TryGetStaticCodec(SecChannel channel, out OutputSoundCodec codec)
        {
            Logging.DeviceTypeDescriptor deviceType = AnalyticsQueryCatalog.GetInstance().DeviceTypes[channel.DevTypeId];
            codec = deviceType.DefaultOutputSoundCodec;
            // A default of type DynamicOutputSoundCodec counts as no static codec, and the caller
            // then builds one with CreateDynamicCodec.
            return !(codec is DynamicOutputSoundCodec);
        }

        private static OutputSoundCodec CreateDynamicCodec(SecChannel channel)
        {
            Logging.DeviceTypeDescriptor deviceType = AnalyticsQueryCatalog.GetInstance().DeviceTypes[channel.DevTypeId];
            Gardalor.RealTimeFrameProviding.ConnectionParameters connectionParameters = channel.ExtractConnectionParameters();
            // The device type's factory receives the channel's connection parameters.
            return deviceType.OutputSoundCodecFactory(connectionParameters);
        }

        private static void OnCleanupTimer(object state)
        {
            ((SoundCodecPool)state).RemoveExpiredEntries();
        }
    }
}
