/*
 * Exception type for errors from the digital outputs controller. It takes a message and an
 * optional inner exception, and has a protected constructor so serialized instances can be
 * rebuilt.
 */
using System;
using System.Runtime.Serialization;

namespace Basic.Device.Alarm.DigitalOutputs
{
	/// <summary>
	/// Ошибки при работе с DigitalOutputsController
	/// </summary>
	[Serializable]
	public class DigitalOutputsControllerException : ApplicationException
	{
		public DigitalOutputsControllerException( string message )
			: base( message ) { }

		public DigitalOutputsControllerException( string message, Exception inner )
			: base( message, inner ) { }

		protected DigitalOutputsControllerException( SerializationInfo info, StreamingContext context )
			: base( info, context ) { }
	}
}
