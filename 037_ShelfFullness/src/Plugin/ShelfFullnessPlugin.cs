/*
 * Plugin entry point whose Initialize sets up logging and registers the three shelf event types
 * with the host.
 */
using System;
using System.Runtime.InteropServices;
using Localization;
using ShelfFullness.Sdk;
using PluginContracts;
using PluginBase = PluginContracts.IPluginDescriptor;
using IPluginContext = PluginContracts.IPluginRegistrar;
using ShelfFullness.Common.Events;

namespace ShelfFullness.Plugin
{
	[Guid("109292DA-8B30-45B7-8A4E-A742D8999D5F")]
	internal sealed class ShelfFullnessPlugin : PluginBase
	{
		/// <summary>
		/// Matches the Guid attribute on the class.
		/// </summary>
		public Guid Id => Guid.Parse("109292DA-8B30-45B7-8A4E-A742D8999D5F");

		public string Name => PluginStrings.ShelfFullnessKeys.PluginName();

		public string Manufacturer => "Contoso Vision Ltd.";

		public void Initialize(IPluginContext analyze)
		{
			// Set first, so that PluginLogger calls made during or after registration reach the
			// host's logger instead of being dropped.
			PluginLogger.SetLogger(
				analyze.GetLoggerFactory().CreateLogger("ShelfFullness"));
			analyze.RegisterEventType(
				typeof(ShelfVisualizationEvent));
			analyze.RegisterEventType(
				typeof(ShelfAlertEvent));
			analyze.RegisterEventType(
				typeof(ShelfStateEvent));
		}
	}
}
