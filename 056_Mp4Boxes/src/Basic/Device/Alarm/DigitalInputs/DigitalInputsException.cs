/*
 * Exception type for errors with digital signal inputs and outputs. It carries a message and an
 * optional inner exception, and has a protected constructor for runtime deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Basic.Device.Alarm.DigitalInputs
{
	/// <summary>
	/// Ошибки связанные с вхоами-выходами цифровых сигналов
	/// </summary>
	[Serializable]
	public class DigitalInputsException : ApplicationException
	{
		public DigitalInputsException( string message )
			: base( message ) { }

		public DigitalInputsException( string message, Exception inner )
			: base( message, inner ) { }

		protected DigitalInputsException( SerializationInfo info, StreamingContext context )
			: base( info, context ) { }
	}
}
