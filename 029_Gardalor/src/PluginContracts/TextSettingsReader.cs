using System.IO;
using System.Xml.Serialization;

namespace PluginContracts
{
    /// <summary>
    /// The host's reader of settings stored as text (host.GetTextSettingsReader()): integration plug-ins get their
    /// general and channel settings from it when the server hands them text instead of objects.
    /// </summary>
    public class TextSettingsReader
    {
        /// <summary>
        /// Settings stored as XML text.
        /// </summary>
        public T Deserialize<T>(string text)
        {
            using (var reader = new StringReader(text))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }

    public static class SettingsReaderExtensions
    {
        public static TextSettingsReader GetTextSettingsReader(this IPluginRegistrar host) => new TextSettingsReader();
    }
}
