/*
 * Runs one plate-recognition channel: plate events arrive as commands, wait in eventQueue, and
 * leave through NotifyEvent. StartChannel chooses a path by server role. On the platform role, one
 * background thread only forwards queued events. On any other role it sets up a barrier sender, a
 * cached and synchronized car-record store, and optional auto-saving, then starts a thread that
 * matches each plate against stored records, enriches the event and may queue barrier-open
 * commands. Dispose sets the stop flags, waits for whichever thread was started and releases the
 * database session. Subclasses supply the module id and import handling.
 */
using Gardalor.Analysis;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.ScheduledReports;
using AppEnvironment;
using AutoVPRSPlugin;
using CommonTools.DataQueue;
using Framework;
using PlateRecognition;
using PlateRecognition.Commands;
using PlateRecognition.Common;
using PlateRecognition.Events;
using PlateRecognition.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

#pragma warning disable CS0649, IDE0060, CS4014, CS1591, IDE1006, IDE0059, IDE0008, CS1998
// ReSharper disable once CheckNamespace

namespace PlateDatabase
{
    /// <summary>
    /// Abstract worker base; subclasses fill in GenerateModuleId and ApplyImportSettings, and may
    /// read channelSettings, set isSettingsInvalid or call ResetRecognition.
    /// </summary>
    [WorkerModule]
    public abstract class PlateRecognitionModuleBase : WorkerBase, IScheduledReportGenerator
    {
        /// <summary>
        /// Each read returns a new ReportCapability instance.
        /// </summary>
        public IScheduledReportCapability Capability => new ReportCapability();
        /// <summary>
        /// ProcessRawEvent is the producer and the loop started in StartChannel is the single
        /// consumer; Dispose clears it and sets it to null.
        /// </summary>
        protected DataQueue<PlateRecognizedEvent> eventQueue = new DataQueue<PlateRecognizedEvent>( 10, false, false );
        protected ChannelSettings channelSettings;
        /// <summary>
        /// While true, the recognition loop raises IncorrectSettingsEvent on each pass instead of
        /// taking events from the queue.
        /// </summary>
        protected bool isSettingsInvalid;

        /// <summary>
        /// One controller per module, initialized in StartChannel with the settings, the record
        /// store and the barrier command queue; car commands and ResetRecognition go through it.
        /// </summary>
        private readonly ICarCommandProcessor commandProcessor = new CarBarrierController();
        private readonly object syncRoot = new object();
        private readonly ConnectionChecker connectionChecker = new ConnectionChecker();
        /// <summary>
        /// Keys the session and cache registries; Release in Dispose must use the same id that
        /// Acquire used.
        /// </summary>
        private Guid myWorkerId;
        private AutoSaveWriter plateReportAutomaticSaver;
        private BarrierEventSender pluginBarrierControler;
        private ParkingZoneMonitor parkingZoneObserver;
        private bool isParkingMode;
        private ICarStore dbContext;
        private Guid channelId;
        private string dbId;
        private Thread autoVprEventThread;
        /// <summary>
        /// Stops the recognition loop; volatile so the loop sees the write from Dispose on the next
        /// iteration.
        /// </summary>
        private volatile bool ThreadAbortEvent;
        /// <summary>
        /// Records whether the recognition thread was launched, so Dispose joins only a thread that
        /// exists.
        /// </summary>
        private volatile bool recognitionThreadStarted;
        /// <summary>
        /// Stops the distributor loop; it is separate from ThreadAbortEvent so each loop can be
        /// stopped in its own step of Dispose.
        /// </summary>
        private volatile bool threadAbortedEvent;
        private volatile bool LogicThreadStarted;
        private Thread recognitionThread;
        private ParkingReportGenerator reportGen;

