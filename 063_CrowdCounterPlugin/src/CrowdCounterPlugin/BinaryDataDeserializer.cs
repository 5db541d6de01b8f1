/*
 * Deserializes plugin binary data through the plugin's own type binder and ignores any binder the
 * caller passes in.
 */
namespace CrowdCounterPlugin
{
    using System.Runtime.Serialization;
    using Gardalor.Common;

    public class BinaryDataDeserializer : BinderDeserializerAttribute
    {
        public override object Deserialize(byte[] data, SerializationBinder binder = null)
        {
            var typeBinder = new CrowdCounterTypeBinder();
            return SerializationUtils.BinarySerializer.Deserialize(data, typeBinder);
        }
    }
}
