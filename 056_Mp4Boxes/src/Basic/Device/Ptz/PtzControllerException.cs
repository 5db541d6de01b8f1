using System;

namespace Basic.Device.Ptz
{
		/// <summary>
		/// Serializable so the exception can cross remoting boundaries.
		/// </summary>
		[Serializable]
		public class PtzControllerException : ApplicationException
		{
				public PtzControllerException(string message) : base(message)
				{
				}

				public PtzControllerException(string message, Exception inner) : base(message, inner)
				{
				}

			// Constructor needed for serialization 
			// when exception propagates from a remoting server to the client. 
			protected PtzControllerException(System.Runtime.Serialization.SerializationInfo info,
					System.Runtime.Serialization.StreamingContext context) : base(info, context)
				{
				}
		}
}
