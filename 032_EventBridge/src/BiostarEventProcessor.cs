/*
 * Runs one Biostar event channel. Initialize checks the settings pair, builds a RawEventForwarder
 * around GenerateEvent, gets an EventReceiver from the SharedConsumerRegistry instance and
 * subscribes to its Received event. Dispose cancels any acquisition still pending, calls Release
 * on the registry and unsubscribes. Each received event goes from OnEventReceived into the
 * forwarder, which filters it and raises it through GenerateEvent. Dispose does nothing unless
 * Initialize got past the settings check.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Action_;
using PluginTools;
using PluginContracts;
using EventReceiver = BioStar.Rest.Models.EventReceiver;
using Event = BioStar.Rest.Models.Event;
using ContextPair = Gardalor.Common.ContextPair;
using Torvinix.Biostar2;
using Torvinix.Biostar2.Settings;
using Torvinix.Biostar2.Settings.ChannelSettings;
using System.Threading;

namespace EventBridge
{
    [AnalystNameKeyAttribute("Plugins.Integration.Biostar2.PluginName")]
    [System.Runtime.InteropServices.Guid("0538DFDB-F056-48B0-8F73-884E9165CB13")]
    [ChannelAnalystAttribute]
    internal class BiostarEventProcessor : EventProcessor
    {
        /// <summary>
        /// Assigned only after AcquireAsync completes, so it stays null if acquisition was
        /// cancelled or threw.
        /// </summary>
        private EventReceiver _eventHandler;
        private BiostarChannelSettings _consumerSettings;
        private bool _initialized;

        private CancellationTokenSource _initializeTaskCancellationToken;

        private RawEventForwarder _eventReceiver;

        /// <summary>
        /// Because this is async void, callers cannot await it or see its failures; exceptions
        /// inside the try are caught and logged instead.
        /// </summary>
        public override async void Initialize(ContextPair settings)
        {
            // Both halves of the pair are required; otherwise it logs and returns with
            // _initialized still false.
            if (!(settings.First != null && settings.Second != null))
            {
                PluginLog.GetLog().JKJ57BlyxgT("An error occured while initialize Biostar plugin. Empty configuration..");
                return;
            }

            // This is set before the awaited setup, so Dispose still cancels an initialization
            // that is still awaiting the connection.
            _initialized = true;

            try
            {
                _initializeTaskCancellationToken = new CancellationTokenSource();

                // A settings object of any other type throws InvalidCastException here, which the
                // general catch logs.
                var generalSettings = (BiostarGeneralSettings)settings.First;
                _consumerSettings = (BiostarChannelSettings)settings.Second;

                // The forwarder is created before the subscription below, so OnEventReceived never
                // finds it null.
                _eventReceiver = new RawEventForwarder(GenerateEvent, _consumerSettings.EventReceivingSettings);
                _eventHandler = await SharedConsumerRegistry<EventReceiver, BiostarGeneralSettings, BiostarGeneralSettingsLoader>.Instance.AcquireAsync(generalSettings, _initializeTaskCancellationToken.Token);

                _eventHandler.Received += OnEventReceived;
                
                PluginLog.GetLog().VeK570Na9GU($"Torvinix.Biostar event processor initialized. Current number of active consumers = {SharedConsumerRegistry<EventReceiver, BiostarGeneralSettings, BiostarGeneralSettingsLoader>.Instance.ConsumerCount()}");
            }
            catch (OperationCanceledException operationCanceledException)
            {
                // Dispose is the only code shown that cancels this token.
                PluginLog.GetLog().Ntt57u78P7q(operationCanceledException, "Biostar plugin was stopped while trying to initialize");
            }
            catch (Exception exception)
            {
                PluginLog.GetLog().f9y57Vlv7Ml(exception, "An error occured while initializing Biostar plugin");
            }
        }

        public override ContextPair SetSettings(ContextPair settings)
        {
            // Always throws, so settings cannot be applied through this override.
            throw new NotImplementedException("SetSettings moved to IEventProcessorConfigurator");
        }

        public override void Dispose()
        {
            if (!_initialized)
            {
                return;
            }

            _initializeTaskCancellationToken?.Cancel();

            // This is null when initialization was cancelled or failed, and then there is no
            // connection to release and no subscription to remove.
            if (_eventHandler != null)
            {
                SharedConsumerRegistry<EventReceiver, BiostarGeneralSettings, BiostarGeneralSettingsLoader>.Instance.Release();
                _eventHandler.Received -= OnEventReceived;
                PluginLog.GetLog().Ycx57EqdO0J($"Torvinix.Biostar stopped event processor. Current number of active consumers = {SharedConsumerRegistry<EventReceiver, BiostarGeneralSettings, BiostarGeneralSettingsLoader>.Instance.ConsumerCount()}");
            }
        }

        private void OnEventReceived(object sender, Event receivedEvent)
        {
            // Every event is passed on, and the forwarder decides whether it is raised.
            _eventReceiver.ForwardEvent(receivedEvent);
        }
    }
}
