/*
 * Reads stored channel settings, trying the old layout first: the binder redirects the settings
 * type to ObsoleteChannelSettings, and a non-null, non-empty result is converted. Otherwise the
 * bytes are deserialized normally, giving null if they aren't ChannelSpecificSettings.
 */
using System.Runtime.Serialization;
using Gardalor.Common;
using Gardalor.CommonTools;
using Gardalor.RealTimeFrameProviding;
using HardHatDetection.Common;

namespace Plugin.Integration
{
    public class ChannelSettingsDeserializer : BinderDeserializerAttribute
    {
        public override object Deserialize(byte[] data, SerializationBinder binder = null)
        {
            var oldSettings = data.DesirializeWithoutAssemblyInfo(new ObsoleteSettingsBinder()) as ObsoleteChannelSettings;
            if (oldSettings != null && !oldSettings.IsEmptySettings())
                return ChannelSpecificSettings.ConvertFromOldSettings(oldSettings);

            return data.Desirialize() as ChannelSpecificSettings;
        }
    }
}
