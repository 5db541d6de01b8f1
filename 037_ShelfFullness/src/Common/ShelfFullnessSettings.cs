/*
 * Holds the list of configured shelf zones. The copy constructor reuses the same list instance, so
 * edits made through either object show in both. DefaultSettings starts with no zones.
 */
using System;
using System.Collections.Generic;
using ShelfFullness.Sdk;

namespace ShelfFullness.Common
{
	[Serializable]
	[PluginSerializable]
	public class ShelfFullnessSettings
	{
		private readonly List<ShelfFullnessZone> _detectionZones;

		public ShelfFullnessSettings(
			List<ShelfFullnessZone> zones)
		{
			_detectionZones = zones;
		}

		public ShelfFullnessSettings(ShelfFullnessSettings settings)
		{
			_detectionZones = settings.DetectionZones;
		}

		public List<ShelfFullnessZone> DetectionZones => _detectionZones;

		public static ShelfFullnessSettings DefaultSettings()
		{
			return new ShelfFullnessSettings(
				new List<ShelfFullnessZone>());
		}
	}
}
