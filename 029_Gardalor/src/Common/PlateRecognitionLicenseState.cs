/*
 * Adds a plate recognition license type to the active-flag-and-priority base.
 */
using Gardalor.PluginsLicensing;

namespace Gardalor.Common
{
	public class PlateRecognitionLicenseState : LicensedPluginBase
	{
		public PlateRecognitionLicenseType LicenseType { get; set; }
	}
}
