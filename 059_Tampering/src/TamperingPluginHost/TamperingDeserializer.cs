/*
 * Turns stored bytes back into tampering objects. A TamperingTypeBinder resolves the stored type
 * names, and the binder argument is not used.
 */
using System.Runtime.Serialization;
using BinarySerialization;
using Gardalor.Common;

namespace TamperingPluginHost
{
    public class TamperingDeserializer : BinderDeserializerAttribute
    {
        public override object Deserialize(byte[] data, SerializationBinder binder = null)
        {
            TamperingTypeBinder typeBinder = new TamperingTypeBinder();
            return BinarySerializer.Deserialize(data, typeBinder);
        }
    }
}
