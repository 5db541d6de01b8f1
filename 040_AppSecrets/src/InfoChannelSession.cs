/*
 * Tracks one client's info channel session. StartInfoChannel decodes the shared licence key to
 * decide whether the client fits its allowance, registers for all system events and reclaims a
 * recent session entry. UpdateSubscriptions attaches the shared EventQueue to the requested
 * channels; on the first request it also reads, decrypts, checks and rewrites the licence file.
 * CheckClientStatus emits keep-alive or limit events and enforces inactivity, and StopInfoChannel
 * detaches everything. Call order matters: the constructor, then StartInfoChannel, which releases
 * initCompleted for UpdateSubscriptions. Instance state uses lock(this), the static session table
 * its own lock, and the first-subscription path the static subscribeLock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using PluginContracts;
using HostHelpers;

// ReSharper disable AccessToModifiedClosure
// ReSharper disable InconsistentlySynchronizedField
// ReSharper disable SuggestVarOrType_SimpleTypes
namespace App.Secrets
{
    /// <summary>
    /// InfoChannel session of a client
    /// </summary>
    class InfoChannelSession
    {
        /// <summary>
        /// result queue
        /// </summary>
        internal readonly Gardalor.InfoChannelEventQueue EventQueue;
        /// <summary>
        /// Tick count of the last status check
        /// </summary>
        private int lastStatusCheckTick;
        /// <summary>
        /// Index of the licensed channel count
        /// </summary>
        private int licensedChannelIndex;
        /// <summary>
        /// Tick count at the start of the channel
        /// </summary>
        private long startTickCount;
        /// <summary>
        /// Is it external client
        /// </summary>
        public bool IsExternalClient;
        /// <summary>
        /// Client connection data
        /// </summary>
        private readonly string clientDescription;
        /// <summary>
        /// Reporter of the connections status
        /// </summary>
        private static readonly StatusReporter connectionsReporter = new StatusReporter("InfoChannelConnections", 10000, false);

        /// <summary>
        /// Last request
        /// </summary>
        public Gardalor.ClientServer.InfoChannelRequest CurrentRequest;

        /// <summary>
        /// Channels configuration; UpdateSubscriptions uses it to skip licensed subscriptions whose
        /// channel is not configured before attaching.
        /// </summary>
        private readonly Gardalor.Config.IChannelsConfigReader channelsConfig;

        /// <summary>
        /// licence settings
        /// </summary>
        private readonly Gardalor.Config.ILicenseParametersReader licenseParameters;
        /// <summary>
        /// Request context used for error logging
        /// </summary>
        private readonly AppEnvironment.IRequestProcessor requestContext;
        /// <summary>
        /// The flag that the init queue has completed
        /// </summary>
        private readonly ManualResetEvent initCompleted;
        /// <summary>
        /// Client request ID
        /// </summary>
        private Guid clientRequestId;
        /// <summary>
        /// Id of the owner of the event queue attached to channels
        /// </summary>
        private Guid eventQueueOwnerId = Guid.Empty;
        /// <summary>
        /// Locking object
        /// </summary>
        private static readonly object subscribeLock = new object();
        /// <summary>
        /// List of subscriptions to channels
        /// </summary>
        private List<Gardalor.RealTimeFrameProviding.ChannelEventSubscription> subscriptions = new List<Gardalor.RealTimeFrameProviding.ChannelEventSubscription>();
        /// <summary>
        /// List of subscribed events
        /// </summary>
        private Gardalor.SelectedItems<Guid> subscribedSystemEvents = Gardalor.SelectedItems<Guid>.CreateNothing();
        /// <summary>
        /// The last time the license file was checked
        /// </summary>
        private static DateTime lastLicenseCheck = DateTime.MinValue;
        /// <summary>
        /// Log for actions with subscriptions
        /// </summary>
        private static readonly DiagnosticLog subscribeLog;
        /// <summary>
        /// License limit exceeded
        /// </summary>
        private bool clientLimitExceeded;
        /// <summary>
        /// Interval between status checks, ms
        /// </summary>
        private readonly int statusIntervalMs = 5000;
        /// <summary>
        /// Last time contact with the customer
        /// </summary>
        private volatile int lastClientActivityTick = Environment.TickCount;
        /// <summary>
        /// Event queue owners by client request id
        /// </summary>
        private static readonly Dictionary<Guid, SessionEntry> sessions = new Dictionary<Guid, SessionEntry>();
        /// <summary>
        /// Client validation is still pending
        /// </summary>
        private bool awaitingValidation = true;
        /// <summary>
        /// Flag that the channel has been stopped
        /// </summary>
        private bool stopped;
        /// <summary>
        /// Information channel start time
        /// </summary>
        private readonly DateTime startTimeUtc = DateTime.UtcNow;
        /// <summary>
        /// For logging connection information
        /// </summary>
        private readonly StatusReporter workingReporter = new StatusReporter("InfoChannelWorking", (int)TimeSpan.FromMinutes(2).TotalMilliseconds, true);
        /// <summary>
        /// The ID of the last processed subscription request
        /// </summary>
        private Guid lastSubscribeRequestId = Guid.Empty;
        /// <summary>
        /// Id of the system events subscriber
        /// </summary>
        private readonly Guid systemEventsSubscriberId = Guid.NewGuid();

        /// <summary>
        /// constructor
        /// </summary>
        public InfoChannelSession(Gardalor.Config.IChannelsConfigReader a, Gardalor.Config.IMultiServerConfigReader x, Gardalor.Config.ILicenseParametersReader am, AppEnvironment.ClientData an, AppEnvironment.IRequestProcessor ao)
        {
            // The optional client data only feeds clientDescription, which stays null when none is
            // given and then prints as empty in status reports.
            channelsConfig = a;
            licenseParameters = am;
            requestContext = ao;
            if (an != null)
                clientDescription = string.Format("ClientUrl = {0}:{1}, ClientCode = {2}", an.KYi3fsycUEY, an.dZd3fXIVXsm, an.mu43ftOjHFE);
            // EventQueue is the single queue that receives system events from OnSystemEvent,
            // status events from CheckClientStatus and ValidateClients, and channel events once
            // attached under eventQueueOwnerId.
            EventQueue = new Gardalor.InfoChannelEventQueue(500);
            initCompleted = new ManualResetEvent(false);
            // The status interval drops from 5000 to 1000 ms only when a server is found for this
            // replica's id and its UseFastReservation is set; a missing server leaves 5000.
            if (x.FindServer(ReplicaMode.GetServerId())?.UseFastReservation ?? false)
                statusIntervalMs = 1000;
        }

        /// <summary>
        /// Handler for a new event on the shared event queue
        /// </summary>
        private void OnSystemEvent(object a, Gardalor.RealTimeFrameProviding.NewChannelEventEventArgs x)
        {
            // The set is copied out under the instance lock so the membership test below runs
            // without holding it while UpdateSubscriptions may replace the set.
            Gardalor.SelectedItems<Guid> am;
            lock (this)
            {
                am = subscribedSystemEvents;
            }
            // An event is forwarded when all system events are selected or its runtime type GUID
            // is listed. The set starts as CreateNothing, so nothing is forwarded until
            // UpdateSubscriptions copies in the client's selection.
            if (am.All || am.Items.Contains(x.ChEvent.RawEvent.GetType().GUID))
                EventQueue.Enqueue(x.ChEvent);
        }

        /// <summary>
        /// Starts the info channel for a request
        /// </summary>
        public void StartInfoChannel(Gardalor.ClientServer.InfoChannelRequest a)
        {
            // Must run before UpdateSubscriptions does any work, because that method waits up to
            // 10 s on initCompleted, which is set only at the end of this method.
            CurrentRequest = a;
            IsExternalClient = CurrentRequest.ExternalClient;
            lastStatusCheckTick = Environment.TickCount;
            clientRequestId = a.Id;

            // The array is never filled; it serves only as the bounds check at the indexing step
            // below, which accepts free slot counts 0 through 499.
            int[] clientSlots = new int[500];

            startTickCount = Environment.TickCount;

            DateTime keyTime = InfoChannelRequestProcessor.StartTime;
            int hourPos = keyTime.Hour;
            int minutePos = keyTime.Minute;
            // Keeps the hour and minute indices distinct. The hour is at most 23, so the minute is
            // bumped only when it is 23 or less, and every index stays inside the 61 entries.
            if (minutePos == hourPos) minutePos++;

            int seed = ServerController.GetTimeSeed(keyTime);
            // 61 entries of 4 bytes, 244 bytes in all: the licence file's key block as decrypted,
            // with StartTime its time. Until a licence has been decrypted every entry stays 0, so
            // the allowance is 0.
            int[] keyValues = new int[61];
            if (InfoChannelRequestProcessor.SharedKey != null)
            using (BinaryReader reader = new BinaryReader(new MemoryStream(InfoChannelRequestProcessor.SharedKey)))
            {
                for (int i = 0; i < keyValues.Length; i++)
                    keyValues[i] = reader.ReadInt32() ^ seed;
            }

            int secondPos = keyTime.Second;
            // Moves the second index past both others. For example, at 05:05:05 the minute index
            // becomes 6 and the second goes 5, then 6, then settles on 7. Second 59 with minute 59
            // gives 60, the last entry.
            while (secondPos == hourPos || secondPos == minutePos)
                secondPos++;

            int multiplier = keyValues[minutePos];
            // Worked example: entries hour=10, minute=2, second=3 give 10 - 2*3 = 4 allowed
            // clients. When the minute entry is zero or negative, the hour entry alone is the
            // allowance.
            int allowance = keyValues[hourPos] - (multiplier > 0 ? multiplier * keyValues[secondPos] : 0);

            List<string> clientUrls = new List<string>();
            int clientCount = 0;
            foreach (ServerWorker worker in WorkerRegistry.Tbm3mBsyxP2().Values)
            {
                if (worker.E1u3ZAf6aga() is InfoChannelRequestProcessor processor)
                {
                    bool isReady = processor.IsReady();
                    string clientUrl = processor.ClientData.KYi3fsycUEY;
                    // A processor is counted only when it is not ready and its KYi3fsycUEY value
                    // has not been counted yet, so this counts distinct values among processors
                    // that are not ready.
                    if (!(clientUrls.Contains(clientUrl) | isReady))
                    {
                        clientUrls.Add(clientUrl);
                        clientCount++;
                    }
                }
            }

            // Worked example: allowance 4 with 3 counted clients gives 1 free slot. A negative
            // allowance is treated as 0, so any counted client then makes the result negative.
            int freeSlots = Math.Max(allowance, 0) - clientCount;

            try
            {
                // Indexing throws IndexOutOfRangeException when freeSlots is negative or 500 or
                // more, and the throw skips clearing awaitingValidation.
                _ = clientSlots[freeSlots];
                awaitingValidation = false;
            }
            catch (Exception ex)
            {
                // After a failed check, validation stays pending; CheckClientStatus then marks the
                // client limit as exceeded once 10 s have passed since startTickCount.
                ErrorLogger.qOP2f5XsWB(requestContext, ex, "");
            }

            lastClientActivityTick = Environment.TickCount;

            lock (sessions)
            {
                List<Guid> expired = new List<Guid>();
                // Entries with a non-default last-seen time were stamped by StopInfoChannel; those
                // older than one minute are collected first and removed afterwards, because the
                // dictionary cannot change while its keys are enumerated.
                foreach (Guid id in sessions.Keys)
                    if (sessions[id].GetLastSeenUtc() != default(DateTime))
                        if ((DateTime.UtcNow - sessions[id].GetLastSeenUtc()).TotalMinutes > 1)
                            expired.Add(id);
                foreach (Guid id in expired)
                    sessions.Remove(id);

                // A surviving entry for the same request id means a reconnect within the minute.
                // Taking a fresh owner id makes eventQueueOwnerId non-empty, so
                // UpdateSubscriptions skips the licence-file branch, and the default last-seen
                // time protects the entry from pruning.
                if (sessions.ContainsKey(clientRequestId))
                {
                    eventQueueOwnerId = Guid.NewGuid();
                    sessions[clientRequestId].SetOwnerId(eventQueueOwnerId);
                    sessions[clientRequestId].SetLastSeenUtc(default(DateTime));
                }
            }

            // Registers for all system event types under this session's subscriber id; the
            // per-client filtering happens in OnSystemEvent, and StopInfoChannel removes the
            // registration with the same id.
            ReplicaMode.GetSystemEventsChannel().SubscribeEvents(systemEventsSubscriberId, new Gardalor.RealTimeFrameProviding.SystemEventsSubscriber(Gardalor.SelectedItems<Guid>.CreateAll(), OnSystemEvent));
            // Releasing the event lets a waiting UpdateSubscriptions proceed; if this line is not
            // reached, those calls give up after 10 s without changing subscriptions.
            initCompleted.Set();
        }

        /// <summary>
        /// Request processing
        /// </summary>
        public void CheckClientStatus(Gardalor.ClientServer.InfoChannelRequest a)
        {
            // The gated block runs at most about once per status interval. Inside it, a client
            // still awaiting validation more than 10 s after StartInfoChannel is marked as
            // exceeding the limit.
            if (IntervalGate.xHYMlHla6A(ref lastStatusCheckTick, statusIntervalMs))
            {
                int channelCount;
                // The count is read under the instance lock because UpdateSubscriptions and
                // StopInfoChannel replace the subscriptions list under that lock.
                lock (this) channelCount = subscriptions.Count;

                // License checking
                if (awaitingValidation)
                    if (Environment.TickCount - startTickCount > 10000)
                        clientLimitExceeded = true;
                // Logging
                if (Environment.TickCount - lastClientActivityTick > 120000)
                {
                    // Only StartInfoChannel and UpdateSubscriptions refresh
                    // lastClientActivityTick, so 120 s without either ends this call with an
                    // exception after a forced report. TickCount subtraction stays correct across
                    // the int wrap.
                    workingReporter.Snng0nu4be("Status_InfoChannel", string.Format("Customer detected." + "Click the canal " + "{0}, ClientChannels={1}, ClientUptime={2:0.00} hrs", clientDescription, channelCount, (DateTime.UtcNow - startTimeUtc).TotalHours), true);
                    throw new Exception("Customer detected.Click the canal");
                }

                workingReporter.Snng0nu4be("Status_InfoChannel", string.Format("{0}, ClientChannels={1}, ClientUptime={2:0.00} hrs", clientDescription, channelCount, (DateTime.UtcNow - startTimeUtc).TotalHours), false);

                // Event
                Gardalor.RealTimeFrameProviding.RawEvent statusEvent;
                // clientLimitExceeded is only ever set to true in this class, so once set, every
                // later status tick sends the limit event with MaxClients instead of a keep-alive.
                statusEvent = clientLimitExceeded ? (Gardalor.RealTimeFrameProviding.RawEvent)new Gardalor.RealTimeFrameProviding.ClientLimitExceededEvent(licenseParameters.LicenseParameters.MaxClients) : (Gardalor.RealTimeFrameProviding.RawEvent)new Gardalor.ClientServer.KeepAliveEvent();

                Gardalor.RealTimeFrameProviding.CoreEvent coreEvent = Gardalor.RealTimeFrameProviding.CoreEvent.CreateSystemEvent(statusEvent, SystemInitiators.MYCgUZDTBf(Gardalor.SystemInitiatorTypes.None), Gardalor.RealTimeFrameProviding.EventCategories.None);
                EventQueue.Enqueue(coreEvent);
            }
            // Stop all events if the license is exceeded
            if (clientLimitExceeded)
                lock (this)
                    foreach (Gardalor.RealTimeFrameProviding.ChannelEventSubscription subscription in subscriptions)
                    {
                        // While the limit is exceeded, every call, gated or not, detaches the
                        // queue owner from each subscribed channel; a channel that cannot be found
                        // is skipped.
                        Gardalor.RealTimeFrameProviding.RealTimeCameraChannel channel = ReplicaMode.ROkE0Z6EuS(subscription.ChannelId);
                        channel?.DetachEventQueue(eventQueueOwnerId);
                    }
        }

        /// <summary>
        /// End working
        /// </summary>
        public void StopInfoChannel()
        {
            lock (this)
            {
                // The session entry is stamped only if this session still owns it; a newer session
                // for the same request id has a different owner id. The stamp starts the
                // one-minute window that StartInfoChannel uses for pruning.
                lock (sessions)
                    if (sessions.ContainsKey(clientRequestId))
                        if (sessions[clientRequestId].GetOwnerId() == eventQueueOwnerId)
                            sessions[clientRequestId].SetLastSeenUtc(DateTime.UtcNow);
                foreach (Gardalor.RealTimeFrameProviding.ChannelEventSubscription subscription in subscriptions)
                {
                    var channel = ReplicaMode.ROkE0Z6EuS(subscription.ChannelId);
                    channel?.DetachEventQueue(eventQueueOwnerId);
                }
                // The list is replaced rather than cleared, so readers that took the old reference
                // under the lock see it unchanged.
                subscriptions = new List<Gardalor.RealTimeFrameProviding.ChannelEventSubscription>();
                ReplicaMode.GetSystemEventsChannel().UnsubscribeEvents(systemEventsSubscriberId);
                // Once stopped, UpdateSubscriptions returns at once, so a late subscribe request
                // cannot reattach channels after teardown.
                stopped = true;
            }
        }

        /// <summary>
        /// Static Constructor
        /// </summary>
        static InfoChannelSession()
        {
            // The subscription log is shared by all sessions and is created once, before any
            // instance uses it.
            subscribeLog = AppLogger.P5eRGA8CXg("!_SubscribeLogger");
        }

        /// <summary>
        /// Processing subscription request/unsubscription from events
        /// </summary>
        public void UpdateSubscriptions(Gardalor.ClientServer.SubscribeEventsRequest a)
        {
            lock (this)
            {
                // Both the stopped check and the whole update run under the instance lock, so a
                // concurrent StopInfoChannel either runs fully before or fully after this request.
                if (stopped)
                    return;

                List<Gardalor.RealTimeFrameProviding.ChannelEventSubscription> toAttach = new List<Gardalor.RealTimeFrameProviding.ChannelEventSubscription>();
                List<Gardalor.RealTimeFrameProviding.ChannelEventSubscription> toDetach = new List<Gardalor.RealTimeFrameProviding.ChannelEventSubscription>();
                List<Gardalor.RealTimeFrameProviding.ChannelEventSubscription> unchanged = new List<Gardalor.RealTimeFrameProviding.ChannelEventSubscription>();
                ReadOnlyCollection<Gardalor.RealTimeFrameProviding.ChannelEventSubscription> requested = a.ChannelEventSubscriptions;

                // Classifies each requested channel against the current list by ChannelId: absent
                // means attach, a different ChannelEventTypes means detach then attach, and equal
                // means unchanged.
                foreach (Gardalor.RealTimeFrameProviding.ChannelEventSubscription subscription in requested)
                {
                    var current = subscription;
                    Gardalor.RealTimeFrameProviding.ChannelEventSubscription existing = subscriptions.Find(item => item.ChannelId == current.ChannelId);

                    if (existing == null)
                        toAttach.Add(subscription);
                    else
                        if (subscription.ChannelEventTypes != existing.ChannelEventTypes)
                    {
                        toDetach.Add(subscription);
                        toAttach.Add(subscription);
                    }
                    else
                        unchanged.Add(subscription);
                }

                // Current channels missing from the request are added to the detach list. For
                // example, current {A,B} with requested {B,C} detaches A, attaches C and keeps B.
                foreach (Gardalor.RealTimeFrameProviding.ChannelEventSubscription subscription in subscriptions)
                {
                    var current = subscription;
                    if (requested.FirstOrDefault(item => item.ChannelId == current.ChannelId) == null)
                        toDetach.Add(subscription);
                }

                // The system event selection is replaced before the initialization wait, so it
                // takes effect in OnSystemEvent even if this request later returns early.
                subscribedSystemEvents = a.SubscribedSystemEvents.GetCopy();

                subscribeLog.Ycx57EqdO0J(string.Format("ProcessSubsribeEventsCommand requestId = {0}, ThisLastId = {1}, ChannelIds.Count = {2}, Request.Count = {3}", a.Id, lastSubscribeRequestId, subscriptions.Count, requested.Count));

                lastClientActivityTick = Environment.TickCount;

                // Waits up to 10 s for StartInfoChannel to finish. On timeout the request returns
                // without touching channels or the subscriptions list, so the next request diffs
                // against the old list.
                if (!initCompleted.WaitOne(10000))
                {
                    subscribeLog.JKJ57BlyxgT("Did not wait for the initialization of the infocanal.Complete the execution of the request without making anything.");
                    return;
                }

                // An empty owner id means no earlier request took the first-subscription branch
                // here, and StartInfoChannel did not reclaim a session entry.
                bool isFirstSubscription = eventQueueOwnerId == Guid.Empty;
                if (isFirstSubscription)
                    subscribeLog.VeK570Na9GU("A long subscription algorithm will be made.");

                // Changing channel subscription to events
                // мы уже подписаны на эти каналы, но с другой маской событий
                if (!isFirstSubscription)
                {
                    // Detaches by owner id, so a channel whose event types changed loses its old
                    // mask before the attach loop gives it the new one.
                    foreach (Gardalor.RealTimeFrameProviding.ChannelEventSubscription subscription in toDetach)
                    {
                        subscribeLog.Ycx57EqdO0J(string.Format("Type 1 channel {0}", subscription.ChannelId));
                        Gardalor.RealTimeFrameProviding.RealTimeCameraChannel channel = ReplicaMode.ROkE0Z6EuS(subscription.ChannelId);
                        channel?.DetachEventQueue(eventQueueOwnerId);
                    }
                    foreach (Gardalor.RealTimeFrameProviding.ChannelEventSubscription subscription in toAttach)
                    {
                        subscribeLog.Ycx57EqdO0J(string.Format("Subscription to Type 1 channel {0}", subscription.ChannelId));
                        Gardalor.RealTimeFrameProviding.RealTimeCameraChannel channel = ReplicaMode.ROkE0Z6EuS(subscription.ChannelId);
                        channel?.AttachEventQueue(eventQueueOwnerId, EventQueue, channelEventTypes: subscription.ChannelEventTypes);
                    }
                    // Unchanged channels are reattached only when the channel reports no
                    // attachment for this owner, for example after CheckClientStatus detached
                    // them.
                    foreach (Gardalor.RealTimeFrameProviding.ChannelEventSubscription subscription in unchanged)
                    {
                        Gardalor.RealTimeFrameProviding.RealTimeCameraChannel channel = ReplicaMode.ROkE0Z6EuS(subscription.ChannelId);
                        if (channel != null)
                            if (!channel.IsAttachedToEvents(eventQueueOwnerId))
                            {
                                subscribeLog.Ycx57EqdO0J(string.Format("Channel Subscription Update Type 1 {0}", subscription.ChannelId));
                                channel.AttachEventQueue(eventQueueOwnerId, EventQueue, channelEventTypes: subscription.ChannelEventTypes);
                            }
                    }
                }
                else
                {
                    // The static lock makes first subscriptions across all sessions run one at a
                    // time, because each one reads and rewrites the same licence file and updates
                    // static state.
                    lock (subscribeLock)
                    {
                        // If this check fails, the request returns without recording
                        // subscriptions, so a later request takes this branch again.
                        if (!ReplicaMode.MxgEmIlFHn())
                            return;
                        try
                        {
                            List<Gardalor.RealTimeFrameProviding.ChannelEventSubscription> checkedSubscriptions;
                            // Starts as a copy of the requested subscriptions in request order; it
                            // is later rebuilt from checkedSubscriptions.
                            Gardalor.RealTimeFrameProviding.ChannelEventSubscription[] licensedSubscriptions = new Gardalor.RealTimeFrameProviding.ChannelEventSubscription[requested.Count];

                            for (int i = 0; i < licensedSubscriptions.Length; i++)
                                licensedSubscriptions[i] = requested[i];

                            // pos feeds both the header length and the write offset below, which
                            // keeps them aligned: 64 + 3*40 = 184 and 4 + (60 + 3*40) = 184.
                            int pos = 40;

                            // If GetAnalysers does not return a List<object>, the cast yields null
                            // and Count throws inside the try.
                            int channelsCount = (ServerController.GetInstance().GetAnalysers() as List<object>).Count;

                            // Get license from file and prepare
                            byte[] nameBytes = Convert.FromBase64String("bGljZW5jZS5saWM=");
                            // The licence file name is built by turning each byte of the decoded
                            // Base64 text into a char.
                            char[] nameChars = new char[nameBytes.Length];
                            for (int i = 0; i < nameChars.Length; i++)
                                nameChars[i] = (char)nameBytes[i];
                            string licenseFileName = new string(nameChars);

                            int dataPos = 64 + 3 * pos;
                            byte[] licenseData = LicenseFile.fLIe3AbYs2(Path.Combine(AppPaths.lJsewmvXQ9(), licenseFileName));
                            // A missing licence aborts the branch; the short message passes the
                            // length filter in the catch and is logged.
                            if (licenseData == null)
                                throw new Exception("    ");

                            // Read license
                            DateTime licenseTime;
                            byte[] header;
                            byte[] keyBlock;
                            using (MemoryStream licenseStream = new MemoryStream(licenseData))
                            using (BinaryReader reader = new BinaryReader(licenseStream))
                            {
                                // The first 4 bytes are skipped, so after the 180-byte header the
                                // stream sits at offset 184, where the licence time is stored.
                                reader.ReadUInt32();
                                // The owner id and session entry are created before any licence
                                // check. Dictionary.Add throws if the request id is already
                                // present. Because the id is already set when the time check below
                                // returns, later requests take the non-first branch.
                                eventQueueOwnerId = Guid.NewGuid();
                                lock (sessions)
                                {
                                    SessionEntry entry = new SessionEntry();
                                    entry.SetOwnerId(eventQueueOwnerId);
                                    entry.SetLastSeenUtc(default(DateTime));
                                    sessions.Add(clientRequestId, entry);
                                }

                                header = new byte[60 + 3 * pos];
                                licenseStream.Read(header, 0, header.Length);
                                // Reads the 8-byte file time at offset 184; the 244-byte key block
                                // follows at offset 192.
                                licenseTime = DateTime.FromFileTimeUtc(reader.ReadInt64());
                                keyBlock = new byte[244];
                                checkedSubscriptions = new List<Gardalor.RealTimeFrameProviding.ChannelEventSubscription>(licensedSubscriptions);
                                licenseStream.Read(keyBlock, 0, keyBlock.Length);
                            }

                            // Channels already in the current list are replaced by a placeholder
                            // with an empty id and all event types, so they are not attached a
                            // second time below.
                            for (int i = 0; i < checkedSubscriptions.Count; i++)
                            {
                                Guid channelId = checkedSubscriptions[i].ChannelId;
                                if (subscriptions.Any(item => item.ChannelId == channelId))
                                    checkedSubscriptions[i] = new Gardalor.RealTimeFrameProviding.ChannelEventSubscription(Guid.Empty, Gardalor.RealTimeFrameProviding.ChannelEventTypes.All);
                            }

                            // The stored licence time must lie within 30 s of the previous check
                            // time. For example, a check at 12:00:00.0 and a stored time of
                            // 12:00:00.2 pass, while a stored time an hour earlier logs and
                            // returns.
                            if (lastLicenseCheck != DateTime.MinValue)
                                if (Math.Abs((lastLicenseCheck - licenseTime).TotalMilliseconds) > 30000)
                                {
                                    AppLogger.tVbRvDa778("   ");
                                    return;
                                }

                            licensedSubscriptions = checkedSubscriptions.ToArray();

                            Guardant.Handle keyHandle = (Guardant.Handle)ServerController.GetInstance().GetKeyHandle();
                            // Current subscriptions absent from the licensed list are detached;
                            // the placeholders keep their original ids out of that list, so those
                            // channels are detached too.
                            foreach (Gardalor.RealTimeFrameProviding.ChannelEventSubscription subscription in subscriptions)
                            {
                                bool found = false;
                                for (int i = 0; i < licensedSubscriptions.Length; i++)
                                    if (licensedSubscriptions[i].ChannelId == subscription.ChannelId)
                                        found = true;
                                if (!found)
                                {
                                    Gardalor.RealTimeFrameProviding.RealTimeCameraChannel channel = ReplicaMode.ROkE0Z6EuS(subscription.ChannelId);
                                    channel?.DetachEventQueue(eventQueueOwnerId);
                                }
                            }

                            int hourPos = licenseTime.Hour;
                            int minutePos = licenseTime.Minute;

                            // Decrypting the key block with the hardware key
                            BlockCipher.sCdf5OUuSMX(keyHandle, Guardant.GrdAlgNum.GSII64, keyBlock, Guardant.GrdAM.CFB + Guardant.GrdAM.Decrypt, BitConverter.GetBytes(licenseTime.ToFileTimeUtc()));

                            // The same index rule as in StartInfoChannel, applied to the licence
                            // time so the three entries can be found in the decrypted block.
                            if (minutePos == hourPos)
                                minutePos++;

                            // Decryption uses the licence time as the CFB IV, and the XOR seed is
                            // derived from the same time, so a time that does not match its key
                            // block decodes to unrelated values.
                            int seed = ServerController.GetTimeSeed(licenseTime);
                            int[] keyValues = new int[61];
                            using (BinaryReader keyReader = new BinaryReader(new MemoryStream(keyBlock)))
                            {
                                for (int i = 0; i < keyValues.Length; i++)
                                    keyValues[i] = keyReader.ReadInt32() ^ seed;
                            }

                            // Recorded before the new licence time is taken at a later line, so
                            // the two differ by only the attach work and pass the 30 s check on
                            // the next first subscription.
                            lastLicenseCheck = DateTime.Now.ToUniversalTime();
                            int secondPos = licenseTime.Second;
                            while (secondPos == hourPos || secondPos == minutePos)
                                secondPos++;

                            int baseValue = keyValues[hourPos];
                            int multiplier = keyValues[minutePos];
                            int step = keyValues[secondPos];

                            // Worked example: base 10, multiplier 2, step 3 and 4 analysers give 6
                            // + 4 - 10 = 0, which is stored through SetAnalysers.
                            int licensedValue = (multiplier > 0 ? multiplier * step : 0) + channelsCount - baseValue;
                            ServerController.GetInstance().SetAnalysers((object)licensedValue);
                            // This reduces to base minus multiplier times step, the same allowance
                            // formula as in StartInfoChannel; with the numbers above the index is
                            // 4.
                            licensedChannelIndex = -licensedValue + channelsCount;

                            // The index must be within both arrays returned here, otherwise the
                            // throw lands in the catch and no channel is attached.
                            int licensedChannels = ServerController.GetInstance().GetCameraSeeds()[licensedChannelIndex] - ServerController.GetInstance().GetCameraOffsets()[licensedChannelIndex];

                            // Only subscriptions whose channel exists in the configuration are
                            // attached, each through the channel returned for its id and
                            // licensedChannels; a null channel is skipped.
                            foreach (Gardalor.RealTimeFrameProviding.ChannelEventSubscription subscription in licensedSubscriptions)
                            {
                                if (channelsConfig.IsChannelExist(subscription.ChannelId))
                                {
                                    Gardalor.RealTimeFrameProviding.RealTimeCameraChannel channel = ReplicaMode.F1rEVTJkuR(subscription.ChannelId, licensedChannels);
                                    if (channel != null)
                                    {
                                        subscribeLog.VeK570Na9GU(string.Format("Subscription to Channel Type 3 {0}", subscription));
                                        channel.AttachEventQueue(eventQueueOwnerId, EventQueue, channelEventTypes: subscription.ChannelEventTypes);
                                    }
                                }
                            }

                            // The key block is re-encoded under the current time, so each rewrite
                            // moves the three values to new indices and reseeds the XOR.
                            licenseTime = DateTime.Now.ToUniversalTime();

                            hourPos = licenseTime.Hour;
                            minutePos = licenseTime.Minute;
                            if (minutePos == hourPos)
                                minutePos++;
                            secondPos = licenseTime.Second;
                            while (secondPos == hourPos || secondPos == minutePos)
                                secondPos++;

                            // All 61 entries are first filled with random non-negative values, so
                            // the entries outside the three chosen indices carry no fixed pattern.
                            for (int i = 0; i < keyValues.Length; i++)
                                keyValues[i] = RandomNumberGenerator.GetInt32(int.MaxValue);

                            // The three values go in at the new indices. For example, at 07:30:07
                            // base goes to entry 7, multiplier to 30 and step to entry 8, because
                            // the second moves off the hour.
                            keyValues[hourPos] = baseValue;
                            keyValues[minutePos] = multiplier;
                            keyValues[secondPos] = step;

                            // The XOR with the new time's seed is the step StartInfoChannel
                            // reverses when it reads SharedKey with StartTime.
                            seed = ServerController.GetTimeSeed(licenseTime);
                            for (int i = 0; i < keyValues.Length; i++)
                                keyValues[i] = keyValues[i] ^ seed;
                            using (BinaryWriter keyWriter = new BinaryWriter(new MemoryStream()))
                            {
                                for (int i = 0; i < keyValues.Length; i++)
                                    keyWriter.Write(keyValues[i]);

                                // 61 values of 4 bytes give the same 244-byte length the reader
                                // expects at offset 192.
                                keyBlock = ((MemoryStream)keyWriter.BaseStream).ToArray();
                            }

                            // The re-encoded block and its time are the shared key the info channels check
                            // their client allowance against.
                            InfoChannelRequestProcessor.SharedKey = (byte[])keyBlock.Clone();
                            // SharedKey holds the XORed but not yet encrypted block, matching
                            // StartInfoChannel, which only XORs with the seed of this StartTime.
                            InfoChannelRequestProcessor.StartTime = licenseTime;

                            // Encrypting the key block with the hardware key
                            BlockCipher.sCdf5OUuSMX(keyHandle, Guardant.GrdAlgNum.GSII64, keyBlock, Guardant.GrdAM.CFB + Guardant.GrdAM.Encrypt, BitConverter.GetBytes(licenseTime.ToFileTimeUtc()));

                            // Write to the license file signature
                            using (MemoryStream stream = new MemoryStream(licenseData))
                            {
                                // Offset 184 is where the licence time was read, so the new time
                                // and the freshly encrypted block overwrite the old pair in place
                                // without changing the file length.
                                stream.Seek(dataPos, SeekOrigin.Begin);
                                using (BinaryWriter writer = new BinaryWriter(stream))
                                {
                                    writer.Write(licenseTime.ToFileTimeUtc());
                                    stream.Write(keyBlock, 0, keyBlock.Length);
                                }
                                // ToArray is taken after the writer is disposed;
                                // MemoryStream.ToArray still works on a closed stream.
                                byte[] updatedLicense = stream.ToArray();
                                // A failed save aborts with a short message that the catch keeps
                                // and logs.
                                if (!LicenseFile.Oe8eYJLlkE(Path.Combine(AppPaths.lJsewmvXQ9(), licenseFileName), updatedLicense))
                                    throw new Exception("  ");
                            }
                        }
                        catch (Exception ex)
                        {
                            // Only messages shorter than 10 characters are logged; longer ones are
                            // replaced by an empty string.
                            string message = "";
                            if (ex.Message.Length < 10)
                                message = ex.Message;

                            AppLogger.tVbRvDa778(message);
                            // Test servers rethrow the original exception; other servers throw a
                            // bare Exception that carries none of the original details.
                            if (ServerController.isTestServer)
                                throw;

                            throw new Exception();
                        }
                        finally
                        {
                            // Runs on every exit from the try, including the early return after
                            // the time check, pairing with the check made on entering the branch.
                            ReplicaMode.rl3EZEEvdg();
                        }
                    }
                }

                // The request becomes the new current list even when some channels were skipped or
                // not found, so the next request is diffed against what the client asked for.
                subscriptions = requested.ToList();
                lastSubscribeRequestId = a.Id;

                subscribeLog.Ycx57EqdO0J("The request is made.");
            }
        }

        /// <summary>
        /// One entry per client request id in the static sessions table: the owner id of the
        /// session that holds it, and a last-seen time that stays default while the session runs.
        /// </summary>
        private class SessionEntry
        {
            private Guid ownerId;
            private DateTime lastSeenUtc;
            [System.Runtime.CompilerServices.SpecialName]
            public Guid GetOwnerId() { return ownerId; }
            [System.Runtime.CompilerServices.SpecialName]
            public void SetOwnerId(Guid a) { ownerId = a; }
            [System.Runtime.CompilerServices.SpecialName]
            public DateTime GetLastSeenUtc() { return lastSeenUtc; }
            [System.Runtime.CompilerServices.SpecialName]
            public void SetLastSeenUtc(DateTime a) { lastSeenUtc = a; }
        }

        /// <summary>
        /// Checks the number of connected clients against the license
        /// </summary>
        public Exception ValidateClients(Gardalor.ClientServer.InfoChannelRequest a)
        {
            // Counts distinct client values among processors that are not ready, using the same
            // rule as StartInfoChannel, and builds a list of every info channel client for the
            // status report.
            Dictionary<Guid, ServerWorker> workers = WorkerRegistry.Tbm3mBsyxP2();
            int workersCount = workers.Count;
            int clientCount = 0;
            List<string> clientUrls = new List<string>();
            StringBuilder clientsList = new StringBuilder();
            foreach (ServerWorker worker in workers.Values)
            {
                if (worker.E1u3ZAf6aga() is InfoChannelRequestProcessor processor)
                {
                    string clientUrl = processor.ClientData.KYi3fsycUEY;
                    int clientPort = processor.ClientData.dZd3fXIVXsm;
                    int clientCode = processor.ClientData.mu43ftOjHFE;
                    clientsList.AppendFormat("{0}:{1} ({2}), ", clientUrl, clientPort, clientCode);

                    bool isReady = processor.IsReady();
                    if (!(clientUrls.Contains(clientUrl) | isReady))
                    {
                        clientUrls.Add(clientUrl);
                        clientCount++;
                    }
                }
            }

            // The format arguments are out of order on purpose in the string: {1} is the client
            // list and {2} is the worker count.
            connectionsReporter.Snng0nu4be("Status_InfoChannel", string.Format("ClientValidateRequest {0}, ServerWorkersCounts={2}, ClientsList={1}", clientDescription, clientsList, workersCount), false);

            // Only a count above MaxClients sets the flag; the flag is never cleared, so later
            // CheckClientStatus calls keep detaching channels and reporting the limit.
            if (clientCount > licenseParameters.LicenseParameters.MaxClients)
                clientLimitExceeded = true;

            if (clientLimitExceeded)
            {
                Gardalor.RealTimeFrameProviding.ClientLimitExceededEvent limitEvent = new Gardalor.RealTimeFrameProviding.ClientLimitExceededEvent(licenseParameters.LicenseParameters.MaxClients);
                Gardalor.RealTimeFrameProviding.CoreEvent coreEvent = Gardalor.RealTimeFrameProviding.CoreEvent.CreateSystemEvent(limitEvent, SystemInitiators.MYCgUZDTBf(Gardalor.SystemInitiatorTypes.None), Gardalor.RealTimeFrameProviding.EventCategories.None);
                // The limit event is queued on each call while the flag is set, including when it
                // was set earlier by CheckClientStatus.
                EventQueue.Enqueue(coreEvent);
            }
            // The method always returns null; a failed check shows only through
            // clientLimitExceeded and the queued event.
            return null;
        }
    }
}
