/*
 * Deserializes stored plugin data, always using a new ActivityMonitoringTypeBinder. The binder
 * argument passed in is not used.
 */
using Gardalor.Common;
using System.Runtime.Serialization;

namespace ActivityReporting
{
	public class ActivityMonitoringDeserializer : BinderDeserializerAttribute
	{
		public override object Deserialize(byte[] data, SerializationBinder binder = null)
		{
			SerializationBinder typeBinder = new ActivityMonitoringTypeBinder();
			return SdkServices.Serializer.ijIo3ZTZ0hq(data, typeBinder);
		}
	}
}
