using System;

namespace AgentCore
{
    [AttributeUsage(AttributeTargets.Class
                    | AttributeTargets.Struct
                    | AttributeTargets.Enum,
        Inherited = false)]
    public class TrustedSerializableAttribute : Attribute
    {
        public TrustedSerializableAttribute() { }
    }
}
