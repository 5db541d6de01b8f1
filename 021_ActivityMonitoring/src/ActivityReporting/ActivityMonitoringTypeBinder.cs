/*
 * Maps serialized type names onto the plugin's own types by substring matching, so stored settings
 * can be read back.
 */
using ActivityMonitoring.Common;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ActivityReporting
{
	internal class ActivityMonitoringTypeBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			// This runs before the assembly test, so a generic list of MonitoringZone maps to
			// List<MonitoringZone> whatever assembly name is given.
			if (typeName.Contains("List`1[") && typeName.Contains(typeof(MonitoringZone).Name))
			{
				return typeof(List<MonitoringZone>);
			}
			if (!IsCommonAssembly(assemblyName))
			{
				return null;
			}
			if (typeName.Contains(typeof(MonitoringZone).Name))
			{
				return typeof(MonitoringZone);
			}
			if (typeName.Contains(typeof(ActivityMonitoringSettings).Name))
			{
				return typeof(ActivityMonitoringSettings);
			}
			// Settings is tested before Activity because the name "ActivityMonitoringSettings"
			// also contains the substring "Activity".
			if (typeName.Contains(typeof(Activity).Name))
			{
				return typeof(Activity);
			}
			return null;
		}

		private bool IsCommonAssembly(string assemblyName)
		{
			if (!assemblyName.Contains("Common"))
			{
				return false;
			}
			return true;
		}
	}
}
