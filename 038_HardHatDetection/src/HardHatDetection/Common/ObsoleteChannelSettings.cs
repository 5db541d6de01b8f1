/*
 * Older channel settings layout with only size bounds and a zone, kept so stored data in that
 * layout can still be read and turned into ChannelSpecificSettings.
 */
using System;
using System.Windows;
using GUISDK;

namespace HardHatDetection.Common
{
    [Serializable]
    [Obsolete("Old settings 3.4, are needed for compatibility with 3.5")]
    internal class ObsoleteChannelSettings
    {
        public Rect MinObjectSize { get; }
        public Rect MaxObjectSize { get; }
        public ZoneBase Zone { get; }

        public ObsoleteChannelSettings(
            Rect minObjectSize,
            Rect maxObjectSize,
            ZoneBase zone)
        {
            MinObjectSize = minObjectSize;
            MaxObjectSize = maxObjectSize;
            Zone = zone;
        }

        public ObsoleteChannelSettings(ChannelSpecificSettings from)
        {
            MinObjectSize = from.MinObjectSize;
            MaxObjectSize = from.MaxObjectSize;
            Zone = from.Zone;
        }

        public static ObsoleteChannelSettings GetDefaultSettings()
        {
            // These defaults differ from those in ChannelSpecificSettings.GetDefaultSettings.
            var minObjectSize = new Rect(0.1, 0.1, 0.08, 0.2);
            var maxObjectSize = new Rect(0.3, 0.5, 0.2, 0.5);
            var zone = new ZoneBase();

            return new ObsoleteChannelSettings(minObjectSize, maxObjectSize, zone);
        }

        /// <summary>
        /// True only when both sizes equal the zero rectangle and the zone is null; the
        /// deserializer then skips conversion and reads the bytes as the current settings type.
        /// </summary>
        public bool IsEmptySettings()
        {
            return MinObjectSize == new Rect(0, 0, 0, 0) &&
                   MaxObjectSize == new Rect(0, 0, 0, 0) &&
                   Zone == null;
        }
    }
}
