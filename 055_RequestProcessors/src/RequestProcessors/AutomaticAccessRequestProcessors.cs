/*
 * These request processors check a client's access and then carry out system-level work: reading
 * disk state or formatting a drive, configuring a network adapter, reading or setting the clock,
 * syncing time from the calling client, publishing an alarm-monitor event, giving a fixed SAU
 * reply, and querying or restarting a watchdog port. Streamed processors fill a DataQueue that is
 * also assigned to queueReader, and report completion through _WorkDone; _Release drops the queue.
 * Most validators follow one pattern: an optional edition-capability check, then CanConfigure or
 * super-user authentication, and otherwise an anti-flood check followed by
 * ServerAccessDeniedException. Long or disruptive work runs on ThreadWrapper threads so the
 * request thread is not blocked.
 */
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.ClientServer.Exceptions;
using Gardalor.Core;
using Gardalor.PlatformDependent.SystemClock;
using Gardalor.PlatformDependent.SystemClock.Exceptions;
using Gardalor.PlatformDependent.NetworkInterfaces;
using Gardalor.StorageDriveManagement;
using Gardalor.Util;
using ServerCore;
using System;
using System.Collections.Generic;
using System.Threading;
using Gardalor.ClientServer.Watchdog;
using KeepAliveEvent = Gardalor.ClientServer.KeepAliveEvent;
using NetworkAdapterInfo = ServerCore.NetworkAdapterInfo;

