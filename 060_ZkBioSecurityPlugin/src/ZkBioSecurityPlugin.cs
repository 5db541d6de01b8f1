/*
 * Turns real-time access events from a shared connector into raw events for the host.
 * ZkBioSecurityPluginInfo registers the event processor. The processor's Initialize resolves
 * general and channel settings, builds an EventForwarder, acquires a connector from a registry
 * shared across processors and subscribes to its EventReceived. Each event then goes through
 * OnRealTimeEvent to the forwarder, which filters it by monitored names, maps its fields and calls
 * the generate delegate. Dispose cancels a pending acquisition and releases the connector only
 * when acquisition completed.
 */
using Gardalor;
using Gardalor.Action_;
using Gardalor.RealTimeFrameProviding;
using ZkBioSecurity.Common;
using AccessEvents;
using PluginTools;
using Gardalor.Common;
using ZkBioSecurityConnector = AccessEvents.EventReceiver;
using ZkBioSecurityApiClient = AccessEvents.ConnectionManager;
using ZkBioSecurityRealTimeEventArgs = AccessEvents.AccessEvent;
using System;
using PluginContracts;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using ZkBioSecurity;
using ZkBioSecurity.Settings.ChannelSettings;
using ZkBioSecurity.Settings.GeneralSettings;
using GeneralSettings = ZkBioSecurity.Settings.GeneralSettings.ZkBioSecurityGeneralSettings;

namespace ZkBioSecurityPlugin
{
    /// <summary>
    /// Keeps the host's generate delegate and the channel's receiving settings for its lifetime,
    /// and uses both for every event it handles.
    /// </summary>
    class EventForwarder
    {
        private readonly GenerateEventDelegate generateEvent;
        private readonly EventReceivingSettings settings;

        public EventForwarder(GenerateEventDelegate generateEvent, EventReceivingSettings settings)
        {
            this.generateEvent = generateEvent;
            this.settings = settings;
        }

        /// <summary>
        /// Events rejected by IsMonitored are dropped silently. Null string fields become empty
        /// strings, so the raw event never carries null text.
        /// </summary>
        public void HandleRawEvent(ZkBioSecurityRealTimeEventArgs eventArgs)
        {
            if (!IsMonitored(eventArgs))
            {
                return;
            }
            var emptyValue = string.Empty;
            var rawEvent = new ZkBioSecurityRawEvent
            {
                EventId = eventArgs.Id
            };
            ((RawEvent)rawEvent).EventTime = ParseEventTime(eventArgs.EventTime);
            rawEvent.Pin = eventArgs.Pin ?? emptyValue;
            rawEvent.Name = eventArgs.Name ?? emptyValue;
            rawEvent.LastName = eventArgs.LastName ?? emptyValue;
            rawEvent.DepartmentName = eventArgs.DeptName ?? emptyValue;
            rawEvent.AreaName = eventArgs.AreaName ?? emptyValue;
            rawEvent.CardNumber = eventArgs.CardNo ?? emptyValue;
            rawEvent.DeviceSn = eventArgs.DevSn ?? emptyValue;
            rawEvent.VerifyModeName = eventArgs.VerifyModeName ?? emptyValue;
            rawEvent.EventName = eventArgs.EventName ?? emptyValue;
            rawEvent.EventPointName = eventArgs.EventPointName ?? emptyValue;
            rawEvent.ReaderName = eventArgs.ReaderName ?? emptyValue;
            rawEvent.AccZone = eventArgs.AccZone ?? emptyValue;
            rawEvent.DeviceName = eventArgs.DevName ?? emptyValue;
            rawEvent.LogId = eventArgs.LogId ?? emptyValue;
            rawEvent.EventNumber = eventArgs.EventNo;
            // int.Parse throws on a null or non-numeric level, and the exception goes back to
            // whoever raised EventReceived, so no event is generated.
            rawEvent.EventLevel = int.Parse(eventArgs.EventLevel);
            rawEvent.DoorName = eventArgs.DoorName ?? emptyValue;
            // EventType gets the same EventNo value as EventNumber.
            rawEvent.EventType = eventArgs.EventNo;
            generateEvent.Invoke(rawEvent, false);
        }

        /// <summary>
        /// Parses with the current culture, marks the result as local time and converts it to UTC.
        /// For example, 14:30 parsed on a machine at UTC+2 becomes 12:30 UTC.
        /// </summary>
        private DateTime ParseEventTime(string value)
        {
            return DateTime.SpecifyKind(DateTime.Parse(value), DateTimeKind.Local).ToUniversalTime();
        }

        /// <summary>
        /// When filtering is off, every event passes. When it is on, an event passes if its device,
        /// door or reader name equals any entry in the matching list. String == is ordinal and
        /// case-sensitive, so with all three lists empty, every event is rejected.
        /// </summary>
        private bool IsMonitored(ZkBioSecurityRealTimeEventArgs eventArgs)
        {
            if (!settings.IsObjectFilteringEnabled)
            {
                return true;
            }
            foreach (var device in settings.DeviceMonitoringList)
            {
                if (device.Name == eventArgs.DevName)
                {
                    return true;
                }
            }
            foreach (var door in settings.DoorMonitoringList)
            {
                if (door.Name == eventArgs.DoorName)
                {
                    return true;
                }
            }
            foreach (var reader in settings.ReaderMonitoringList)
            {
                if (reader.Name == eventArgs.ReaderName)
                {
                    return true;
                }
            }
            return false;
        }
    }

