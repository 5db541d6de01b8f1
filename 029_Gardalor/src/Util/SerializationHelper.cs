using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Gardalor.Util
{
	/// <summary>Binary serialization of [Serializable] objects to and from bytes.</summary>
	public static class SerializationHelper
	{
		public static byte[] Serialize(object obj)
		{
			using (var stream = new MemoryStream())
			{
				new BinaryFormatter().Serialize(stream, obj);
				return stream.ToArray();
			}
		}

		public static object Deserialize(byte[] data)
		{
			using (var stream = new MemoryStream(data))
				return new BinaryFormatter().Deserialize(stream);
		}
	}
}
