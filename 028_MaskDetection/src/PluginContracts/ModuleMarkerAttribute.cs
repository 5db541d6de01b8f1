using System;

namespace PluginContracts
{
    /// <summary>
    /// Marks the mask module's types that travel serialized between server and clients.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Struct, Inherited = false)]
    public class ModuleMarkerAttribute : Attribute
    {
    }
}
