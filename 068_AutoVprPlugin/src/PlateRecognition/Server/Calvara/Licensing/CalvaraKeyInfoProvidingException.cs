using System;

namespace PlateRecognition.Server.Calvara.Licensing
{
	/// <summary>
	/// Thrown by CalvaraKeyInfoProvider only for failures that are not already CarException,
	/// wrapping the cause as the inner exception.
	/// </summary>
	[Serializable]
	internal class CalvaraKeyInfoProvidingException : CarException
	{
		public CalvaraKeyInfoProvidingException()
		{
		}

		public CalvaraKeyInfoProvidingException(string message)
		: base(message)
		{
		}

		public CalvaraKeyInfoProvidingException(string message, Exception inner)
		: base(message, inner)
		{
		}

		protected CalvaraKeyInfoProvidingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		: base(info, context)
		{
		}
	}
}
