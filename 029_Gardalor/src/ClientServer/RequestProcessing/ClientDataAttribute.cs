using System;

namespace Logging
{
    /// <summary>
    /// Marks a type that travels to clients.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface)]
    [Serializable]

    public class ClientDataAttribute : Attribute
    {
    }
}