        public override void StartChannel( Guid id, PluginHost host, WorkerStartInfo startInfo )
        {
            try
            {
                // Configuration must be applied before any settings are read or any thread starts.
                channelId = id;
                base.ApplyConfiguration( startInfo.Header.Configuration );
                // Resetting both stop flags lets the loops run again when the channel is started
                // after an earlier stop.
                ThreadAbortEvent = false;
                threadAbortedEvent = false;

                var workerData = startInfo.WorkerData;
                // The as-cast yields null when the worker data holds another type, and the
                // defaults are used in that case.
                var chSettings = workerData.ChannelSettings as ChannelSettings ?? ChannelSettings.GetDefaultSettings();
                var generalSettings = workerData.GeneralSettings as GeneralSettings ?? GeneralSettings.GetDefaultSettings();
                // The id must exist before the registry calls below, which file the session and
                // cache under it.
                myWorkerId = GenerateModuleId();

                channelSettings = chSettings;

                dbId = chSettings.DbId;
                isParkingMode = generalSettings.EnableParkingMode;

                // Zones are synchronized into the shared ParkingZoneManager singleton; the monitor
                // is created on both roles, so zone queries work even on the platform role.
                if ( isParkingMode )
                {
                    ParkingZoneManager.Instance().Synchronize( generalSettings.ParkingZones, host.GetContext() );
                    parkingZoneObserver = new ParkingZoneMonitor( NotifyEvent, channelId );
                }

                // The platform role only relays events; it opens no database, so Dispose skips the
                // session release for it.
                if ( GetServerRole() == ServerRole.Platform )
                {
                    autoVprEventThread = new Thread( EventDistibutorLoop )
                    {
                        IsBackground = true,
                        Name = $"EventDistribitor{id}",
                        Priority = ThreadPriorityHelper.GetPriority(),
                    };
                    autoVprEventThread.Start();
                    LogicThreadStarted = true;
                }
                else
                {
                    //generalSettings IpAddress
                    LogHelper.Logger.Info( $"generalSettings: {generalSettings.IpAddress} : {generalSettings.Port}, channel: {id}" );

                    var pCh = host.GetConfiguration().FindChannel( id );

                    // The sender is built even when barrier control is off, because
                    // commandProcessor.Initialize needs its command queue; it is started only when
                    // enabled.
                    pluginBarrierControler = new BarrierEventSender( NotifyEvent, chSettings );

                    if ( channelSettings.PluginBarrierControlEnabled )
                    {
                        pluginBarrierControler.Start();
                    }

                    var databasePath = DatabasePaths.BuildDatabasePath( generalSettings, "PRDATABASE.fdb", dbId );

                    LogHelper.Logger.Info( $"Database path: {databasePath}" );

                    var dbConfig = host.GetConfiguration().GetDatabaseConfig( default( ArchiveDatabaseType ) );

                    // Produces the pair of local and replicated connection settings used by both
                    // registries.
                    var dbSettings = GetDbSettings( generalSettings, dbConfig );

                    // The returned session is cast to CarRepository; any other concrete type
                    // throws InvalidCastException, which the catch below wraps.
                    var carRepository = ( CarRepository )SessionRegistry.Instance().Acquire( myWorkerId, databasePath, dbId, dbSettings, commandProcessor );
                    var carCache = ( CarCacheStore )CacheRegistry.Instance().GetOrCreateStore( myWorkerId, databasePath, dbId, carRepository, commandProcessor, dbSettings );

                    // The recognition loop, the auto-saver and the report generator all read
                    // records through this combined cache-and-repository service.
                    dbContext = new CarRecordSyncService( carCache, carRepository );

                    // Saving needs both the flag and a non-empty path; otherwise the saver stays
                    // null and the loop's null-conditional call skips saving.
                    if ( channelSettings.PluginUseAutoSave && channelSettings.AutoSaveFullPath != "" )
                    {
                        plateReportAutomaticSaver = new AutoSaveWriter( ( (IIdentifiedItem)pCh ).Name,
                            channelSettings.AutoSaveFullPath,
                            channelSettings.AutoSaveMaxFolderSize,
                            dbContext,
                            host.GetContext(),
                            id );
                    }

                    // The processor must be initialized before ProcessCommand can route car
                    // commands to it.
                    commandProcessor.Initialize( channelSettings, dbContext, pluginBarrierControler.GetCommandQueue() );

                    recognitionThread = new Thread( ReceiveAutoPrNotifyLoop )
                    {
                        IsBackground = true,
                        Name = "PlateIdentificate",
                        Priority = ThreadPriorityHelper.GetPriority(),
                    };
                    recognitionThread.Start();
                    recognitionThreadStarted = true;
                    // The report generator exists only on this path; on the platform role
                    // reportGen stays null.
                    reportGen = new ParkingReportGenerator( myWorkerId, host, dbContext );
                }
            }
            catch ( Exception ex )
            {
                // Any failure is logged as fatal and rethrown inside CarException, so the host
                // sees that the start failed.
                var message = "Error Init auto plate recognition. Base.";
                LogHelper.Logger.Fatal( ex, message );
                throw new CarException( message, ex );
            }
        }

