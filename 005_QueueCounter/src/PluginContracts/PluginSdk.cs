using System;

namespace PluginContracts
{
    /// <summary>
    /// Marks a type whose names the serializers and clients rely on.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum, Inherited = false)]
    public class DoNotObfuscateAttribute : Attribute
    {
    }

    /// <summary>
    /// The host's JSON serializer for plug-in REST settings.
    /// </summary>
    public interface IRestSerializer
    {
        string Serialize(object value);

        T Deserialize<T>(string json);
    }

    /// <summary>
    /// A plug-in's stored settings for one channel.
    /// </summary>
    [Serializable]
    public class PluginConfiguration
    {
        public object Settings { get; set; }
    }
}
