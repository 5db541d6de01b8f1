/*
 * Base class holding an active flag and an integer priority, both settable.
 */
namespace Gardalor.Common
{
	public class LicensedPluginBase
	{
		public bool IsActive { get; set; }

		public int Priority { get; set; }
	}
}
