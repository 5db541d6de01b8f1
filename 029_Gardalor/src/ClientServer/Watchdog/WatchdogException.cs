using System;
using System.Runtime.Serialization;

namespace Gardalor.ClientServer.Watchdog
{
	/// <summary>
	/// The hardware watchdog board did not answer or answered with an error.
	/// </summary>
	[Serializable]
	public class WatchdogException : GardalorException
	{
		public WatchdogException()
		{
		}

		public WatchdogException(string message) : base(message)
		{
		}

		public WatchdogException(string message, Exception inner) : base(message, inner)
		{
		}

		protected WatchdogException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
