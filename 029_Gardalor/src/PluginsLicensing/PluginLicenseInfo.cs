/*
 * Serializable license details: a temporary-key flag and an integer count of days left.
 */
using System;
using Gardalor.Common;

namespace Gardalor.PluginsLicensing
{
	[SerializationMarker]
	[Serializable]
	public class PluginLicenseInfo
	{
		public bool IsTemporaryKey { get; set; }

		public int TimeLeftInDays { get; set; }
	}
}
