/*
 * Resolves serialized type names by substring match only, without checking the assembly name.
 */
using System;
using System.Linq;
using Tampering.Common;

namespace TamperingPluginHost
{
    internal class TamperingTypeBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Checked before TamperingSettings, so any name containing "TamperingType" resolves to
            // the enum. Names that match neither test return null.
            if (typeName.Contains("TamperingType"))
                return typeof(TamperingType);
            if (typeName.Contains("TamperingSettings"))
                return typeof(TamperingSettings);
            return null;
        }
    }
}
