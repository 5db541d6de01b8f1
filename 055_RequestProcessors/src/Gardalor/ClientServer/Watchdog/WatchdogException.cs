/*
 * Defines an exception type derived from GardalorException with the standard constructors, each
 * passing its arguments unchanged to the base; the protected one rebuilds an instance during
 * serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Gardalor.ClientServer.Watchdog
{
    [Serializable]
    public class WatchdogException : GardalorException
    {
        public WatchdogException() { }
        public WatchdogException(string message) : base(message) { }
        public WatchdogException(string message, Exception inner) : base(message, inner) { }
        protected WatchdogException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}
