using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace StreamBuffers
{
    /// <summary>
    /// The binary (BinaryFormatter) form the client protocol uses for objects: from bytes or a stream,
    /// optionally with a binder that resolves the type names.
    /// </summary>
    public static class BinarySerializer
    {
        public static byte[] Serialize(object value)
        {
            using (var ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, value);
                return ms.ToArray();
            }
        }

        public static void Serialize(Stream stream, object value, SerializationBinder binder = null)
        {
            new BinaryFormatter { Binder = binder }.Serialize(stream, value);
        }

        public static T Deserialize<T>(byte[] data)
        {
            using (var ms = new MemoryStream(data))
                return Deserialize<T>(ms);
        }

        public static T Deserialize<T>(Stream stream, SerializationBinder binder = null)
        {
            return (T)new BinaryFormatter { Binder = binder }.Deserialize(stream);
        }

        public static T nHAo3k2jt2j<T>(Stream stream) => Deserialize<T>(stream);
    }
}