        /// <summary>
        /// Known commands are matched by type; anything that is not a CarCommand returns null.
        /// Example: setting a zone from 12 to 20 returns a change event carrying 12 and 20.
        /// </summary>
        public override object ProcessCommand( object command )
        {
            switch ( command )
            {
                case SetZoneCountCommand setZoneCountCmd:

                    // The old count must be read before SetZoneCount overwrites it, because the
                    // event reports both the old and the new value.
                    var lastCount = ( int )ParkingZoneManager.Instance().GetCounter( setZoneCountCmd.ZoneId ).Count();
                    ParkingZoneManager.Instance().SetZoneCount( setZoneCountCmd.ZoneId, setZoneCountCmd.Count );

                    var zone = ParkingZoneManager.Instance().FindZone( setZoneCountCmd.ZoneId );
                    var r = new ParkingZoneCountChangedEvent( setZoneCountCmd.ZoneId, zone.ZoneName, lastCount, ( int )setZoneCountCmd.Count, true );
                    r.Comment = setZoneCountCmd.Comment;

                    return r;

                // The raw event is only queued here; the running loop processes it later on its
                // own thread.
                case ProcessEventFromVideoAnalyticsServerCommand processEventCmd:
                    ProcessRawEvent( processEventCmd.RawEvent );
                    return null;

                case ImportSettingsCommand importSettingsCmd:
                    ApplyImportSettings( importSettingsCmd );
                    return null;
            }

            if ( command is GetParkingZonesDataCommand getParkingZonesCmd )
            {
                // parkingZoneObserver exists only in parking mode; outside it no zone is counted.
                return parkingZoneObserver?.GetZoneCounts().FindAll( d => getParkingZonesCmd.ZoneIds.Contains( d.Item1 ) ) ?? new List<Tuple<Guid, long>>();
            }

            if ( !( command is CarCommand carCommand ) )
                return null;
            // The async call runs on the thread pool and this method blocks on it. If the 60000 ms
            // wait expires, a TimeoutException is thrown while the task keeps running. A faulted
            // task surfaces as an AggregateException from Wait.
            var resultCarCommandTask = Task.Run( async () => await commandProcessor.ExecuteAsync( carCommand ) );

            if ( !resultCarCommandTask.Wait( 60000 ) )
            {
                throw new TimeoutException( "Car->ProcessCommand" );
            }

            return resultCarCommandTask.Result;
        }

#pragma warning disable 1998
        /// <summary>
        /// Only the first parameter is checked; null, empty or another type returns null. Otherwise
        /// the result is the boxed bool from the connection check, with the same 60000 ms limit as
        /// ProcessCommand.
        /// </summary>
        public override object CheckRemoteDbConnection(params object[] parameters)
        {
            if ( parameters == null || parameters.Length == 0 )
                return null;

            if ( parameters[0] is CheckRemoteDbConnCommand commandData )
            {
                var checkTask = Task.Run( async () => await CheckRemoteDbConnAsync( commandData ) );

                if ( !checkTask.Wait( 60000 ) )
                {
                    throw new TimeoutException( "Car->ProcessCommand" );
                }

                return checkTask.Result;
            }

            return null;
        }

        public async Task<IScheduledReportResult> GenerateReportAsync(IScheduledReportSettings settings, CancellationToken cancellationToken)
        {
            // Relies on reportGen, which StartChannel creates only on the non-platform path.
            return await reportGen.GenerateReportAsync( settings, cancellationToken );
        }

        #region Dispose
        /// <summary>
        /// Shutdown order: stop and join the recognition thread, dispose the barrier sender, stop
        /// and join the distributor thread, release the session and stop the saver, and finally
        /// empty the queue. Exceptions are logged, not rethrown.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                // A second call returns here; the finally block still runs, and its
                // null-conditional handles the already-null queue.
                if ( ThreadAbortEvent )
                    return;

                if ( !ThreadAbortEvent )
                {
                    lock ( syncRoot )
                    {
                        ThreadAbortEvent = true;
                    }

                    if ( recognitionThreadStarted )
                    {
                        if ( recognitionThread != null && recognitionThread.IsAlive )
                        {
                            // Join returns after 120000 ms even if the thread is still running,
                            // and shutdown then continues.
                            recognitionThread.Join( 120000 ); //Timeout ReceiveChannelMsgLoop + 60c (Operation with Barrier)
                        }

                        recognitionThreadStarted = false;
                    }
                }

                // The sender is disposed only after the recognition loop has been stopped, because
                // that loop enqueues barrier commands into it.
                pluginBarrierControler?.Dispose();

                if ( !threadAbortedEvent )
                {
                    lock ( syncRoot )
                    {
                        threadAbortedEvent = true;
                    }

                    if ( LogicThreadStarted )
                    {
                        if ( autoVprEventThread != null && autoVprEventThread.IsAlive )
                        {
                            autoVprEventThread.Join( 120000 ); //Timeout ReceiveChannelMsgLoop + 60c (Operation with Barrier)
                        }

                        LogicThreadStarted = false;
                    }
                }

