/*
 * Holds the list of monitoring zones configured for a channel, with a copy constructor and a
 * factory for the default configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ActivityMonitoring.Common
{
	[Archiving2.ReportingAttribute]
	[Serializable]
	public class ActivityMonitoringSettings : Gardalor.Action_.IActivityMonitoringPluginSettings
	{
		private List<MonitoringZone> _monitoringZones;

		public List<MonitoringZone> MonitoringZones
		{
			get
			{
				return _monitoringZones;
			}
			set
			{
				_monitoringZones = value;
			}
		}

		/// <summary>
		/// Rebuilt on every read, so each call returns a new list of the zone ids as they are at
		/// that moment.
		/// </summary>
		public List<Guid> MonitoringZoneIds
		{
			get
			{
				return MonitoringZones.Select((MonitoringZone zone) => zone.Id).ToList();
			}
		}

		private ActivityMonitoringSettings()
		{
		}

		/// <summary>
		/// A null source is replaced by the defaults. Each zone is rebuilt from its map, name and
		/// inactive time, with its Id copied over, so the new list shares no MonitoringZone
		/// instances with the old one.
		/// </summary>
		public ActivityMonitoringSettings(ActivityMonitoringSettings oldSettings)
		{
			if (oldSettings == null)
			{
				oldSettings = DefaultSettings();
			}
			_monitoringZones = new List<MonitoringZone>();
			foreach (MonitoringZone zones in oldSettings.MonitoringZones)
			{
				_monitoringZones.Add(new MonitoringZone(zones.Map, zones.Name, zones.InactiveTime)
				{
					Id = zones.Id
				});
			}
		}

		/// <summary>
		/// The default configuration is a single zone made by MonitoringZone's parameterless
		/// constructor.
		/// </summary>
		public static ActivityMonitoringSettings DefaultSettings()
		{
			return new ActivityMonitoringSettings
			{
				_monitoringZones = new List<MonitoringZone>
				{
					new MonitoringZone()
				}
			};
		}
	}
}
