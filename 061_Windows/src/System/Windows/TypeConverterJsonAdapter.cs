/*
 * Serializes values of T as JSON strings through their TypeDescriptor converters, and deserializes
 * them by converting a string token back with the converter for the requested type.
 */
using System.ComponentModel;

using Newtonsoft.Json;

namespace System.Windows 
{
	public class TypeConverterJsonAdapter<T> : JsonConverter<T>
	{
		public override void WriteJson(JsonWriter writer, T value, JsonSerializer serializer)
		{
			var typeConverter = TypeDescriptor.GetConverter(value);
			
			var str = typeConverter.ConvertToString(value);
			
			writer.WriteValue(str);
		}
		
		public override T ReadJson(
			JsonReader reader, 
			Type objectType, 
			T existingValue, 
			bool hasExistingValue,
            JsonSerializer serializer)
        {
			var typeConverter = TypeDescriptor.GetConverter(objectType);
			
			var vt = reader.ValueType;
			
			// Any token that is not a string, including a JSON null, is rejected with an exception
			// naming its value type.
			if (vt == typeof(string))
				return (T)typeConverter.ConvertFromString((string)reader.Value);
			else
				throw new Exception(string.Format("TypeConverterJsonAdapter: misstype {0}", vt));
        }
	}
}
