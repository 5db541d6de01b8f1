using System;

namespace Gardalor.ClientServer.Watchdog
{
	/// <summary>
	/// What the hardware watchdog board answers to an info request: one info byte.
	/// </summary>
	[Serializable]
	public class WatchdogInfo
	{
		public WatchdogInfo(byte code)
		{
			Code = code;
		}

		public byte Code { get; }

		public override string ToString()
		{
			return "Watchdog info 0x" + Code.ToString("X2");
		}
	}
}
