using System;
using System.Collections.Concurrent;
using System.Runtime.Serialization;

namespace Gardalor.Util {
    /// <summary>
    /// Writes only the full type name with no assembly, and resolves a name by searching the
    /// assemblies loaded in the process.
    /// </summary>
    public class TypeNameAssemblyExcludingSerializationBinder : SerializationBinder
    {
        /// <summary>
        /// Shared by all instances and keyed by type name only, so assemblyName plays no part in
        /// the lookup.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Type> _typeCache = new ConcurrentDictionary<string, Type>();
        
        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            assemblyName = null;
            typeName = serializedType.FullName;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            if (_typeCache.TryGetValue(typeName, out var cachedType))
            {
                return cachedType;
            }
            
            // Type.GetType with a name that has no assembly finds only types in the calling
            // assembly and the core library, so the loop below covers the rest.
            var type = Type.GetType(typeName);

            if (type != null)
            {
                _typeCache.TryAdd(typeName, type);
                return type;
            }
            
            // Returns the first loaded assembly that defines the name. A type not yet loaded gives
            // null, and that miss is not cached.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(typeName);
                if (type != null)
                {
                    _typeCache.TryAdd(typeName, type);
                    return type;
                }
            }
            
            return null;
        }
    }
}
