using System;

namespace Core
{
    /// <summary>
    /// Marks a type that plug-ins add to what the server serializes (events, settings).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum, Inherited = false)]
    public class ExtensionTypeAttribute : Attribute
    {
    }
}
