/*
 * Json.NET serializer handed to analyst plugins by ChannelAnalystBinding, configured so that enums
 * are written as their names instead of numbers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;


namespace AnalystConfiguration
{
    class JsonSettingsSerializer : AccessRules.SerializerBase
    {
        /// <summary>
        /// Shared by both directions, so reads accept the same enum name strings that writes
        /// produce.
        /// </summary>
        readonly JsonSerializerSettings settings;
        public JsonSettingsSerializer()
        {

            settings = new JsonSerializerSettings();
            StringEnumConverter converter = new StringEnumConverter();
            settings.Converters.Add(converter);   //convertes  enums to string

        }


        public T DeserializeValue<T>(string serializedString)
        {
            return JsonConvert.DeserializeObject<T>(serializedString, settings);
        }


        public string SerializeValue(object item)
        {
            return JsonConvert.SerializeObject(item, settings);
        }
    }

}
