using System;
using System.Runtime.Serialization;

namespace Gardalor
{
	/// <summary>
	/// Base of the program's own errors.
	/// </summary>
	[Serializable]
	public class GardalorException : Exception
	{
		public GardalorException()
		{
		}

		public GardalorException(string message) : base(message)
		{
		}

		public GardalorException(string message, Exception inner) : base(message, inner)
		{
		}

		protected GardalorException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
