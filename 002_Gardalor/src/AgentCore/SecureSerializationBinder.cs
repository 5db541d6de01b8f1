using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace AgentCore
{
    class SecureSerializationBinder : SerializationBinder
    {
        private readonly SerializationBinder _nextSerializationBinder;

        static SecureSerializationBinder()
        {
            List<Type> lst = new List<Type>()
            {
            };

            var dict1 = lst.ToDictionary(type => type.FullName);
            s_KnownMacroTypes = new ConcurrentDictionary<string, Type>(dict1);
        }

        public SecureSerializationBinder(SerializationBinder _nextSerializationBinder = null)
        {
            this._nextSerializationBinder = _nextSerializationBinder;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            bool isAssemblyNameOk = assemblyName.Contains(@"WindowsBase, Version=4.0.0.0, Culture=neutral",
                StringComparison.InvariantCultureIgnoreCase);
            bool isTypeNameOk = typeName.Contains(@"WindowsBase, Version=4.0.0.0, Culture=neutral", StringComparison.InvariantCultureIgnoreCase);
            bool isOk = isAssemblyNameOk || isTypeNameOk;
            if (isOk)
            {
                var resultType = bindToType(assemblyName, typeName);
                return resultType;
            }

            if (_nextSerializationBinder != null)
            {
                Type resultType = _nextSerializationBinder.BindToType(assemblyName, typeName);
                if (resultType != null)
                    return resultType;
            }

            return null;
        }

        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            string curTypeName = serializedType.FullName;

            if (serializedType.IsGenericType)
            {
                bool isBrirarelType = Regex.Match(curTypeName,
                    @"BrirarelSdk\.NetCore\.Debian, Version=[0-9]{0,3}\.[0-9]{0,3}\.[0-9]{0,3}\.[0-9]{0,3}, Culture=neutral").Success;
                if (isBrirarelType)
                {
                    assemblyName = serializedType.Assembly.FullName;
                    typeName = Regex.Replace(curTypeName,
                        @"BrirarelSdk\.NetCore\.Debian, Version=[0-9]{0,3}\.[0-9]{0,3}\.[0-9]{0,3}\.[0-9]{0,3}, Culture=neutral",
                        @"WindowsBase, Version=4.0.0.0, Culture=neutral");
                    return;
                }
            }

            bool hasKey = s_KnownMacroTypes.ContainsKey(curTypeName);
            if (hasKey)
            {
                assemblyName = @"WindowsBase, Version=4.0.0.0, Culture=neutral";
                typeName = curTypeName;
                return;
            }
            base.BindToName(serializedType, out assemblyName, out typeName);
        }

        private Type bindToType(string assemblyName, string typeName)
        {
            Regex generic1regex = new Regex(@"^(?<gen>[^\[]+)\[\[(?<type>[^\]]*)\](,\[(?<type>[^\]]*)\])*\]$");
            var genericMatch = generic1regex.Match(typeName);
            if (genericMatch.Success)
            {
                string genericTypeFullName = genericMatch.Groups["gen"].Value + ", " + assemblyName;
                Type genericType = Type.GetType(genericTypeFullName);
                Type[] typeParameters = genericMatch.Groups["type"]
                    .Captures.Cast<Capture>()
                    .Select(typeNameCap =>
                    {
                        Match generic1stPartRegex = Regex.Match(typeNameCap.Value, @"^(?<tname>.*)(?<aname>(,[^,]+){4})$");
                        var genName = generic1stPartRegex.Groups["aname"].Value.Substring(1).Trim();
                        var tName = generic1stPartRegex.Groups["tname"].Value.Trim();
                        var result = bindToType_1(genName,
                            tName);
                        return result;
                    })
                    .ToArray();

                Type resultType = genericType.MakeGenericType(typeParameters);
                return resultType;
            }
            else
            {
                var result = bindToType_1(assemblyName,
                    typeName);
                return result;
            }
        }

        private Type bindToType_1(string assemblyName, string typeName)
        {
            if (_nextSerializationBinder != null)
            {
                Type resultType1_ = _nextSerializationBinder.BindToType(assemblyName, typeName);
                if (resultType1_ != null)
                    return resultType1_;
            }

            bool isBrirarelType = assemblyName.Contains(@"WindowsBase, Version=4.0.0.0, Culture=neutral",
                StringComparison.InvariantCultureIgnoreCase);
            if (isBrirarelType && s_KnownMacroTypes.TryGetValue(typeName, out var result1))
                return result1;
            return null;
        }

        static readonly ConcurrentDictionary<string, Type> s_KnownMacroTypes;
    }

}
