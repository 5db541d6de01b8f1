using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using CommonTools;

namespace AgentCore
{
    internal class WhitelistSerializationBinder : SerializationBinder
    {
        private readonly SerializationBinder _nextSerializationBinder;

        public WhitelistSerializationBinder(SerializationBinder nextSerializationBinder)
        {
            _nextSerializationBinder = nextSerializationBinder;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            var dataTypeName = typeName + ", " + assemblyName;
            Type dataType = Type.GetType(dataTypeName);
            if (dataType == null)
                dataType = _nextSerializationBinder?.BindToType(assemblyName, typeName);
            if (dataType == null)
                return null;

            bool isSecureType = isTypeSecure(dataType);
            if (!isSecureType)
                throw new InsecureTypeDetectedException("Insecure type found: " + dataTypeName);

            Type returningType = _nextSerializationBinder?.BindToType(assemblyName, typeName);
            return returningType;
        }

        private bool isTypeSecure(Type type)
        {
            if (type.IsEnum)
                return true;
            if (type.IsInterface)
                return true;

            var trustedSerializableAttribute = type.GetCustomAttribute<TrustedSerializableAttribute>();
            if (trustedSerializableAttribute != null)
                return true;
            bool isUserAssembly = isUserAssemblyName(type.Assembly);
            if (isUserAssembly)
                return true;

            if (type.IsGenericType)
            {
                bool areGenericTypesSecure = checkGenericTypesSecure(type);
                return areGenericTypesSecure;
            }

            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                bool isElementTypeSecure = isTypeSecure(elementType);
                return isElementTypeSecure;
            }

            string typeName = getTypeName(type);
            bool isSystemType = SerializationAllowList.AllowedTypeNames.Contains(typeName);
            return isSystemType;
        }

        private bool checkGenericTypesSecure(Type type)
        {
            string genericTypeName = type.Namespace + "." + type.Name;
            bool isGenericTypeSecure = SerializationAllowList.AllowedGenericTypePrefixes.Any(typeName => genericTypeName.StartsWith(typeName));
            if (!isGenericTypeSecure)
                return false;

            Type[] genericTypes = type.GenericTypeArguments;
            foreach (Type genericType in genericTypes)
            {
                bool isGenericTypePartSecure = isTypeSecure(genericType);
                if (!isGenericTypePartSecure)
                    return false;
            }

            return true;
        }

        private bool isUserAssemblyName(System.Reflection.Assembly assembly)
        {
            string manifestModuleName = assembly.ManifestModule.Name;
            bool isUserAssembly = SerializationAllowList.TrustedAssemblyModules.Contains(manifestModuleName);
            return isUserAssembly;
        }

        private string getTypeName(Type type)
        {
            if (type.FullName != null)
                return type.FullName;

            string result = type.Namespace + "." + type.Name;
            return result;
        }
    }
}
