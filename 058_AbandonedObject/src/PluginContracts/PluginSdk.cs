using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Localization;

namespace PluginContracts
{
    /// <summary>
    /// Marks a type the plug-in stores or sends (settings, events).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum)]
    public sealed class PluginTypeAttribute : Attribute
    {
    }

    /// <summary>
    /// Reads a plug-in's stored settings; a plug-in overrides it to map old stored types.
    /// </summary>
    public abstract class SettingsSerializerBase
    {
        public virtual object Deserialize(byte[] buffer, SerializationBinder binder = null)
        {
            return PluginTools.BinaryDeserializer.ijIo3ZTZ0hq(buffer, binder);
        }
    }
}

namespace PluginTools
{
    /// <summary>
    /// Binary reading of stored plug-in settings through the binder that limits the types.
    /// </summary>
    public static class BinaryDeserializer
    {
        public static object ijIo3ZTZ0hq(byte[] buffer, SerializationBinder binder)
        {
            using (var stream = new MemoryStream(buffer))
                return new BinaryFormatter { Binder = binder }.Deserialize(stream);
        }
    }
}

namespace LocalizedTexts
{
    /// <summary>
    /// The abandoned-object texts, from 008's keys.
    /// </summary>
    internal static class Strings
    {
        internal static class ZoneNames
        {
            public static string ZoneLabel() => LocalizationStore.Instance().GetString("Plugins.AbandonedObject.Zone");
            public static string DefaultZoneName() => LocalizationStore.Instance().GetString("Plugins.AbandonedObject.DefaultZoneName");
        }
    }

    internal static class Fallbacks
    {
        public static string TCfWqvhWD1F() => LocalizationStore.Instance().GetString("Plugins.AbandonedObject.UnknownZone");
    }
}
