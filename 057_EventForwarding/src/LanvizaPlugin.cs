/*
 * Registers an event processor type with the plugin host and, per channel, connects a shared
 * polling receiver to a filter that turns incoming Lanviza events into raw events. On Initialize
 * the processor resolves general and channel settings, builds its relay, acquires the receiver
 * from the shared registry and subscribes OnEvent. Each received DTO then flows through OnEvent to
 * EventRelay, which filters it and passes the mapped event to the host's generate-event callback.
 * Dispose cancels any pending acquisition, releases and unsubscribes the receiver, and logs the
 * remaining consumer count.
 */
using Gardalor.Action_;
using Gardalor.RealTimeFrameProviding;
using Lanviza;
using PluginTools;
using FtpFileSync;
using Gardalor.Common;
using PluginContracts;
using Lanviza.Settings.ChannelSpecificSettings;
using Lanviza.Settings.GeneralSettings;
using Lanviza.Lanviza.Jsons;
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace EventForwarding
{
	[AnalystNameKeyAttribute("Plugins.Integration.Lanviza.PluginName")]
	[Guid("611D1426-E27A-41C4-A555-CD9427598F08")]
	internal class LanvizaPlugin
		: IPluginDescriptor
	{
		#region Simple properties

		public Guid Id
		{
			get { return _pluginIdGuid; }
		}

		/// <summary>
		/// Returns the same string given to the AnalystNameKey attribute.
		/// </summary>
		public string Name
		{
			get { return _pluginName; }
		}

		public string Manufacturer
		{
			get { return _pluginManufacturer; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Only registers the processor type; no settings are read here.
		/// </summary>
		public void Initialize(IPluginRegistrar host)
		{
			host.RegisterEventProcessorType(typeof(LanvizaEventProcessor));
		}

		#endregion

		#region Classes

		// Plugin Id & Metadata

		private readonly Guid _pluginIdGuid = new Guid("EC37AD76-46E0-4BAC-A0AB-75962192EF1B");
		private readonly string _pluginName = "Plugins.Integration.Lanviza.PluginName";
		private readonly string _pluginManufacturer = string.Empty;

		#endregion
	}

	[AnalystNameKeyAttribute("Plugins.Integration.Lanviza.PluginName")]
	[Guid("3C2C4E88-48C3-4B5C-A9F5-2FF8954AD928")]
	[ChannelAnalystAttribute]
	internal class LanvizaEventProcessor
		: EventProcessor
	{
		#region EventProcessor Functions override

		/// <summary>
		/// Declared async void, so callers cannot await it or observe failures; both catch blocks
		/// log and swallow errors, leaving the processor without a connector.
		/// </summary>
		public async override void Initialize(ContextPair settings)
		{
			// With either half missing nothing is set up, and Dispose then returns early because
			// _isInitialized stays false.
			if (settings.First == null || settings.Second == null)
			{
				FtpFileSync.LanvizaPlugin.GetLogger().JKJ57BlyxgT("An error occured while initialize Lanviza plugin. Empty configuration..");
				return;
			}

			// Set before the try so Dispose still cancels an initialization that is still awaiting
			// the shared poller.
			_isInitialized = true;

			try
			{
				_cancellationTokenSource = new CancellationTokenSource();
				var generalSettings = ConfigurationHelper.Resolve<LanvizaGeneralSettings>(settings.First);
				var channelSettings = ConfigurationHelper.Resolve<LanvizaChannelSpecificSettings>(settings.Second).EventReceivingSettings;
				// The relay exists before the subscription below, so OnEvent never sees a null
				// _consumer.
				_consumer = new EventRelay(GenerateEvent, channelSettings);

				// The token lets Dispose cancel this await; a cancellation surfacing as
				// OperationCanceledException is logged by the first catch.
				_connector = await SharedConsumerRegistry<EventReceiver, LanvizaGeneralSettings, EventSourceFactory>.Instance.AcquireAsync(generalSettings, _cancellationTokenSource.Token);
				_connector.AddEventReceived(OnEvent);

				FtpFileSync.LanvizaPlugin.GetLogger().VeK570Na9GU($"Lanviza event processor initialized. Current number of active consumers = {SharedConsumerRegistry<EventReceiver, LanvizaGeneralSettings, EventSourceFactory>.Instance.ConsumerCount()}");
			}
			catch (OperationCanceledException e)
			{
				FtpFileSync.LanvizaPlugin.GetLogger().Ntt57u78P7q(e, "Lanviza plugin was stopped while trying to initialize");
			}
			catch (Exception e)
			{
				FtpFileSync.LanvizaPlugin.GetLogger().f9y57Vlv7Ml(e, "An error occured while initializing Lanviza plugin");
			}
		}

		public override ContextPair SetSettings(ContextPair rawSettings)
		{
			// Always throws; settings are not applied through this processor.
			throw new NotImplementedException("SetSettings moved to IEventProcessorConfigurator");
		}

		public override void Dispose()
		{
			if (!_isInitialized)
				return;

			// Cancelling first stops an acquisition that is still in flight.
			_cancellationTokenSource?.Cancel();

			// Null when initialization failed or was cancelled before the poller was obtained; only
			// an obtained poller is released, pairing with the AcquireAsync in Initialize.
			if (_connector != null)
			{
				SharedConsumerRegistry<EventReceiver, LanvizaGeneralSettings, EventSourceFactory>.Instance.Release();
				_connector.RemoveEventReceived(OnEvent);
			}

			FtpFileSync.LanvizaPlugin.GetLogger().Ycx57EqdO0J($"Lanviza stopped event processor. Current number of active consumers = {SharedConsumerRegistry<EventReceiver, LanvizaGeneralSettings, EventSourceFactory>.Instance.ConsumerCount()}");
		}

		#endregion

		#region Private Functions

		/// <summary>
		/// Runs for each event the receiver raises and forwards it to this channel's relay.
		/// </summary>
		private void OnEvent(object sender, LanvizaEventDto e)
		{
			_consumer.HandleEvent(e);
		}

		#endregion

		#region Variables

		private EventReceiver _connector;

		private bool _isInitialized = false;
		private CancellationTokenSource _cancellationTokenSource;

		private EventRelay _consumer;

		#endregion
	}


	/// <summary>
	/// Filters DTOs with the channel's receiving settings and converts accepted ones to raw events
	/// for the host callback.
	/// </summary>
	internal class EventRelay
	{
		private readonly GenerateEventDelegate _generateEvent;

		#region Constructor

		public EventRelay(GenerateEventDelegate generateEvent, LanvizaEventReceivingSettings eventReceivingSettings)
		{
			_generateEvent = generateEvent;
			TypeFiltering = new ObjectNameEventFilter(eventReceivingSettings);
		}
		
		#endregion

		#region Abstract Functions Overrides

		public void HandleEvent(LanvizaEventDto dto)
		{
			// Events from objects not monitored on this channel are dropped silently.
			if (!TypeFiltering.IsEventAccepted(dto))
				return;

			// EventId and ObjectId become strings through interpolation; the other fields are
			// copied as they are, with Type stored as EventTypeCode.
			var ev = new LanvizaRawEvent
			{
				EventId = $"{dto.EventId}",
				DateTime = dto.DateTime,
				ObjectId = $"{dto.ObjectId}",
				Name = dto.Name,
				EventTypeCode = dto.Type,
				Message = dto.Message,
			};
			// The delegate is the processor's GenerateEvent method, supplied at construction.
			_generateEvent(ev, false);
		}
		#endregion

		#region Variables

		/// <summary>
		/// Built once in the constructor from the channel's receiving settings.
		/// </summary>
		private readonly ObjectNameEventFilter TypeFiltering; 

		#endregion
	}
}