    [Guid("114B786D-7C4C-48A0-B09D-12EB4573B4C5")]
    [AnalystNameKeyAttribute("Plugins.Integration.ZkBioSecurity.PluginName")]
    internal class ZkBioSecurityPluginInfo : IPluginDescriptor
    {
        private readonly Guid id = new Guid("2378D6DE-203A-473C-A523-E5370E223A56");
        private readonly string name = "Plugins.Integration.ZkBioSecurity.PluginName";
        private readonly string manufacturer = string.Empty;

        public Guid Id => id;

        public string Name => name;

        public string Manufacturer => manufacturer;

        /// <summary>
        /// Registers only the event processor type with the host.
        /// </summary>
        public void Initialize(IPluginRegistrar provider)
        {
            provider.Register(typeof(ZkBioSecurityEventProcessor));
        }
    }

    [Guid("D80274FC-04E0-41BC-B3D4-051130F8707D")]
    [ChannelAnalystAttribute]
    [AnalystNameKeyAttribute("Plugins.Integration.ZkBioSecurity.PluginName")]
    internal class ZkBioSecurityEventProcessor : EventProcessor
    {

        /// <summary>
        /// Stays null until AcquireAsync completes, and Dispose relies on this to decide whether to
        /// release.
        /// </summary>
        private ZkBioSecurityConnector connector;
        private bool isInitialized;
        private CancellationTokenSource cancellationTokenSource;
        private EventForwarder eventForwarder;

        /// <summary>
        /// async void means the host does not wait for acquisition to finish. Every exception is
        /// caught and logged here rather than rethrown. When either half of the configuration is
        /// null, isInitialized stays false, so a later Dispose does nothing.
        /// </summary>
        public override async void Initialize(ContextPair configuration)
        {
            if ((configuration.First == null || configuration.Second == null))
            {
                Logger.GetLogger().Error("An error occured while initialize ZkBioSecurity plugin. Empty configuration..");
                return;
            }
            // Set before acquiring the connector so Dispose still cancels an Initialize that is
            // still awaiting.
            isInitialized = true;
            try
            {
                // Created before the await so that Dispose can cancel the acquisition through this
                // token.
                cancellationTokenSource = new CancellationTokenSource();
                var generalSettings = ObjectResolver.ResolveInstance<GeneralSettings>(configuration.First);
                var channelSettings = ObjectResolver.ResolveInstance<ZkBioSecurityChannelSettings>(configuration.Second);
                // The forwarder exists before the subscription below, so OnRealTimeEvent never
                // sees it as null.
                eventForwarder = new EventForwarder(GenerateEvent, channelSettings.EventReceivingSettings);
                connector = await SharedConsumerRegistry<ZkBioSecurityConnector, GeneralSettings, ZkBioSecurityConnectorFactory>.Instance.AcquireAsync(generalSettings, cancellationTokenSource.Token);
                connector.EventReceived += OnRealTimeEvent;
                Logger.GetLogger().Info($"ZkBioSecurity event processor initialized. Current number of active consumers = {SharedConsumerRegistry<ZkBioSecurityConnector, GeneralSettings, ZkBioSecurityConnectorFactory>.Instance.ConsumerCount()}");
            }
            catch (OperationCanceledException ex)
            {
                Logger.GetLogger().Warning(ex, "ZkBioSecurity plugin was stopped while trying to initialize");
            }
            catch (Exception ex)
            {
                Logger.GetLogger().Error(ex, $"An error occured while initializing ZkBioSecurity plugin");
            }
        }

        /// <summary>
        /// Always throws; this processor cannot apply settings through this path.
        /// </summary>
        public override ContextPair SetSettings(ContextPair configuration)
        {
            throw new NotImplementedException("SetSettings moved to IEventProcessorConfigurator");
        }

        public override void Dispose()
        {
            if (!isInitialized)
            {
                return;
            }
            // Cancelling makes a still-pending AcquireAsync end with OperationCanceledException,
            // which Initialize logs as a warning.
            cancellationTokenSource?.Cancel();
            if (connector != null)
            {
                // Only release and unsubscribe when acquisition finished, pairing with the
                // AcquireAsync in Initialize; connector stays null if Initialize was cancelled or
                // failed.
                SharedConsumerRegistry<ZkBioSecurityConnector, GeneralSettings, ZkBioSecurityConnectorFactory>.Instance.Release();
                connector.EventReceived -= OnRealTimeEvent;
            }
            // The count is read after Release, so it no longer includes this processor when it had
            // acquired a connector.
            Logger.GetLogger().Debug($"ZkBioSecurity stopped event processor. Current number of active consumers = {SharedConsumerRegistry<ZkBioSecurityConnector, GeneralSettings, ZkBioSecurityConnectorFactory>.Instance.ConsumerCount()}");
        }

        private void OnRealTimeEvent(object sender, ZkBioSecurityRealTimeEventArgs eventArgs)
        {
            eventForwarder.HandleRawEvent(eventArgs);
        }

    }

    class ZkBioSecurityConnectorFactory : ISharedSourceLoader<ZkBioSecurityConnector, GeneralSettings>
    {
        /// <summary>
        /// Builds the connector synchronously with an API client made from the settings and the
        /// polling period in milliseconds, then returns it as an already-completed task.
        /// </summary>
        public Task<ZkBioSecurityConnector> LoadAsync(GeneralSettings settings, CancellationToken cancellationToken)
        {
            return Task.FromResult(new ZkBioSecurityConnector(new ZkBioSecurityApiClient(settings), settings.PollingPeriodMs));
        }
    }

    /// <summary>
    /// Derives from the shared registry type and adds no members of its own.
    /// </summary>
    class ZkBioSecurityConnectorManager : SharedConsumerRegistry<ZkBioSecurityConnector, GeneralSettings, ZkBioSecurityConnectorFactory>
    {
    }
}
