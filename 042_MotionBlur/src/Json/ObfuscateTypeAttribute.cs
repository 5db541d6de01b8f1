using System;

namespace MacroscopSdk.Json
{
    /// <summary>
    /// Marks a type whose name the build's obfuscator may change; it has no effect at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum, Inherited = false)]
    public sealed class ObfuscateTypeAttribute : Attribute
    {
    }
}
