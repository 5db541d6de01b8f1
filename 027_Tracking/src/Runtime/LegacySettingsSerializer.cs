/*
 * Loads serialized settings through a custom type binder; when the result is a legacy
 * ChannelSettings, it is converted to TrackingChannelSettings, and any other object is returned as
 * deserialized.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Gardalor.Util;
using Tracking.Common;

namespace Tracking.Runtime
{
    public class LegacySettingsSerializer : Gardalor.Common.BinderDeserializerAttribute
    {
        /// <summary>
        /// Десериализует объект; устаревшие ChannelSettings преобразуются в TrackingChannelSettings.
        /// </summary>
        public override object Deserialize(byte[] data, System.Runtime.Serialization.SerializationBinder customBinder = null)
        {
            LegacyTypeBinder binder = new LegacyTypeBinder();
            // The binder redirects legacy enum type names so old data resolves to the TrackerNS
            // AlertType and Direction types.
            object deserialized = SerializationHelper.Deserialize(data, (System.Runtime.Serialization.SerializationBinder)binder); //< Десериализуем объект.
            Gardalor.Analysis.TrackerNS.ChannelSettings oldSettings = deserialized as Gardalor.Analysis.TrackerNS.ChannelSettings; //< Достаем ChannelSettings
            if(oldSettings == null)
                return deserialized;

            return TrackingChannelSettings.ConvertFromOldSettings(oldSettings);
        }

    }

    internal class LegacyTypeBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Matching is by substring and AlertType is checked first, so a type name containing
            // both words maps to AlertType.
            if (typeName.Contains("AlertType"))
            {
                return typeof(Gardalor.Analysis.TrackerNS.AlertType);
            }
            if (typeName.Contains("Direction"))
            {
                return typeof(Gardalor.Analysis.TrackerNS.Direction);
            }

            // Returning null leaves the type to the formatter's default resolution from the
            // assembly and type names.
            return null;
        }
    }
}
