using System.Diagnostics;
using AppServices;

namespace Gardalor.Util
{
	public static class DebugSettings
	{
		/// <summary>
		/// True under a debugger or with debug logging on.
		/// </summary>
		public static bool IsDebugging()
		{
			return Debugger.IsAttached || Logger.IsDebugEnabled();
		}
	}
}
