/*
 * Maps type names found in stored binary data onto the plugin's current types, so settings saved
 * under older type or assembly names still load. Matching is by substring, and a null result
 * leaves the formatter to its default binding.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using static CrowdCounterPlugin.CrowdCounterStrings;

namespace CrowdCounterPlugin
{
    internal class CrowdCounterTypeBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            //https://stackoverflow.com/questions/2520512/fixup-serializationexception-there-is-no-type-named-system-generic-list1xxx

            var detectZoneDefTypeName = typeof(CrowdCounter.Common.DetectZoneDef).Name;
            // This check comes before the assembly filter because a generic list's outer type
            // lives in the core library, whose assembly name would fail that filter; any List`1
            // name that mentions DetectZoneDef matches.
            if (typeName.Contains("List`1[") && typeName.Contains(detectZoneDefTypeName))
            {
                return typeof(List<CrowdCounter.Common.DetectZoneDef>);
            }

            if (!IsCommonAssembly(assemblyName))
                return null;

            if (typeName.Contains(detectZoneDefTypeName))
                return typeof(CrowdCounter.Common.DetectZoneDef);

            if (typeName.Contains("PerspectiveInitialiseSettings"))
                return typeof(Gardalor.Analysis.PerspectiveSettings);
            if (typeName.Contains(typeof(CrowdCounter.Common.CrowdCounterSettings).Name))
                return typeof(CrowdCounter.Common.CrowdCounterSettings);
            if (typeName.Contains(typeof(CrowdCounter.Common.CrowdCounterMode).Name))
                return typeof(CrowdCounter.Common.CrowdCounterMode);

            return null;
        }

        private bool IsCommonAssembly(string assemblyName)
        {
            // Accepts a plain Common assembly such as Common, Version=... but rejects dotted names
            // such as Gardalor.Common.
            bool isCommon = assemblyName.Contains("Common") && !assemblyName.Contains(".Common");
            return isCommon;
        }
    }
}
