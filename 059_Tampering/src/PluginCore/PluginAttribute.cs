using System;

namespace PluginCore
{
    /// <summary>
    /// Marks a type of the plug-in that travels serialized between server and clients.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Struct, Inherited = false)]
    public class PluginAttribute : Attribute
    {
    }
}
