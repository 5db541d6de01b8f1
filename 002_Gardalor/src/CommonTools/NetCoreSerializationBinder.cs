/*
 * Maps BinaryFormatter type names between the WindowsBase assembly identity and the assemblies
 * present at run time, in both directions. When writing, BindToName replaces assembly names in
 * generic type names that match the OurWindowsBaseAssembyFullName pattern with the WindowsBase
 * full name. It also tags types held in the static map with that name. When reading, BindToType
 * sends any name that mentions WindowsBase through GetTypeMapping, which splits generic names and
 * resolves each part through GetFlatTypeMapping. The optional inner binder given to the
 * constructor is asked first for flat names and for every name not tied to WindowsBase, and the
 * static map is built once in the static constructor and only read afterwards.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Serilog;

namespace CommonTools
{
    class NetCoreSerializationBinder : System.Runtime.Serialization.SerializationBinder
    {
        private const string WindowsBaseAssembyName = "WindowsBase";
        private const string WindowsBaseAssembyFullName = "WindowsBase, Version=4.0.0.0, Culture=neutral";
        private const string OurWindowsBaseAssembyFullName = @"BrirarelSdk\.NetCore\.Debian, Version=[0-9]{0,3}\.[0-9]{0,3}\.[0-9]{0,3}\.[0-9]{0,3}, Culture=neutral";

        private readonly System.Runtime.Serialization.SerializationBinder _rebrandingDeserializationBinder;

        /// <summary>
        /// Keyed by Type.FullName; ToDictionary throws on a duplicate key, so each full name can
        /// appear only once.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Type> _windowsBaseAssembyTypeNameToType;

        static NetCoreSerializationBinder()
        {
            var allTypeList = new List<Type>();
            var typeCache = allTypeList.ToDictionary(type => type.FullName);
            _windowsBaseAssembyTypeNameToType = new ConcurrentDictionary<string, Type>(typeCache);
        }

        public NetCoreSerializationBinder(System.Runtime.Serialization.SerializationBinder rebrandingDeserializationBinder = null)
        {
            _rebrandingDeserializationBinder = rebrandingDeserializationBinder;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            var isAssemblyNameBase = assemblyName.Contains(WindowsBaseAssembyFullName, StringComparison.InvariantCultureIgnoreCase);
            var isTypeNameInBase = typeName.Contains(WindowsBaseAssembyFullName, StringComparison.InvariantCultureIgnoreCase);
            if (isAssemblyNameBase || isTypeNameInBase)
            {
                return GetTypeMapping(assemblyName, typeName);
            }
            if (_rebrandingDeserializationBinder != null)
            {
                var rebrandingResultType = _rebrandingDeserializationBinder.BindToType(assemblyName, typeName);
                if (rebrandingResultType != null) return rebrandingResultType;
            }
            // Returning null makes BinaryFormatter load the type by its own default rules.
            return null;
        }

        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            var typeNameSerialized = serializedType.FullName;
            if (serializedType.IsGenericType && Regex.Match(typeNameSerialized, OurWindowsBaseAssembyFullName).Success)
            {
                assemblyName = serializedType.Assembly.FullName;
                typeName = Regex.Replace(typeNameSerialized, OurWindowsBaseAssembyFullName, WindowsBaseAssembyFullName);
                return;
            }
            if (_windowsBaseAssembyTypeNameToType.ContainsKey(typeNameSerialized))
            {
                assemblyName = WindowsBaseAssembyFullName;
                typeName = typeNameSerialized;
                return;
            }
            // The base implementation leaves both out values null, so the formatter writes its
            // default names.
            base.BindToName(serializedType, out assemblyName, out typeName);
        }

        private Type GetTypeMapping(string assemblyName, string typeName)
        {
            // Matches "Name`N[[arg],[arg]...]": gen gets the generic definition name and every
            // bracketed argument is captured under type. A plain type name does not match and goes
            // straight to GetFlatTypeMapping.
            var genericMatching = Regex.Match(typeName, @"^(?<gen>[^\[]+)\[\[(?<type>[^\]]*)\](,\[(?<type>[^\]]*)\])*\]$");
            if (genericMatching.Success)
            {
                // The definition is qualified with the outer assemblyName, which is the assembly
                // the formatter reported for the generic itself.
                var genericTypeName = genericMatching.Groups["gen"].Value + ", " + assemblyName;
                var genericType = Type.GetType(genericTypeName) ?? GetFlatTypeMapping(assemblyName, genericMatching.Groups["gen"].Value);
                var innerTypes = genericMatching.Groups["type"].Captures.Cast<Capture>().Select(
                    c =>
                    {
                        var match = Regex.Match(c.Value, @"^(?<tname>.*)(?<aname>(,[^,]+){4})$");
                        var innerAssemblyName = match.Groups["aname"].Value.Substring(1).Trim();
                        var innerTypeName = match.Groups["tname"].Value.Trim();
                        // For arguments the order is the reverse of the outer type: the mapping is
                        // tried first, then Type.GetType.
                        return GetFlatTypeMapping(innerAssemblyName, innerTypeName) ?? Type.GetType(innerTypeName + ", " + innerAssemblyName);
                    }).ToArray();
                // If any single part stays unresolved, the whole generic is unresolved and the
                // formatter falls back to its default loading.
                if (genericType == null || innerTypes.Any(t => t == null)) return null;
                return genericType.MakeGenericType(innerTypes);
            }
            return GetFlatTypeMapping(assemblyName, typeName);
        }

        private Type GetFlatTypeMapping(string assemblyName, string typeName)
        {
            // The inner binder wins even for WindowsBase names; the static map is only a fallback,
            // and only for names whose assembly is WindowsBase.
            if (_rebrandingDeserializationBinder != null)
            {
                var rebrandingResultType = _rebrandingDeserializationBinder.BindToType(assemblyName, typeName);
                if (rebrandingResultType != null) return rebrandingResultType;
            }

            Type resultType;
            var isAssemblyNameBase = assemblyName.Contains(WindowsBaseAssembyFullName, StringComparison.InvariantCultureIgnoreCase);
            if (isAssemblyNameBase && _windowsBaseAssembyTypeNameToType.TryGetValue(typeName, out resultType))
            {
                return resultType;
            }
            return null;
        }


    }
}
