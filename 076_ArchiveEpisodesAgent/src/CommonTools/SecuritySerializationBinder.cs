/*
 * Gate for binary deserialization: any type name not starting with the "Gardalor" prefix is
 * refused with a SerializationException, and the rest are resolved by name alone.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace CommonTools {
    /// <summary>
    /// Данный класс используется ТОЛЬКО для безопасной десериализации в методах, которые используются для десериализации
    /// потоков из EndPoint
    /// </summary>
    internal class SecuritySerializationBinder : SerializationBinder {
        public override Type BindToType(string assemblyName, string typeName) {
            // По умолчанию заблокируем все классы, кроме наших
            if (!typeName.StartsWith("Gardalor"))
                throw new SerializationException("Тип запрещён для десериализации: " + typeName);
            // assemblyName is ignored here; for example "Gardalor.Archiving.FrameLink" passes the
            // check and is looked up through Type.GetType.
            return Type.GetType(typeName);
        }
    }
}
