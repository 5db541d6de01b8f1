using System.Runtime.Serialization;
using BinarySerialization;
using PluginCore;

namespace TamperingPluginHost
{
    public class TamperingDeserializer : SerializerBase
    {
        public override object Deserialize(byte[] data, SerializationBinder binder = null)
        {
            TamperingTypeBinder typeBinder = new TamperingTypeBinder();
            return BinarySerializer.Deserialize(data, typeBinder);
        }
    }
}
