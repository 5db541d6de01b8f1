using System;

namespace PluginContracts
{
    /// <summary>
    /// Marks the shared integration models the server stores with plug-in settings.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum, Inherited = false)]
    internal class DataContractMarkerAttribute : Attribute
    {
    }
}
