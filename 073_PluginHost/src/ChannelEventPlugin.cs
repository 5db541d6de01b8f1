/*
 * Connects a DorraTro event source to the host's event processing. Initialize resolves general and
 * channel settings, builds an EventReceiver that feeds GenerateEvent, then asynchronously acquires
 * a shared consumer from SharedConsumerRegistry and subscribes Processor_Changed, which forwards
 * every received message into that receiver. Dispose undoes this: it cancels a pending
 * acquisition, releases the shared consumer and detaches the handler only when one was acquired,
 * then logs how many consumers the registry still counts.
 */
using System;
using Gardalor.Action_;
using Gardalor.Common;
using Gardalor.EventRegulations;
using Gardalor.Logging;
using Gardalor.ObjectModel;
using Gardalor.Security;
using Gardalor.Tools;
using Gardalor.Expressions_;
using Gardalor.Service_;
using Gardalor.Rbac;
using Gardalor.RealTimeFrameProviding;
using System.Runtime.InteropServices;
using Gardalor.ActionLogging;
using AccessEvent = DorraTro.Client.EventMessage;
using Consumer = DeviceTreeModels.EventReceiver;
using FrameProviding;
using PluginTools;
using DorraTro.Settings.GeneralSettings;
using ExternalSystems.Common.Events;
using ExternalSystems.Common;
using System.Threading;
using DorraTro.Settings.ChannelSettings;

namespace PluginHost
{
    [Guid("60177BAA-8E9E-4038-943A-2789B2FDB126")]
    [LocalizationKey("Plugins.Integration.DorraTro.PluginName")]
    [Loggable]
    class ChannelEventPlugin : EventProcessor
    {
        /// <summary>
        /// Receives every message from Processor_Changed; it is created before the handler is
        /// attached, so the handler never sees it null.
        /// </summary>
        private EventReceiver m_egsEventReceiver;
        private CancellationTokenSource m_cancellationTokenSource;
        /// <summary>
        /// Stays null until AcquireAsync completes; Dispose uses this to decide whether there is
        /// anything to release.
        /// </summary>
        private Consumer m_DorraTroProcessorClient;
        /// <summary>
        /// True once Initialize has passed the settings check; while false, Dispose does nothing at
        /// all.
        /// </summary>
        private bool m_suppressDisposing;

        /// <summary>
        /// Because this is async void, the host does not wait for it: control returns at the first
        /// unfinished await, and every failure is caught and logged here instead of reaching the
        /// caller.
        /// </summary>
        public override async void Initialize(ContextPair configurator)
        {
            // для запуска EventProcessor необходимы оба набора настроек
            if (configurator.First == null || configurator.Second == null)
            {
                PluginInfo.Logger.Error("An error occured while initialize Biostar plugin. Empty configuration..");
                return;
            }

            // Set before the first await, so Dispose still cancels an initialization that is in
            // progress.
            m_suppressDisposing = true;

            try
            {
                m_cancellationTokenSource = new CancellationTokenSource();

                var generalSettings = ObjectResolver.ResolveObject<DorraTroGeneralSettings>(configurator.First);
                var channelSettings = ObjectResolver.ResolveObject<DorraTroChannelSettings>(configurator.Second);

                m_egsEventReceiver = new EventReceiver(channelSettings.EventReceivingSettings, GenerateEvent);
                // A cancellation raised while waiting here is logged at debug level below, not as
                // an error.
                m_DorraTroProcessorClient = await SharedConsumerRegistry<Consumer, DorraTroGeneralSettings, PollingProvider>.Instance.AcquireAsync(generalSettings, m_cancellationTokenSource.Token);
                // The handler is attached only after a successful acquisition, which matches
                // Dispose detaching it only when the client is non-null.
                m_DorraTroProcessorClient.AddReceivedHandler(Processor_Changed);
            }
            catch (OperationCanceledException ex)
            {
                PluginInfo.Logger.Debug(ex, "DorraTro plugin was stopped while trying to initialize");
            }
            catch (Exception ex)
            {
                PluginInfo.Logger.Error(ex, "An error occured while initializing DorraTro plugin");
            }
        }

        private void Processor_Changed(object client, AccessEvent e)
        {
            m_egsEventReceiver.Forward(e);
        }

        /// <summary>
        /// Always throws; settings arrive only through Initialize.
        /// </summary>
        public override ContextPair SetSettings(ContextPair args)
        {
            throw new NotImplementedException("SetSettings moved to IEventProcessorConfigurator");
        }

        public override void Dispose()
        {
            if (!m_suppressDisposing)
                return;

            // Cancel first, so a pending AcquireAsync stops before the client is unregistered.
            m_cancellationTokenSource?.Cancel();

            // Null when initialization failed or was cancelled before the client arrived; only an
            // acquired client is released and unregistered.
            if (m_DorraTroProcessorClient != null)
            {
                SharedConsumerRegistry<Consumer, DorraTroGeneralSettings, PollingProvider>.Instance.Release();
                m_DorraTroProcessorClient.RemoveReceivedHandler(Processor_Changed);
            }

            // Logged on every Dispose that gets past the first check, whether or not a client was
            // acquired.
            PluginInfo.Logger.Debug($"DorraTro stopped event processor. Current number of active consumers = {SharedConsumerRegistry<Consumer, DorraTroGeneralSettings, PollingProvider>.Instance.ConsumerCount()}");
        }
    }
}
