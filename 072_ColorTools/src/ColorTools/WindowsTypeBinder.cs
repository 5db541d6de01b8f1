using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace ColorTools
{
    internal class WindowsTypeBinder : SerializationBinder
    {
        private readonly SerializationBinder innerBinder;
        /// <summary>
        /// Keyed by full name, such as System.Windows.Point, and filled only in the static
        /// constructor.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Type> windowsBaseTypes;

        static WindowsTypeBinder()
        {
            var types = new List<Type>
                            {
                                typeof (System.Windows.Point),
                                typeof (System.Windows.Size),
                                typeof (System.Windows.Int32Rect),
                                typeof (System.Windows.Vector),
                                typeof (System.Windows.Rect),
                                typeof (System.Windows.Media.Matrix)
                            };

            windowsBaseTypes = new ConcurrentDictionary<string, Type>(types.ToDictionary(type => type.FullName));
        }

        public WindowsTypeBinder(SerializationBinder binder = null)
		{
            innerBinder = binder;
		}

		public override Type BindToType(string assemblyName, string typeName)
		{
            // Either name may mention WindowsBase: the assembly name for a plain type, or the type
            // name for a generic whose arguments come from it.
            var isWindowsBaseAssembly = assemblyName.Contains("WindowsBase, Version=4.0.0.0, Culture=neutral", StringComparison.InvariantCultureIgnoreCase);
            var isWindowsBaseType = typeName.Contains("WindowsBase, Version=4.0.0.0, Culture=neutral", StringComparison.InvariantCultureIgnoreCase);
            if (isWindowsBaseAssembly || isWindowsBaseType)
                return BindToGenericType(assemblyName, typeName);

            if (innerBinder != null)
            {
                var type = innerBinder.BindToType(assemblyName, typeName);
                if (type != null)
                    return type;
            }

            return null;
		}

        /// <summary>
        /// For a generic type whose full name embeds the SDK identity in its arguments, the real
        /// assembly is kept and only those argument identities are rewritten to WindowsBase
        /// 4.0.0.0. Types not handled here go to the base, which sets both names to null.
        /// </summary>
        public override void BindToName(Type tin, out string assemblyName, out string typeName)
        {
            var fullName = tin.FullName;
            if (tin.IsGenericType)
            {
                var isMacroscopSdk = Regex.Match(fullName, @"MacroscopSdk\.NetCore\.Debian, Version=[0-9]{0,3}\.[0-9]{0,3}\.[0-9]{0,3}\.[0-9]{0,3}, Culture=neutral").Success;
                if (isMacroscopSdk)
                {
                    assemblyName = tin.Assembly.FullName;
                    typeName =
                        Regex.Replace(fullName, @"MacroscopSdk\.NetCore\.Debian, Version=[0-9]{0,3}\.[0-9]{0,3}\.[0-9]{0,3}\.[0-9]{0,3}, Culture=neutral",
                            "WindowsBase, Version=4.0.0.0, Culture=neutral");
                    return;
                }
            }

            // The six table types are written under the WindowsBase identity with their usual full
            // name.
            if (windowsBaseTypes.ContainsKey(fullName))
            {
                assemblyName = "WindowsBase, Version=4.0.0.0, Culture=neutral";
                typeName = fullName;
                return;
            }

            base.BindToName(tin, out assemblyName, out typeName);
        }

        private Type BindToGenericType(string assemblyName, string typeName)
        {
            // Splits names like Gen`1[[Arg, Asm],[Arg2, Asm2]] into the definition before the
            // first '[' and each bracketed argument. Arguments that themselves contain ']' do not
            // match, and such names go whole to BindToTypeCore.
            var m = Regex.Match(typeName, @"^(?<gen>[^\[]+)\[\[(?<type>[^\]]*)\](,\[(?<type>[^\]]*)\])*\]$");
            if (m.Success)
            {
                // The generic definition is resolved against the incoming assembly name, and each
                // argument is resolved separately before the type is closed.
                var gen = Type.GetType(m.Groups["gen"].Value + ", " + assemblyName);
                var types = m.Groups["type"].Captures.Cast<System.Text.RegularExpressions.Capture>().Select(BindCapturedType).ToArray();

                return gen.MakeGenericType(types);
            }

            return BindToTypeCore(assemblyName, typeName);
        }

        private Type BindToTypeCore(string assemblyName, string typeName)
        {
            Type type;

            if (innerBinder != null)
            {
                type = innerBinder.BindToType(assemblyName, typeName);
                if (type != null)
                    return type;
            }

            // The static table is used only for WindowsBase assembly names, and only after the
            // inner binder has returned nothing.
            if (assemblyName.Contains("WindowsBase, Version=4.0.0.0, Culture=neutral", StringComparison.InvariantCultureIgnoreCase) &&
                windowsBaseTypes.TryGetValue(typeName, out type))
            {
                return type;
            }

            return null;
        }

        private Type BindCapturedType(System.Text.RegularExpressions.Capture capture)
        {
            // The last four comma-separated parts are taken as the assembly identity (name,
            // version, culture, key token) and the rest as the type name. Substring(1) drops the
            // leading comma.
            var m = Regex.Match(capture.Value, @"^(?<tname>.*)(?<aname>(,[^,]+){4})$");
            return BindToTypeCore(m.Groups["aname"].Value.Substring(1).Trim(), m.Groups["tname"].Value.Trim());
        }
	}
}
