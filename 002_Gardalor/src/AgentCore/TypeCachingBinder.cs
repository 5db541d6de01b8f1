/*
 * Maps type names to Type objects during serialization and keeps every hit in one cache shared by
 * the whole process. BindToName writes only the full type name and leaves out the assembly, so
 * BindToType must find the type by name alone. It tries the cache, then Type.GetType, then every
 * assembly loaded in the current AppDomain.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.Serialization;

namespace AgentCore
{
    public class TypeCachingBinder : SerializationBinder
    {
        private static readonly
            ConcurrentDictionary<string, Type> TypeCache = new ConcurrentDictionary<string, Type>();

        public override void BindToName(Type objectType, out string assemblyName, out string typeName)
        {
            assemblyName = null;
            typeName = objectType.FullName;
        }

        public override System.Type BindToType(string assemblyName, string typeName)
        {
            Type type;
            // The cache key is typeName only and assemblyName is never read, so the first Type
            // found for a name answers every later request for it. Misses are not cached, so each
            // failed lookup repeats the full assembly scan.
            var response = TypeCache.TryGetValue(typeName, out type);
            if (response)
                return type;
            type = Type.GetType(typeName);
            if (type != null)
            {
                TypeCache.TryAdd(typeName, type);
                return type;
            }

            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(typeName);
                if (type != null)
                {
                    TypeCache.TryAdd(typeName, type);
                    return type;
                }
            }
            return null;
        }
    }
}
