/*
 * Exception type for detection failures, with the message, inner-exception and serialization
 * constructors of ApplicationException.
 */
using System;
using System.Runtime.Serialization;

namespace Basic.Device.Alarm.Detection
{
	[Serializable]
	public class DetectionException : ApplicationException
	{
		public DetectionException(string message) : base(message)
		{
		}

		public DetectionException(string message, Exception inner) : base(message, inner)
		{
		}

		protected DetectionException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
