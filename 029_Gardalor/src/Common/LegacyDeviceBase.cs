/*
 * Abstract base for devices driven through Start and Stop; it is marked Obsolete, so any use
 * raises a compiler warning.
 */
using System;

namespace Gardalor.Common
{
	[Obsolete("Not supported since version 3.3. Needed to support Device Pack version 3.2")]
	public abstract class LegacyDeviceBase
	{
		protected LegacyDeviceBase()
		{
		}

		public abstract void Start();
		public abstract void Stop();
	}
}
