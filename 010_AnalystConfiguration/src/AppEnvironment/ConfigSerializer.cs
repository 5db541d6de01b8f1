using System;
using System.Text;
using Gardalor.Config;

namespace AppEnvironment
{
    /// <summary>
    /// The serialized form of a system config that is handed out to clients: the binary form
    /// (or base64 text of it).
    /// </summary>
    public static class ConfigSerializer
    {
        public static byte[] Serialize(CommonConfig config) => ConfigSerializer.BinarySerializer.Serialize(config);

        public static CommonConfig Deserialize(string text) => global::ConfigSerializer.BinarySerializer.Deserialize<CommonConfig>(Convert.FromBase64String(text));

        public static CommonConfig Deserialize(byte[] bytes) => global::ConfigSerializer.BinarySerializer.Deserialize<CommonConfig>(bytes);


        /// <summary>The binary serializer, for callers that reach it through this class.</summary>
        public static class BinarySerializer
        {
            public static byte[] Serialize(object value) => global::ConfigSerializer.BinarySerializer.Serialize(value);
            public static T Deserialize<T>(System.IO.Stream stream) => global::ConfigSerializer.BinarySerializer.Deserialize<T>(stream);
            public static T Deserialize<T>(byte[] data) => global::ConfigSerializer.BinarySerializer.Deserialize<T>(data);
        }

        /// <summary>The request copier, for callers that reach it through this class.</summary>
        public static class RequestConverter
        {
            public static T DeepClone<T>(T value) => global::ConfigSerializer.RequestConverter.DeepClone(value);
            public static T CloneRequest<T>(T request) where T : Gardalor.ClientServer.ServerRequest => global::ConfigSerializer.RequestConverter.CloneRequest(request);
            public static T Impersonate<T>(object request) => global::ConfigSerializer.RequestConverter.Impersonate<T>(request);
        }
    }
}
