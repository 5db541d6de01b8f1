/*
 * Plugin descriptor that, when initialized, registers the warning, alert and delete event types
 * with the host.
 */
using System;
using System.Runtime.InteropServices;
using PluginContracts;

namespace AbandonedObjectModule
{
	[Guid("AF3C58E2-68B4-4B7C-8C5A-F01B89B6DBC1")]
	public class AbandonedObjectPlugin : IPluginDescriptor
	{
		public Guid Id => new Guid("AF3C58E2-68B4-4B7C-8C5A-F01B89B6DBC1");

		public string Name => "AbandonedObject.Common";

		public string Manufacturer => "Brirarel";

		/// <summary>
		/// The learning, static-object and base event types are not registered here.
		/// </summary>
		public void Initialize(IPluginRegistrar SDKVersion)
		{
			SDKVersion.RegisterEventType(typeof (AbandonedObject.Common.AbandonedObjectWarningEvent));
			SDKVersion.RegisterEventType(typeof (AbandonedObject.Common.AbandonedObjectAlertEvent));
			SDKVersion.RegisterEventType(typeof (AbandonedObject.Common.AbandonedObjectDeleteEvent));
		}
	}
}
