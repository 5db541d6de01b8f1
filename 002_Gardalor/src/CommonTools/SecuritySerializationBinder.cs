/*
 * Wraps another binder and refuses to deserialize any type outside the allow lists. BindToType
 * resolves the name through Type.GetType or the inner binder, tests the resolved type with
 * IsSecureType, and throws InsecureTypeDetectedException on failure. Only after the type passes
 * does it ask the inner binder again and return that answer; IsSecureType recurses through generic
 * arguments and array element types.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace CommonTools
{
    class SecuritySerializationBinder : SerializationBinder
    {
        private readonly SerializationBinder _subSerializationBinder;

        public SecuritySerializationBinder(SerializationBinder subSerializationBinder)
        {
            _subSerializationBinder = subSerializationBinder;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            var typeNameWithAssemblyName = typeName + ", " + assemblyName;

            var type = Type.GetType(typeNameWithAssemblyName);

            if (type == null)
                type = _subSerializationBinder?.BindToType(assemblyName, typeName);

            if (type == null)
                return null;

            var isSecureType = IsSecureType(type);
            if (!isSecureType)
                throw new InsecureTypeDetectedException("Insecure type found: " + typeNameWithAssemblyName);


            // The inner binder is queried a second time instead of returning the resolved type; a
            // null answer leaves loading to the formatter's default rules.
            var subType = _subSerializationBinder?.BindToType(assemblyName, typeName);

            return subType;
        }

        /// <summary>
        /// The first rule that accepts wins. Enums, interfaces, types carrying
        /// GardalorSerializableAttribute and types from listed modules pass outright, before the
        /// generic and array rules inspect their parts. So int[] passes through its element type
        /// System.Int32, while List&lt;Foo&gt; fails unless Foo passes.
        /// </summary>
        private bool IsSecureType(Type type)
        {
            if (type.IsEnum)
                return true;

            if (type.IsInterface)
                return true;

            var customAttribute = type.GetCustomAttribute<GardalorSerializableAttribute>();
            if (customAttribute != null)
                return true;

            var isSecureModule = IsSecureAssembly(type.Assembly);
            if (isSecureModule)
                return true;

            if (type.IsGenericType)
            {
                var isSecureGenericType = IsSecureGenericType(type);
                return isSecureGenericType;
            }

            if (type.IsArray)
            {
                var underlyingType = type.GetElementType();
                var isSecureUnderlyingType = IsSecureType(underlyingType);
                return isSecureUnderlyingType;
            }

            var typeName = GetTypeName(type);
            var isSecureTypeByName = SecureTypesProvider.SystemSecureTypes.Contains(typeName);
            return isSecureTypeByName;
        }

        private bool IsSecureGenericType(Type genericType)
        {
            var genericTypeName = genericType.Namespace + "." + genericType.Name;
            // Name includes the arity suffix, e.g. "System.Collections.Generic.List`1", which the
            // backtick-terminated prefixes match.
            var isContain = SecureTypesProvider.SystemGenericSecureTypes.Any(typeName => genericTypeName.StartsWith(typeName));
            if (!isContain)
                return false;

            foreach (var innerType in genericType.GenericTypeArguments)
            {
                var isSecure = IsSecureType(innerType);
                if (isSecure) continue;
                return false;
            }

            return true;
        }

        private bool IsSecureAssembly(Assembly assembly)
        {
            var image = assembly.ManifestModule.Name;
            var isContain = SecureTypesProvider.SecureModules.Contains(image);
            return isContain;
        }

        private string GetTypeName(Type type)
        {
            // FullName is null for types such as generic parameters, so the name is rebuilt from
            // the namespace and short name.
            if (type.FullName != null)
                return type.FullName;
            var res = type.Namespace + "." + type.Name;
            return res;
        }
    }
}
