/*
 * Serializable plugin license info that adds a plate recognition license type.
 */
using System;

using Gardalor.Common;

namespace Gardalor.PluginsLicensing
{
	[SerializationMarker]
	[Serializable]
	public class PlateRecognitionPluginLicenseInfo : PluginLicenseInfo
	{
		public PlateRecognitionLicenseType LicenseType { get; set; }
	}
}
