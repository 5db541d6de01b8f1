/*
 * Plugin descriptor whose Id repeats its Guid attribute. Initialize registers the active,
 * inactive, visualisator and report event types with the host registrar.
 */
using ActivityMonitoring.Common;
using Archiving2;
using System;
using System.Runtime.InteropServices;

namespace ActivityReporting
{
	[Guid("b054aba2-7301-4fed-880b-edbb64a5c882")]
	public class ActivityMonitoringPlugin : PluginContracts.IPluginDescriptor
	{
		public Guid Id => new Guid("b054aba2-7301-4fed-880b-edbb64a5c882");

		public string Name => SdkResources.Texts.PluginTexts.PluginName();

		public string Manufacturer => "Macroscop SDK";

		public void Initialize(PluginContracts.IPluginRegistrar registrar)
		{
			registrar.RegisterEventType(typeof(ActivityMonitoringActiveEvent));
			registrar.RegisterEventType(typeof(ActivityMonitoringInactiveEvent));
			registrar.RegisterEventType(typeof(ActivityMonitoringVisualisatorEvent));
			registrar.RegisterEventType(typeof(ActivityMonitoringReportEvent));
		}
	}
}
