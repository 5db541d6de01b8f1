using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Gardalor.RealTimeFrameProviding;

namespace Buffers
{
	/// <summary>
	/// A camera event as the binary-serialized object the SDK clients read back.
	/// </summary>
	public static class EventSerializer
	{
		public static byte[] Serialize(CoreEvent coreEvent)
		{
			using (var stream = new MemoryStream())
			{
				new BinaryFormatter().Serialize(stream, coreEvent);
				return stream.ToArray();
			}
		}
	}
}