                if ( GetServerRole() != ServerRole.Platform )
                {
                    SessionRegistry.Instance().Release( myWorkerId, dbId );
                    plateReportAutomaticSaver?.Stop();
                }
            }
            catch ( Exception ex )
            {
                LogHelper.Logger.Error( ex, "Error trying to free the resources of the auto module" );
            }
            finally
            {
                // Runs even after a logged exception, so the queue is always emptied and dropped.
                eventQueue?.Clear();
                eventQueue = null;
            }
        }

        #endregion

        #region TemplateMethod

        protected abstract void ApplyImportSettings(ImportSettingsCommand command);
        protected abstract Guid GenerateModuleId();

        #endregion

        /// <summary>
        /// Being static, one lock object is shared by every instance of every subclass.
        /// </summary>
        protected static readonly object StaticSyncRoot = new object();

        protected void ResetRecognition()
        {
            // Only the command processor is stopped; neither loop thread is affected.
            commandProcessor.Stop();
        }

        /// <summary>
        /// Only PlateRecognizedEvent is queued; any other raw event type is silently dropped.
        /// </summary>
        private void ProcessRawEvent( RawEvent rawEvent )
        {
            switch ( rawEvent )
            {
                case PlateRecognizedEvent plateRecEvent:
                    eventQueue.Enqueue( plateRecEvent );
                    break;
            }
        }

        /// <summary>
        /// The local entry uses the channel's general settings. The remote entry takes host, port
        /// and credentials from the archive database config, with IsDedicated false. Both paths are
        /// built with the same dbId.
        /// </summary>
        private ConnectionSettingsPair GetDbSettings(GeneralSettings generalSettings, DatabaseConfig dbConfig)
        {
            var remoteGeneralSettings = GeneralSettings.GetDefaultSettings();

            remoteGeneralSettings.IpAddress = dbConfig.Ip;
            remoteGeneralSettings.Port = dbConfig.Port;
            remoteGeneralSettings.Password = dbConfig.Password;
            remoteGeneralSettings.User = dbConfig.User;
            remoteGeneralSettings.IsDedicated = false;

            // IndexOf('.') gives 10, and inserting at that position yields
            // "PRDATABASEREPLICATED.fdb".
            var pos = "PRDATABASE.fdb".IndexOf('.');
            var remDbName = "PRDATABASE.fdb".Insert( pos, "REPLICATED" );

            var srcDbPath = DatabasePaths.BuildDatabasePath( generalSettings, "PRDATABASE.fdb", dbId );
            var remDbPath = DatabasePaths.BuildDatabasePath( remoteGeneralSettings, remDbName, dbId );

            var srcSettings = new FirebirdConnectionInfo( srcDbPath, generalSettings, dbConfig );
            var remSettings = new FirebirdConnectionInfo( remDbPath, remoteGeneralSettings, dbConfig );

            return new ConnectionSettingsPair( srcSettings, remSettings );
        }

        /// <summary>
        /// Consumes the queue on non-platform roles: each event is matched to a stored car record,
        /// enriched with owner, group and parking data, and sent on with an entrance-forbidden
        /// flag.
        /// </summary>
        private void ReceiveAutoPrNotifyLoop()
        {
            try
            {
                // Both barrier flags are read once, so later changes to channelSettings do not
                // reach this loop until a restart.
                var useBarrier = channelSettings.PluginBarrierControlEnabled;
                var useBarrierAuto = channelSettings.PluginBarrierAutomaticControlEnabled;

                while ( !ThreadAbortEvent )
                {
                    try
                    {

                    if ( isSettingsInvalid )
                    {
                        NotifyEvent(new IncorrectSettingsEvent(), false);
                    }
                    else
                    {
                        if ( isParkingMode )
                        {
                            // update queue
                            parkingZoneObserver?.PublishPeriodicUpdate( DateTime.UtcNow );
                        }

                        // Waits up to 500 ms; the null check below covers a wait with nothing
                        // queued, and the loop then re-checks the stop flag.
                        var recognizedEvent = eventQueue.Dequeue( 500 );

                        if ( !( recognizedEvent is null ) )
                        {
                            if ( channelSettings.PluginUseAutoSave )
                            {
                                plateReportAutomaticSaver?.EnqueueFrame(recognizedEvent);
                            }

                            var entranceForbidden = false;

                            // The first record whose Like accepts the plate text wins; later
                            // matches are ignored.
                            var findCarRecord = dbContext.GetRecords().FirstOrDefault(record => record.Like(recognizedEvent.PlateText));

                            if (findCarRecord != null)
                            {
                                var strGroup = string.Empty;
                                var groupIndex = 0;

                                // Example: for groups "Staff" and "VIP", strGroup becomes "Staff,
                                // VIP". A single Intercept group forbids entry. Each OpenBarrier
                                // group queues its own open command when both barrier flags are
                                // on, so two such groups queue two commands.
                                foreach (var group in findCarRecord.Groups)
                                {
                                    if ( groupIndex++ != 0 )
                                    {
                                        strGroup += ", ";
                                    }

                                    strGroup += group.Name;

                                    if ( group.Intercept )
                                    {
                                        entranceForbidden = true;
                                    }

                                    if ( group.OpenBarrier && ( useBarrier && useBarrierAuto ) )
                                    {
                                        pluginBarrierControler.GetCommandQueue().Enqueue(new CmdUpBarrierEvent("Automatic Open: Gardalor Server Analyst", true));
                                    }
                                }

                                recognizedEvent.CatalogId = findCarRecord.Id;
                                recognizedEvent.Groups = strGroup;

                                recognizedEvent.FirstName = findCarRecord.CarOwnerFirstName;
                                recognizedEvent.LastName = findCarRecord.CarOwnerSecondName;
                                recognizedEvent.Patronymic = findCarRecord.CarOwnerThirdName;
                                recognizedEvent.CarBrand = findCarRecord.CarModel;
                                recognizedEvent.CarColor = findCarRecord.CarColor;
                                recognizedEvent.AdditionalInfo = findCarRecord.AdditionalInfo;
                                recognizedEvent.ExternalId = findCarRecord.ExternalId;
                                recognizedEvent.ExternalOwnerId = findCarRecord.ExternalOwnerId;

                                // Set only on a catalog match; unmatched plates go out
                                // unidentified, with entranceForbidden still false.
                                recognizedEvent.IsIdentified = true;

                            }

                            if ( isParkingMode )
                            {
                                // Only the first returned tuple is used. Its first item supplies
                                // the parking times and count, and its second item marks capacity
                                // as exceeded.
                                var parkEvents = parkingZoneObserver?.ProcessPlateRecognized(recognizedEvent);

                                if ( parkEvents != null && parkEvents.Any() )
                                {
                                    var parkEventTuple = parkEvents[0];
                                    var parkEvent = parkEventTuple.Item1;
                                    recognizedEvent.ParkingTimeSec = parkEvent.ParkingTimeSec;
                                    recognizedEvent.ParkingTimeExceeded = parkEvent.ParkingTimeExceeded;
                                    recognizedEvent.CurrentParkingCount = parkEvent.CurrentCount;

                                    if ( parkEventTuple.Item2.IsEnabled() )
                                    {
                                        recognizedEvent.CapacityExceeded = true;
                                    }
                                }
                            }

                            NotifyEvent(recognizedEvent, entranceForbidden);
                        }
                    }
                    }
                    catch ( Exception ex ) when ( !( ex is ThreadAbortException ) )
                    {
                        LogHelper.Logger.Error( ex, "Process one event" );
                    }
                }
            }
            catch ( ThreadAbortException ex )
            {
                LogHelper.Logger.Error( ex, "Process one event And Abort" );
            }
            catch ( Exception ex )
            {
                LogHelper.Logger.Error( ex, "Process one event" );
            }
        }

        /// <summary>
        /// On the platform role, forwards each queued event unchanged, with no record lookup, until
        /// threadAbortedEvent is set.
        /// </summary>
        private void EventDistibutorLoop()
        {
            try
            {
                while ( !threadAbortedEvent )
                {
                    try
                    {
                    var singleEvent = eventQueue.Dequeue( 500 );
                    if ( singleEvent is null )
                        continue;
                    NotifyEvent( singleEvent, false );
                    }
                    catch ( Exception ex ) when ( !( ex is ThreadAbortException ) )
                    {
                        LogHelper.Logger.Error( ex, "EventDistributor" );
                    }
                }
            }
            catch ( Exception ex )
            {
                LogHelper.Logger.Error( ex, "EventDistributor" );
            }
        }

        private Task<bool> CheckRemoteDbConnAsync(CheckRemoteDbConnCommand command)
        {
            // The path comes from the command's settings but uses this module's dbId, so it checks
            // the same database name on the host given in the command.
            var path = DatabasePaths.BuildDatabasePath(command.GeneralSettings, "PRDATABASE.fdb", dbId);
            return connectionChecker.CanConnectAsync(command.GeneralSettings, path);
        }
    }
}