namespace RequestProcessors
{
    /// <summary>
    /// Streams either one snapshot of system disk state, or the progress of a system drive format
    /// as periodic keep-alives and then, on success, a final disk state.
    /// </summary>
    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = false, NeedLicense = false, NeedSameVersion = true, CanExecuteWhenIncorrectState = true)]
    class DriveHardwareRequestProcessor: StreamedRequestProcessor<DriveHardwareRequest, object>
    {
        private readonly IAuthorizator authorizator;
        
        /// <summary>
        /// Written by _Initialize and _PrepareDataForSending and read through queueReader, which is
        /// the same object; _Release sets it to null.
        /// </summary>
        private DataQueue<object> queue;
        /// <summary>
        /// Set only on the format thread after FormatDrive returns without throwing, and read on
        /// the request thread after Join reports the thread finished, hence volatile.
        /// </summary>
        private volatile bool formatSucceeded;
        private volatile bool isWorking;
        /// <summary>
        /// Millisecond values from Environment.TickCount; elapsed time is taken as the difference
        /// between two readings.
        /// </summary>
        private int lastKeepAliveTick;
        private int startTick;
        private ThreadWrapper formatThread;
        private readonly DriveService driveService;

        public override string ToString()
        {
            return "DriveHardwareRequestProcessor";
        }

        public DriveHardwareRequestProcessor(RequestContext context,
                                    IAuthorizator authorizator)
        {
            driveService = context.GetDriveService();
            this.authorizator = authorizator;

            MaxSentObjects = 5;

            // Capacity 32; assigning it to queueReader makes the base class read exactly what this
            // processor enqueues.
            queue = new DataQueue<object>(32);
            queueReader = queue;
        }

        protected override void _Initialize(DriveHardwareRequest request)
        {
            // The state-only action enqueues one snapshot right away; formatThread stays null, so
            // isWorking is false and the work counts as done once the queue drains.
            if (request.Action == DriveHardwareRequest.SetDriveHardwaresAction.GetSystemDiskState)
            {
                queue.Enqueue(driveService.GetSystemDiskState());
            }
            else if(request.Action == DriveHardwareRequest.SetDriveHardwaresAction.FormatSystemDrive)
            {
                // Formatting runs on its own thread so that _PrepareDataForSending can keep
                // polling it and sending keep-alives; the ThreadArgs cancellation token is passed
                // on to FormatDrive.
                formatThread = Gardalor.Util.ThreadWrapper.Run((Gardalor.Util.ThreadArgs args) =>
                {
                    try
                    {
                        var cancellationToken = args.CancellationToken;
                        driveService.FormatDrive(request.DriveName, cancellationToken);
                        formatSucceeded = true;
                    }
                    catch (ThreadAbortException)
                    {
                        // Exception is ignored
                    }
                    catch (Exception exc)
                    {
                        // Any failure other than a thread abort is logged and leaves
                        // formatSucceeded false, so no final disk state is queued.
                        LoggerFactory.LogError(exc, "fdfmkvfkfdkmfkdf");
                    }

                }, "FormatDrive");
            }

            // Any action other than the two handled above also leaves formatThread null, so
            // nothing is queued and _WorkDone is true at once.
            isWorking = formatThread != null;
            lastKeepAliveTick = Environment.TickCount;
            startTick  = Environment.TickCount;
        }

        protected override void _PrepareDataForSending(DriveHardwareRequest request)
        {
            if (!isWorking)
                return;

            if (formatThread == null)
                return;

            // Waits up to 500 ms; true means the format thread has ended, whether it succeeded or
            // failed.
            if (formatThread.Join(500))
            {
                isWorking = false;

                // After a failed format nothing is enqueued, so the client sees the stream end
                // with no disk state.
                if (formatSucceeded)
                {
                    queue.Enqueue(driveService.GetSystemDiskState());
                }

                return;
            }

            // 600000 ms is a 10-minute cap. Past it the processor stops waiting, but the format
            // thread itself is left running until _Release calls InterruptAndStop.
            if (Environment.TickCount - startTick > 600000)
            {
                isWorking = false;

                return;
            }

            // Sends at most one keep-alive per 45 s of waiting; for example, with
            // lastKeepAliveTick at 1000, the next one goes out on the first poll after the tick
            // passes 46000.
            if (Environment.TickCount - lastKeepAliveTick > 45000)
            {
                lastKeepAliveTick = Environment.TickCount;

                queue.Enqueue(new KeepAliveEvent());
            }
        }

        protected override bool _WorkDone
        {
            // Requiring an empty queue as well as a finished format ensures the final disk state
            // is sent before the stream is reported complete.
            get { return !isWorking && queue.Count <= 0; }
        }

        protected override void _Release()
        {
            queue = null;
            formatThread?.InterruptAndStop();
        }

        protected override Exception _ValidateRequestSafe(DriveHardwareRequest request)
        {
            // The edition check comes before any credential check, so an unsupported edition is
            // refused even for valid users.
            if (!MacroscopEditionCapabilities.IsSupportDriveHadwareInfo( MacroscopEditionCapabilities.GetCurrentServerEdition()))
            {
                return new Exception("Installing disk settings is not supported.");
            }

            // Either configuration rights or super-user credentials are enough; null means the
            // request is accepted.
            if (authorizator.CanConfigure(request.AuthInfo) || authorizator.AuthenticateSuperUser(request.AuthInfo))
                return null;

            CheckAntiFloodWhenIncorrectLoginOrPassword();
            return new ServerAccessDeniedException(GetType().Name);
        }
    }

    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = false, NeedLicense = false, NeedSameVersion = false, CanExecuteWhenIncorrectState = true)]
    public class SetNetworkAdapterRequestProcessor: RequestProcessor<SetNetworkAdapterRequest>
    {
        private readonly RequestContext context;
        private readonly EventLogger eventLogger;
        private readonly IAuthorizator authorizator;

        public SetNetworkAdapterRequestProcessor(RequestContext context,
                                    EventLogger eventLogger,
                                    IAuthorizator authorizator)
        {
            this.context = context;
            this.eventLogger = eventLogger;
            this.authorizator = authorizator;
        }

        public override string ToString()
        {
            return "SetNetworkAdapterRequestProcessor";
        }

        protected override Exception _ValidateRequestSafe(SetNetworkAdapterRequest request)
        {
            if (!MacroscopEditionCapabilities.IsSupportNetworkInterfaces(MacroscopEditionCapabilities.GetCurrentServerEdition()))
            {
                return new Exception("Changing the settings of the network adapter is not supported.");
            }

            if (authorizator.CanConfigure(request.AuthInfo) || authorizator.AuthenticateSuperUser(request.AuthInfo))
                return null;

            CheckAntiFloodWhenIncorrectLoginOrPassword();
            return new ServerAccessDeniedException(GetType().Name);
        }

        protected override void ProcessRequestInternal(SetNetworkAdapterRequest request)
        {
            // The adapter is configured on a background thread, so this method returns before the
            // change is made and no outcome is sent back to the client.
            ThreadWrapper.RunWithParameter(request.AdapterInfo, SetAdapter, "Set Adapter Thread");
        }

        /// <summary>
        /// Runs on the background thread; every exception is caught and logged here, including a
        /// failed cast of the thread parameter.
        /// </summary>
        private void SetAdapter(ThreadArgs args)
        {
            try
            {
                System.Threading.Thread.Sleep(1000); // Иначе сетевая карта запускается, но с default gateway 0.0.0.0

                var adapterInfo = (NetworkAdapterInfo)args.Parameter;

                var adapterService = context.GetNetworkAdapterService();
                try
                {
                    // A null IsDhcpEnabled is passed as false, meaning static addressing.
                    adapterService.ConfigureAdapter(adapterInfo.ServiceName,
                                  adapterInfo.MacAddress,
                                  adapterInfo.IsDhcpEnabled.GetValueOrDefault(),
                                  adapterInfo.ConfIpAddresses,
                                  adapterInfo.ConfIpSubnets,
                                  adapterInfo.ConfDefaultIpGateways,
                                  adapterInfo.ConfDnsServers);
                }
                finally
                {
                    // Being in finally, the second pause and event 12 happen whether or not
                    // ConfigureAdapter threw; the outer catch then logs the exception.
                    System.Threading.Thread.Sleep(1000);
                    eventLogger.LogEvent(12, "");
                }
            }
            catch (Exception exc)
            {
                LoggerFactory.LogError(exc, "");
            }
        }
    }

    // Не ставим NeedSameVersion, чтобы инструмент временной синхронизации мог работать между различными версиями 
    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = false, NeedLicense = false, NeedSameVersion = false, CanExecuteWhenIncorrectState = true)]
    class SetOrGetTimeRequestProcessor : StreamedRequestProcessor<SetOrGetTimeRequest, SetOrGetTimeRequest.McTimeStatus>
    {
        private readonly RequestContext context;
        private readonly IAuthorizator authorizator;

        /// <summary>
        /// Capacity 1 suffices because each request enqueues exactly one status.
        /// </summary>
        private DataQueue<SetOrGetTimeRequest.McTimeStatus> queue;
        private bool isDone;

        public override string ToString()
        {
            return "SetOrGetTimeRequestProcessor";
        }

        public SetOrGetTimeRequestProcessor(RequestContext context,
                                    IAuthorizator authorizator)
        {
            queue = new DataQueue<SetOrGetTimeRequest.McTimeStatus>(1);

            this.context = context;

            this.authorizator = authorizator;

            queueReader = queue;
        }

        protected override void _Initialize(SetOrGetTimeRequest request)
        {
        }

        /// <summary>
        /// For the set action the clock is changed before the status is read, so the status
        /// returned already reflects the new time.
        /// </summary>
        protected override void _PrepareDataForSending(SetOrGetTimeRequest request)
        {
            if (request.Action == SetOrGetTimeRequest.SetOrGetTimeAction.SetMcTime)
            {
                // SetTimeInUtcTicks is interpreted as UTC ticks.
                context.GetTimeService().SetSystemTime(new DateTime(request.SetTimeInUtcTicks, DateTimeKind.Utc));

                isDone = true;
            }

            // Local time is read once, and UTC ticks, the DST flag and the offset are all derived
            // from that single value so they stay consistent.
            var now = DateTime.Now;

            var status = new SetOrGetTimeRequest.McTimeStatus();
            // If reading a field throws, the error is logged and the partly filled status is still
            // enqueued.
            try
            {
                status.UtcTicks = now.ToUniversalTime().Ticks;
                status.IsDaylightSavingTime = now.IsDaylightSavingTime();
                status.UtcOffset = TimeZone.CurrentTimeZone.GetUtcOffset(now);
            }
            catch (Exception exc)
            {
                LoggerFactory.LogError(exc, "sisdifsi");
            }

            queue.Enqueue(status);

            // Done after the first call, so each request yields a single status.
            isDone = true;
        }

        protected override bool _WorkDone
        {
            get { return isDone; }
        }

        protected override void _Release()
        {
            queue = null;
        }

        protected override Exception _ValidateRequestSafe(SetOrGetTimeRequest request)
        {
            // Tracked before any check, so denied requests are counted too.
            ActivityLog.Track("SetOrGetTime");

            // Reading the time needs no credentials; only setting it requires configuration or
            // super-user rights.
            if (request.Action == SetOrGetTimeRequest.SetOrGetTimeAction.GetMcTime)
                return null;

            if (authorizator.CanConfigure(request.AuthInfo) || authorizator.AuthenticateSuperUser(request.AuthInfo))
                return null;

            CheckAntiFloodWhenIncorrectLoginOrPassword();
            return new ServerAccessDeniedException(GetType().Name);
        }
    }

    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
    public class ShowInAlarmMonitorRequestProcessor: RequestProcessor<ShowInAlarmMonitorRequest>
    {
        public override string ToString()
        {
            return "ShowInAlarmMonitorRequestProcessor";
        }

        protected override void ProcessRequestInternal(ShowInAlarmMonitorRequest request)
        {
            var eventInfo = new Gardalor.RealTimeFrameProviding.ShowInAlarmMonitorEvent(request.ChId, request.Msg);
            // Wraps the channel id and message in a system core event whose initiator is a
            // pseudo-device, and publishes it to the server core.
            ServerCoreAccessor.PublishCoreEvent(Gardalor.RealTimeFrameProviding.CoreEvent.CreateSystemEvent(eventInfo, EventInitiatorFactory.Create(Gardalor.SystemInitiatorTypes.PseudoDevice), 0));
        }
    }

    // Не ставим NeedSameVersion, чтобы инструмент временной синхронизации мог работать между различными версиями 
    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = false, NeedLicense = true, NeedSameVersion = false, CanExecuteWhenIncorrectState = true)]
    class SyncTimeRequestProcessor : RequestProcessor<SyncTimeRequest>
    {
        private readonly RequestContext context;
        private readonly IGeneralConfigParamsReader configParamsReader;
        private readonly IAuthorizator authorizator;

        private string serverAddress;

        public override string ToString()
        {
            return "SyncTimeRequestProcessor";
        }

        public SyncTimeRequestProcessor(RequestContext context, 
                                    IGeneralConfigParamsReader configParamsReader, 
                                    IAuthorizator authorizator)
        {
            this.context = context;
            this.configParamsReader = configParamsReader;
            this.authorizator = authorizator;
        }

        protected override Exception _ValidateRequestSafe(SyncTimeRequest request)
        {
            // When no configuration exists, every caller is accepted; once it exists, only
            // super-user credentials pass, and configuration rights alone are not enough.
            if (!configParamsReader.ConfigExists)
                return null;

            if (authorizator.AuthenticateSuperUser(request.AuthInfo))
                return null;

            CheckAntiFloodWhenIncorrectLoginOrPassword();
            return new ServerAccessDeniedException(GetType().Name);
        }

        protected override void ProcessRequestInternal(SyncTimeRequest request)
        {
            // The calling client's own address is used as the time source, so the server
            // synchronises to the client that sent the request.
            serverAddress = ClientData.ClientAddress;

            var timeService = context.GetTimeService();

            try
            {
                timeService.SynchronizeWithServer(serverAddress);

                ActionLog.Write(this, "Successful time sync with server " + serverAddress);
            }
            catch (SynchronizeSystemTimeException exc)
            {
                // Only SynchronizeSystemTimeException is caught and recorded as an unsuccessful
                // attempt; other exceptions propagate out of this method.
                LoggerFactory.LogMessage(exc.ToString());

                ActionLog.Write(this, "Unsuccessful time synchronization attempt with server " + serverAddress);
            }
        }
    }

    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = false, NeedLicense = false, NeedSameVersion = false, CanExecuteWhenIncorrectState = true)]
    class SauAddressRequestProcessor : StreamedRequestProcessor<SAUAddressRequest, string>
    {
        private DataQueue<string> queue;
        private bool isDone;

        public SauAddressRequestProcessor()
        {
            queue = new DataQueue<string>(1);

            MaxSentObjects = 1;

            queueReader = queue;
        }

        protected override void _Initialize(SAUAddressRequest request)
        {
        }

        protected override void _PrepareDataForSending(SAUAddressRequest request)
        {
            // Always replies with this fixed text as its single item and then reports the work as
            // done.
            queue.Enqueue("We do not have SAU");

            isDone = true;
        }

        protected override bool _WorkDone
        {
            get { return isDone; }
        }

        protected override void _Release()
        {
            queue = null;
        }
    }

    [RequestProcessorRegInfo(NeedAuth = false, NeedConfig = false, NeedLicense = false, NeedSameVersion = true)]
    class WatchdogRequestProcessor: SingleObjectRequestProcessor<WatchdogRequest, object>
    {
        private readonly IResourceSession resourceSession;
        private readonly IAuthorizator authorizator;

        private object result;

        public WatchdogRequestProcessor(IResourceSession resourceSession, IAuthorizator authorizator)
        {
            this.resourceSession = resourceSession;
            this.authorizator = authorizator;
        }
        /// <summary>
        /// All watchdog work runs during validation: the outcome is stored in result, which
        /// ProcessAndGetResult returns unchanged, and any error becomes the validation failure.
        /// </summary>
        protected override Exception _ValidateRequestSafe(WatchdogRequest request)
        {
            // The processor is registered without auth, so only RestartPort is checked here; the
            // status and path queries need no credentials.
            if (request.RequestAction == WatchdogRequestAction.RestartPort
                && !authorizator.CanConfigure(request.AuthInfo) && !authorizator.AuthenticateSuperUser(request.AuthInfo))
            {
                CheckAntiFloodWhenIncorrectLoginOrPassword();
                return new ServerAccessDeniedException(GetType().Name);
            }

            try
            {
                // Returns the session's status text without opening any port.
                if (request.RequestAction == WatchdogRequestAction.GetExecPath)
                {
                    result = resourceSession.GetStatusText();
                    return null;

                }

                var portName = request.PortName;
                var watchdogClient = resourceSession.OpenResource(portName);

                if (request.RequestAction == WatchdogRequestAction.GetStatus)
                {
                    // Blocks on the async call with a token that can never be cancelled; a failure
                    // surfaces wrapped in an AggregateException and is returned by the catch
                    // below.
                    result = watchdogClient.GetWatchdogInfoAsync(new CancellationToken()).Result;
                }

                if (request.RequestAction == WatchdogRequestAction.RestartPort)
                {
                    // Restarting stops the port client and waits for completion; result stays
                    // null, so the reply carries no data.
                    watchdogClient.StopAsync(new CancellationToken()).Wait();
                }
            }
            catch (Exception exc)
            {
                return exc;
            }

            return null;
        }
        protected override object ProcessAndGetResult(WatchdogRequest request)
        {
            return result;
        }
    }
}
