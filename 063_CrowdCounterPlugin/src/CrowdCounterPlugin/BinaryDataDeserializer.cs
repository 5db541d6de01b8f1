namespace CrowdCounterPlugin
{
    using System.Runtime.Serialization;

    public class BinaryDataDeserializer : SerializedDataReader
    {
        public override object Deserialize(byte[] data, SerializationBinder binder = null)
        {
            var typeBinder = new CrowdCounterTypeBinder();
            return SerializationUtils.BinarySerializer.Deserialize(data, typeBinder);
        }
    }
}
